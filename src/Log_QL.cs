/*
 * Writes debug and warning text to standard output and errors to standard error, with [Warn] and
 * [Error] prefixes.
 */
using System;

public static class Log_QL
{
    public static void Debug(object message)
    {
        Console.WriteLine(message);
    }

    public static void Warn(object message)
    {
        Console.WriteLine("[Warn] " + message);
    }

    public static void Error(object message)
    {
        Console.Error.WriteLine("[Error] " + message);
    }
}
