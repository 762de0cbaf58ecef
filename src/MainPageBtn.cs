/*
 * Layers a main-page button's three sprites and forwards drags on the button to MainPage.instance
 * as OnBtnDragged.
 */
using UnityEngine;

public class MainPageBtn : MonoBehaviour {
    public UISprite btnDock;
    public UISprite btnIcon;
    public UISprite btnLabel;

    public void ResetDepth() {
        btnDock.depth = 4;
        btnIcon.depth = 10;
        btnLabel.depth = 20;
    }
    /// <summary>
    /// Keeps the 4/10/20 gaps so the dock stays under the icon, which stays under the label; an
    /// offset of 30 gives 34, 40 and 50.
    /// </summary>
    public int DepthOffset {
        set {
            btnDock.depth = 4 + value;
            btnIcon.depth = 10 + value;
            btnLabel.depth = 20 + value;
        }
    }
    void OnDrag(Vector2 delta) {
        MainPage.instance.SendMessage("OnBtnDragged", delta);
    }
}
