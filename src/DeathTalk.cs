/*
 * Shows a short-lived speech bubble whose background and text placement depend on where it sits in
 * its parent. Awake schedules destruction after 1.5 seconds and hides all four backgrounds.
 * Star2Talk then writes the text and activates exactly one background through the talkPosition
 * setter.
 */
using UnityEngine;

public class DeathTalk : MonoBehaviour {

    public Transform myBkLeft;
    public Transform myBkRight;
    public Transform enermyBkLeft;
    public Transform enermyBkRight;

    public Vector3 topLeftPos;
    public Vector3 topRightPos;
    public Vector3 bottomLeftPos;
    public Vector3 bottomRightPos;

    public UILabel talkLabel;

    void Awake()
    {
        Destroy(gameObject, 1.5f);
        NGUITools.SetActive(myBkLeft.gameObject,false);
        NGUITools.SetActive(myBkRight.gameObject, false);
        NGUITools.SetActive(enermyBkLeft.gameObject, false);
        NGUITools.SetActive(enermyBkRight.gameObject, false);
    }

    public void Star2Talk(string content)
    {
        bool dirLeft = false;
        bool singleHigher = false;
        Transform trans = gameObject.GetComponent<Transform>();
        talkLabel.text = content;

        // Positive y chooses a bottom bubble, and zero or negative y a top one; negative x chooses
        // a right bubble, and zero or positive x a left one. For example, local position (-100,
        // 50) gives BottomRight, which shows enermyBkRight and moves the label to bottomRightPos.
        if (trans.localPosition.y > 0)
        {
            singleHigher = true;
        }
        else
        {
            singleHigher = false;
        }

        if (trans.localPosition.x < 0)
        {
            dirLeft = false;
        }
        else
        {
            dirLeft = true;
        }

        if (dirLeft && singleHigher) talkPosition = TalkPosition.BottomLeft;
        else if (!dirLeft && singleHigher) talkPosition = TalkPosition.BottomRight;
        else if (dirLeft && !singleHigher) talkPosition = TalkPosition.TopLeft;
        else if (!dirLeft && !singleHigher) talkPosition = TalkPosition.TopRight;
    }

    /// <summary>
    /// Write-only: each assignment activates one background and never hides another, so the Awake
    /// reset is what keeps a single one visible.
    /// </summary>
    TalkPosition talkPosition
    {
        set 
        {
            switch (value)
            {
                case TalkPosition.TopLeft:
                    NGUITools.SetActive(myBkLeft.gameObject, true);
                    talkLabel.transform.localPosition = topLeftPos;
                    break;
                case TalkPosition.TopRight:
                    NGUITools.SetActive(myBkRight.gameObject, true);
                    talkLabel.transform.localPosition = topRightPos;
                    break;
                case TalkPosition.BottomLeft:
                    NGUITools.SetActive(enermyBkLeft.gameObject, true);
                    talkLabel.transform.localPosition = bottomLeftPos;
                    break;
                case TalkPosition.BottomRight:
                    talkLabel.transform.localPosition = bottomRightPos;
                    NGUITools.SetActive(enermyBkRight.gameObject, true);
                    break;
            }
        }
    }

    enum TalkPosition
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight   
    }
}
