using UnityEngine;

/// <summary>
/// Sits next to the Page component on a page prefab that is added under GameGUI.pagesMt at run time
/// (OtherGUI, FriendGUI, GoldDrawPage, FriendDrawPage). Showing it hides the current page through GameGUI.
/// </summary>
public class PageInfo : MonoBehaviour
{
    private PageParam _param;

    public PageParam param
    {
        get { return _param; }
    }

    public void ShowPage()
    {
        GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(gameObject);
        gameGUI.ShowPage(GetComponent<Page>());
    }

    public void ShowPageAndParam(PageParam p)
    {
        _param = p;
        ShowPage();
    }
}
