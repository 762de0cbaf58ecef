/*
 * Fills three labels once, on Start, with the player's level, experience in the current level, and
 * experience needed to level up.
 */
using UnityEngine;

public class MainPlayerInfoHint : MonoBehaviour {
    public UILabel level;
    public UILabel exp;
    public UILabel needExp;

    void Start () {
        level.text = GameManager.instance.playerManager.playerData.level.ToString();
        exp.text = GameManager.instance.playerManager.GetCurLevelExp().ToString();
        needExp.text = GameManager.instance.playerManager.GetLevelupNeedExp().ToString();
    }
}
