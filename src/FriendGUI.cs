/*
 * Opens the friend list and friend add pages. Each page is built lazily from a prefab under
 * Resources, added as a hidden child of gameGUI.pagesMt, and reused on later calls. The add page
 * is shown at once. The list page is shown only after the server answers a CMFriendList request
 * through a callback named by string.
 */
using UnityEngine;
using GameNetwork;

public class FriendGUI : MonoBehaviour
{
    public GameGUI gameGUI;
    PageInfo _friendListPage;
    PageInfo _addPage;
    void Awake()
    {
        // Falls back to a GameGUI on the same GameObject only when none was assigned in the
        // inspector.
        if (gameGUI == null) gameGUI = GetComponent<GameGUI>();
    }
    void ToFriendListPage()
    {
        if (gameGUI == null) return;
        if (_friendListPage == null)
        {
            GameObject src = Resources.Load("Prefabs/UI/friendListPage") as GameObject;
            if (src == null)
            {
                Log_QL.Error("Prefab not found. Prefabs/UI/friendListPage");
                return;
            }
            // The prefab is checked for PageInfo before it is instantiated, so a bad prefab adds
            // no stray child.
            PageInfo pageInfo = src.GetComponent<PageInfo>();
            if (pageInfo == null)
            {
                Log_QL.Error("PageInfo not found.");
                return;
            }
            GameObject child = NGUITools.AddChild(gameGUI.pagesMt, src);
            child.transform.localPosition = new Vector3(0f, 0f, -150f);
            _friendListPage = child.GetComponent<PageInfo>();

            child.SetActive(false);
        }
        // The request is sent on every call, even when the page already exists. Its reply arrives
        // in OnFriendListReponsed, and that method's name must match this string.
        Server.instance.Send(new CMFriendList(), new EventReceiver(gameObject, "OnFriendListReponsed"));
    }
    void OnFriendListReponsed(EventReceiver r)
    {
        // Non-OK codes, and messages other than the two checked below, are dropped silently and
        // the page stays hidden.
        if (r.code != EventReceiver.Code.OK) return;
        if (r.message is SMErrorPlayerNotFound)
        {
            // The dialog's receiver calls ToMainScene by name once the message is dismissed.
            GameGUI.ShowMessageDialog(StringResource.MSG_DISCONNECTED, new MessageReceiver(gameObject, "ToMainScene"));
            return;
        }
        if (!(r.message is SMFriendList)) return;
        _friendListPage.ShowPage();
    }
    void ToMainScene()
    {
        GameManager.LoadMainScene();
    }
    void ToFriendAddPage()
    {
        if (_addPage == null)
        {
            GameObject src = Resources.Load("Prefabs/UI/friendAddPage") as GameObject;
            if (src == null)
            {
                Log_QL.Error("Prefab not found. Prefabs/UI/friendAddPage");
                return;
            }
            PageInfo pageInfo = src.GetComponent<PageInfo>();
            if (pageInfo == null)
            {
                Log_QL.Error("PageInfo not found.");
                return;
            }
            GameObject child = NGUITools.AddChild(gameGUI.pagesMt, src);
            _addPage = child.GetComponent<PageInfo>();
            child.SetActive(false);
            child.transform.localPosition = new Vector3(0f, 0f, -10f);
        }
        _addPage.ShowPage();
    }
}
