/*
 * Tracks a game-wide guide step and lifts a target button onto newerGUITrans so the guide arrow
 * can point at it. Changing guideStep reports the new value to the server, while InitGuideStep
 * sets it silently. MakeNewer reparents the button with a z offset and remembers its previous
 * parent; RecoverNewer hides the arrow and undoes both. Because only the last parent is kept, each
 * MakeNewer should be paired with its RecoverNewer before the next button is lifted.
 */
using UnityEngine;
using GameNetwork;

public class NEWER : MonoBehaviour {

    public static Transform newerGUITrans;

    public static int guideStep
    {
        get { return _guideStep; }
        set
        {
            // Equal values return early, so repeating the current step sends no server message.
            if (_guideStep == value) return;
            _guideStep = value;
            Server.instance.Send(new CMNewerGuideUpdate(_guideStep), null, false);
            Log_QL.Warn("guiding step is:" + value);
        }
    }
    /// <summary>
    /// Writes the backing field directly, so no update is sent and nothing is logged.
    /// </summary>
    public static void InitGuideStep(int step)
    {
        _guideStep = step;
    }

    private static int playerLevel { get { return GameManager.instance.playerManager.playerData.level; } }
    private static int _guideStep = 0;
	/// <summary>
	/// Step numbers run from 0 to 23 in declaration order, and ToNextStep adds one through the
	/// reporting setter.
	/// </summary>
	public static int
	    LEVEL1_FUBEN = 0,
		LEVEL2_UPGRADE = 1,
		LEVEL2_DRAWCARD = 2,
		LEVEL2_EQUIPNEWCARD = 3,
        LEVEL5_NEW_FORMATION = 4,
        LEVEL8_LOCK_ACCOUNT = 5,
        LEVEL10_LEVELACTIVITY = 6,
        LEVEL15_GENERALRECORD_AT_CD = 7,
        LEVEL20_STR = 8,
        LEVEL20_NEWFORMATION = 9,
        LEVEL22_ACTIVITY2 = 10,
        LEVEL25_BREAKTHROUGH = 11,
        LEVEL28_DRAGON_NORMAL = 12,
        LEVEL30_RUNE = 13,
        LEVEL35_NEW_FORMATION = 14,
        LEVEL38_TIANJIANGHENGCAI__NORMAL = 15,
        LEVEL39_GENERALRECORD_AT_B = 16,
        LEVEL50_DRAGON_HARD = 17,
        LEVEL50_NEW_FORMATION = 18,
        LEVEL52_GENERALRECORD_AT_A = 19,
        LEVEL60_TIANJIANGHENGCAI_HARD = 20,
        LEVEL65_NEW_FORMATION = 21,
        LEVEL80_NEW_FORMATION = 22,
        LEVEL100_NEW_FORMATION = 23;

    public static void ToNextStep()
    {
        ++guideStep;
        Log_QL.Warn("---------------------------->next step is:" + guideStep);
    }

	public static bool generalInstru_girlAlreadyAppeared = false;

	public static void MakeNewer(GameObject go) { MakeNewer(go,40,0); }
	
    public static void MakeNewer(GameObject go,int guideArrowOffsetY) { MakeNewer(go, guideArrowOffsetY, 0); }
    public static Vector3 newerOffset = new Vector3(0, 0, -700);
    public static void MakeNewer(GameObject go, int guideArrowOffsetY, int guideArrowOffsetX)
    {
        Transform t_go = go.transform;
        // A button already under newerGUITrans is left alone, so a second call neither adds
        // newerOffset again nor overwrites lastParent.
        if (t_go.parent == newerGUITrans)
        {
            return;
        }
        guideArrowUpSideDown = false;

        Log_QL.Debug("set newer btn:" + go.name);

		// Toggling the object off and on around the reparenting re-enables its NGUI widgets under
		// the new parent.
		NGUITools.SetActive(go, false);

        lastParent = t_go.parent;
        t_go.parent = newerGUITrans;
        
        t_go.localPosition += newerOffset;   
		NGUITools.SetActive(go, true);

        if(GameGUI.instance.isGirlActive)
		    GameGUI.instance.SetGuideGirlActive(false);
        GameGUI.instance.ShowGuideArrowAt(go, guideArrowOffsetY, guideArrowOffsetX);
        return;
    }

    public static bool guideArrowUpSideDown
    {
        set
        {
            if (value)//value为真时，头朝下绘出箭头，否则，朝上
            {
                Vector3 ls = GameGUI.instance.guideArrowTrans.localScale;
                // Negating rather than setting means two true assignments in a row restore the
                // upright arrow; false always forces a positive y scale.
                ls.y *= -1;
                GameGUI.instance.guideArrowTrans.localScale = ls;
            }

            else
            {
                Vector3 ls = GameGUI.instance.guideArrowTrans.localScale;
                ls.y = Mathf.Abs(ls.y);
                GameGUI.instance.guideArrowTrans.localScale = ls;
            }
        }
    }

    //NOTE: address the recover issue. When recover, the button will go back to the lastparent, which can cause a lot of troubles.
    private static Transform lastParent;
    public static void RecoverNewer(GameObject go)
    {
        GameGUI.instance.HideGuideArrow();
        Transform t_go = go.GetComponent<Transform>();
        if (t_go.parent != newerGUITrans) return;

        t_go.parent = lastParent;
        Log_QL.Debug("set " + go.name + " to be the child of " + lastParent.name);
        t_go.localPosition -= newerOffset;
        NGUITools.SetActive(go, false);
		NGUITools.SetActive(go, true);
    }

    public static bool isNEWERBtn(GameObject go)
    {
        return go.transform.parent == newerGUITrans;
    }
}
