/*
 * Opens secondary UI pages on demand. Each To method instantiates its page prefab from Resources
 * the first time, keeps the PageInfo in a field and shows it, and later calls reuse the cached
 * page. The bonus page first requests the bonus list from the game server and is built and filled
 * only when that reply arrives.
 */
using UnityEngine;
using GameNetwork;

public class OtherGUI : MonoBehaviour
{
    public GameGUI gameGUI;

    private PageInfo _otherPage;
    private PageInfo _accBindPage;
    private PageInfo _signinPage;
    private PageInfo _bonusPage;
    private PageInfo _eventListPageObject;
    private PageInfo _eventLevelListPageObject;
    private PageInfo _eventIntroducePageObject;
    private PageInfo _eventInviteCodePageObject;

    void Awake()
    {
        // Falls back to a GameGUI on the same GameObject when none was assigned; InitPage needs it
        // for pagesMt.
        if (!gameGUI)
        {
            gameGUI = GetComponent<GameGUI>();
        }
    }

    /// <summary>
    /// Returns null and logs when the prefab is missing or has no PageInfo; the caller's field then
    /// stays null, so the load is tried again on the next call. The copy is parented under
    /// gameGUI.pagesMt, moved to z -200 and deactivated until ShowPage.
    /// </summary>
    private PageInfo InitPage(string resourcePath)
    {
        GameObject prefab = Resources.Load(resourcePath) as GameObject;
        if (!prefab)
        {
            Log_QL.Error("Prefab not found. " + resourcePath);
            return null;
        }

        PageInfo prefabPage = prefab.GetComponent<PageInfo>();
        if (!prefabPage)
        {
            Log_QL.Error("PageInfo not found.");
            return null;
        }

        GameObject go = NGUITools.AddChild(gameGUI.pagesMt, prefab);
        go.transform.localPosition = new Vector3(0f, 0f, -200f);
        PageInfo page = go.GetComponent<PageInfo>();
        go.SetActive(false);
        return page;
    }

    private void ToOtherPage()
    {
        if (!_otherPage)
        {
            _otherPage = InitPage("Prefabs/UI/otherPage");
        }

        if (_otherPage)
        {
            _otherPage.ShowPage();
        }
    }

    private void ToAccBindPage()
    {
        if (!_accBindPage)
        {
            _accBindPage = InitPage("Prefabs/UI/accBindPage");
        }

        if (_accBindPage)
        {
            _accBindPage.ShowPage();
        }
    }

    private void ToSigninPage()
    {
        if (!_signinPage)
        {
            _signinPage = InitPage("Prefabs/UI/signinPage");
        }

        if (_signinPage)
        {
            _signinPage.ShowPage();
        }
    }

    private void ToBonusPage()
    {
        // Goes through Server's waiting Send, so while another request is outstanding this one is
        // parked and the receiver first hears back with code Requesting.
        Server.instance.Send(new CMBonusList(), new EventReceiver(gameObject, "OnBonusListReponsed"));
    }

    private void OnBonusListReponsed(EventReceiver r)
    {
        // Any result without an SMBonusList, such as a Requesting, Overtime or failure notice, is
        // ignored and no page opens.
        if (!(r.message is SMBonusList))
            return;

        SMBonusList m = r.message as SMBonusList;

        if (!_bonusPage)
        {
            _bonusPage = InitPage("Prefabs/UI/bonusPage");
        }

        if (_bonusPage)
        {
            // Expects the bonus page prefab to carry a BonusPage component.
            BonusPage bonusPage = _bonusPage.GetComponent<BonusPage>();
            bonusPage.SetBonusList(m.completeBonusList, m.runningBonusList);
            _bonusPage.ShowPage();
        }
    }

    /// <summary>
    /// The event pages take a PageParam and are shown with ShowPageAndParam instead of ShowPage.
    /// </summary>
    private void ToEventListPage(PageParam param)
    {
        if (!_eventListPageObject)
        {
            _eventListPageObject = InitPage("Prefabs/UI/Event/eventPage");
        }

        if (_eventListPageObject)
        {
            _eventListPageObject.ShowPageAndParam(param);
        }
    }

    private void ToEventLevelPage(PageParam param)
    {
        if (!_eventLevelListPageObject)
        {
            _eventLevelListPageObject = InitPage("Prefabs/UI/Event/eventLevelPage");
        }

        if (_eventLevelListPageObject)
        {
            _eventLevelListPageObject.ShowPageAndParam(param);
        }
    }

    private void ToEventIntroducePage(PageParam param)
    {
        if (!_eventIntroducePageObject)
        {
            _eventIntroducePageObject = InitPage("Prefabs/UI/Event/eventIntroducePage");
        }

        if (_eventIntroducePageObject)
        {
            _eventIntroducePageObject.ShowPageAndParam(param);
        }
    }

    private void ToEventInviteCodePage(PageParam param)
    {
        if (!_eventInviteCodePageObject)
        {
            _eventInviteCodePageObject = InitPage("Prefabs/UI/event_yaoqingma");
        }

        if (_eventInviteCodePageObject)
        {
            _eventInviteCodePageObject.ShowPageAndParam(param);
        }
    }
}
