/*
 * Pressing G applies the inspector's guide step, through the reporting setter, and the player
 * level.
 */
using UnityEngine;

public class NEWERDebugger : MonoBehaviour
{
	public int guide;
    public int level = 10;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            NEWER.guideStep= guide;
            GameManager.instance.playerManager.playerData.level = level;
        }
    }
}
