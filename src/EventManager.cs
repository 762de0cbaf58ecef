/*
 * Keeps the server's event list and a running server clock: Init stores the server's Unix time
 * with the local realtime at that moment, and Now adds the local seconds elapsed since. checkOpen
 * tests the weekday mask and the daily second window; CalcRemainTime formats as hh:mm:ss the time
 * to the window's end when open, or to the next opening otherwise, and returns an empty string
 * when no opening is found.
 */
using System;
using UnityEngine;
using GameNetwork;

// 活动列表
// curTime: 服务器时间(Unix秒); openWeeks: 开放的星期(第n位 = DayOfWeek n, 0为每天);
// startTime/endTime: 每天开放的时间段(当天的秒数)
public class EventManager
{
    EventData[] _events;
    long _serverTime;
    float _initTime;

    public void Init(long curTime, EventData[] events)
    {
        _serverTime = curTime;
        _initTime = Time.realtimeSinceStartup;
        _events = events;
    }

    public EventData[] GetEventList()
    {
        return _events;
    }

    public bool checkOpen(EventData e)
    {
        DateTime now = Now();
        int seconds = (int)now.TimeOfDay.TotalSeconds;
        return IsOpenDay(e, now.DayOfWeek) && seconds >= e.startTime && seconds < e.endTime;
    }

    // 开放中: 离结束的时间; 未开放: 离下次开放的时间
    public string CalcRemainTime(EventData e)
    {
        DateTime now = Now();
        int seconds = (int)now.TimeOfDay.TotalSeconds;
        int remain;
        if (checkOpen(e))
        {
            remain = e.endTime - seconds;
        }
        else
        {
            remain = -1;
            // Day 0 catches a later start today; day 7 reaches the same weekday next week, so a
            // single-day mask still finds its next opening.
            for (int day = 0; day <= 7; ++day)
            {
                if (!IsOpenDay(e, now.AddDays(day).DayOfWeek))
                {
                    continue;
                }
                int start = day * 86400 + e.startTime;
                if (start > seconds)
                {
                    remain = start - seconds;
                    break;
                }
            }
            if (remain < 0)
            {
                return string.Empty;
            }
        }
        // Example: 3725 seconds formats as 01:02:05.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", remain / 3600, remain / 60 % 60, remain % 60);
    }

    bool IsOpenDay(EventData e, DayOfWeek day)
    {
        return e.openWeeks == 0 || (e.openWeeks & (1 << (int)day)) != 0;
    }

    DateTime Now()
    {
        // FromUnixTimeSeconds gives UTC, so weekday and time of day are judged in UTC.
        return DateTimeOffset.FromUnixTimeSeconds(_serverTime).DateTime.AddSeconds(Time.realtimeSinceStartup - _initTime);
    }
}
