/*
 * Draws a rune as a head sprite, a quality frame and an optional level label, and lazily caches
 * two icon prefabs loaded from Resources. Assigning rune picks frame type 0 when a level label
 * exists and type 1 otherwise. getFrameName and SetFrameMatSprite build frame names with a quality
 * suffix. Pressed and released messages scale the icon up and back.
 */
using Data;
using UnityEngine;

public class RuneIcon : MonoBehaviour
{
    private static readonly string materialFrame = "materialFrame_";
    private static GameObject runeIcon2;
    private static GameObject matRuneIcon2;
    public UISprite headIcon;
    public UISprite frameIcon;
    public UILabel levelLabel;
    private bool _isFrag;
    private Data.RuneTmp _rune;

    /// <summary>
    /// Builds getQualityKuang(type) plus a quality digit: qualities 0 to 3 append that digit, 4
    /// appends '5', and any other quality appends nothing. Type 1 also hides the level label as a
    /// side effect.
    /// </summary>
    public string getFrameName(int type)
    {
        string frameName = string.Empty;
        if ((type == 1) && (this.levelLabel != null))
        {
            NGUITools.SetActive(this.levelLabel.gameObject, false);
        }
        frameName = this._rune.getQualityKuang(type);
        switch (this._rune.quality)
        {
            case 0:
                frameName = frameName + "0";
                break;

            case 1:
                frameName = frameName + "1";
                break;

            case 2:
                frameName = frameName + "2";
                break;

            case 3:
                frameName = frameName + "3";
                break;

            case 4:
                frameName = frameName + "5";
                break;
        }
        return frameName;
    }

    public bool isFrag
    {
        get
        {
            return this._isFrag;
        }
        set
        {
            this._isFrag = value;
        }
    }

    private void OnPressed()
    {
        base.GetComponent<Transform>().localScale = new Vector3(1.2f, 1.2f, 1f);
    }

    private void OnReleased()
    {
        base.GetComponent<Transform>().localScale = Vector3.one;
    }

    public void SetFrameMatSprite()
    {
        // Quality 4 maps to suffix 5, as in getFrameName, but every other quality, including
        // values above 4, appends its own number.
        if (this.rune.quality == 4)
        {
            this.frameIcon.spriteName = materialFrame + "5";
        }
        else
        {
            this.frameIcon.spriteName = materialFrame + this.rune.quality;
        }
    }

    public static GameObject matRuneIcon
    {
        get
        {
            // A failed load leaves the cache null, so the next access calls Resources.Load again.
            if (matRuneIcon2 == null)
            {
                matRuneIcon2 = Resources.Load(LSString.lsTemplate + "matRuneIcon") as GameObject;
            }
            return matRuneIcon2;
        }
    }

    public Data.RuneTmp rune
    {
        get
        {
            return this._rune;
        }
        set
        {
            this._rune = value;
            this.headIcon.spriteName = this._rune.img;
            if (this.levelLabel != null)
            {
                this.levelLabel.text = this._rune.level.ToString();
                this.frameIcon.spriteName = this._rune.getQualityKuang(0);
            }
            else
            {
                this.frameIcon.spriteName = this._rune.getQualityKuang(1);
            }
        }
    }

    public static GameObject runeIcon
    {
        get
        {
            if (runeIcon2 == null)
            {
                runeIcon2 = Resources.Load(LSString.lsTemplate + "runeIcon") as GameObject;
            }
            return runeIcon2;
        }
    }
}
