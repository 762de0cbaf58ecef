/*
 * Shows the normal section list as a scroll page and opens a section's level page when one is
 * clicked. GetData fills the shared sectionDatas array; ShowItemsInfo then binds each visible item
 * to an entry by index, and OnItemClicked checks the player's level before storing
 * selectedSectionId. During the level-1 newcomer guide step, only one newcomer section is listed,
 * and that item is specially marked while shown and restored on hide.
 */
using System;
using Data;
using UnityEngine;


public class SectionPage : ScrollPage
{
    /// <summary>
    /// Static, so every instance shares the list loaded by the latest GetData; infoIndex values
    /// index into it.
    /// </summary>
    static SectionData[] sectionDatas;
    /// <summary>
    /// Written only by OnItemClicked, just before sending ToLevelPage.
    /// </summary>
    public static int selectedSectionId;
    public SectionPage()
    {
    }

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        this.itemPrefab = Resources.Load("PageItems/sectionItem") as GameObject;
        this.leftFunc = "ToMainPage";
        this.rightFunc = "ToAdvSectionPage";
        this.title = "fuben";
        LevelItem.isAdvancedLevel = false;
        ScrollPage.showHeroCount = false;
        ScrollPage.showRuneCount = false;
    }

    public override float ShowPageInfo()
    {
        ScrollPage.instance = this;
        GameGUI.isAdvSectionPage = false;
        LevelItem.isAdvancedLevel = false;
        gameGUI.titleIcon.spriteName = "title_fuben";
        this.rightBtnText = "jingyin";
        gameGUI.titleIcon.MakePixelPerfect();
        base.ShowPageInfo();
        // The loop reads sectionDatas, so it must already be loaded when base.ShowPageInfo
        // returns. For ids 3, 5, 7 and headUpSectionId 5, headUpItemIndex becomes 1; with no match
        // it stays unchanged.
        for (int i = 0; i < sectionDatas.Length; i++)
        {
            if (SectionPage.headUpSectionId == sectionDatas[i].sectionId)
            {
                this.headUpItemIndex = i;
                break;
            }
        }
        GameGUI.rightBtn.GetComponent<UIButtonMessage>().target = base.gameObject;
        NS_ShowPageInfo();
        return 0.4f;
    }

    void ForNewer()
    {
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
        {
            // Takes the drag component off the single guide item before it is marked.
            UnityEngine.Object.DestroyImmediate(this.itemObjs[0].GetComponent<LSDraggableItem>());
            NEWER.MakeNewer(this.itemObjs[0]);
        }
        NS_ForNewer();
    }

    protected override void GetData()
    {
        // The guide shows exactly one newcomer section and hides the right button.
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
        {
            sectionDatas = GameManager.instance.GetNewcomerSectionInfoes();
            this.totalItemsCount = 1;
            NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
        }
        else
        {
            GameGUI.rightBtn.target = base.gameObject;
            ScrollPage.noOfItemsPerPage = 20;
            ScrollPage.noOfItemsPerScreen = 5f;
            SectionLevelItemUtil.isAdvancedMode = false;
            sectionDatas = GameManager.instance.GetSectionInfoes(2);
            if (sectionDatas.Length == 0)
            {
                base.HideRightBtn();
            }
            else
            {
                this.rightBtnText = "jingying";
                this.title = "jingyingfuben";
            }
            sectionDatas = GameManager.instance.GetSectionInfoes(1);
            this.totalItemsCount = sectionDatas.Length;
            Page.rightBtnSprite.MakePixelPerfect();
        }
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        SectionItem item = this.itemObjs[itemIndex].GetComponent<SectionItem>();
        item.itemInfo.label.text = sectionDatas[infoIndex].sectionName;
        item.itemInfo.sectionId = sectionDatas[infoIndex].sectionId;
        // New sections get a pulsing "new2" label; all others show a green "clear" mark.
        if (GameManager.instance.IsNewSection(sectionDatas[infoIndex]))
        {
            item.itemInfo.newClearSprite.spriteName = "new2";
            Animation animation = item.itemInfo.newClearSprite.transform.parent.GetComponent<Animation>();
            animation.Play("newLabelScale");
        }
        else
        {
            item.itemInfo.newClearSprite.spriteName = "clear";
            item.itemInfo.newClearSprite.color = Color.green;
        }
        // With a limit of 10 and player level 12, the requirement text is hidden. levelR is stored
        // either way for the click check.
        if (sectionDatas[infoIndex].levelLimit <= GameManager.instance.playerManager.playerData.level)
        {
            item.HideLevelRInfo();
        }
        item.levelR = sectionDatas[infoIndex].levelLimit;
        // Routes clicks on this item to OnItemClicked on this page.
        UIButtonMessage btn = this.itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        btn.target = base.gameObject;
        btn.functionName = "OnItemClicked";
    }

    void OnItemClicked(GameObject go)
    {
        if (ScrollPage.itemFuncNotResponsable)
        {
            return;
        }
        SectionItem item = go.GetComponent<SectionItem>();
        // With levelR 15 and player level 10, the player is shown the restriction message
        // formatted with 15.
        if (item.levelR > GameManager.instance.playerManager.playerData.level)
        {
            FeedBack(string.Format(StringResource.SECTION_RESTRICTED_AT_LEVEL, item.levelR));
        }
        else
        {
            SectionPage.selectedSectionId = item.itemInfo.sectionId;
            GameGUI.instance.SendMessage("ToLevelPage");
        }
    }

    public override float HidePageInfo()
    {
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
        {
            NEWER.RecoverNewer(this.itemObjs[0]);
        }
        NS_HidePageInfo();
        // The extra 0.1 seconds lengthens the hide time reported by the base page.
        return base.HidePageInfo() + 0.1f;
    }

    private void ToAdvSectionPage()
    {
        gameGUI.SendMessage("ToAdvSectionPage");
    }

    /// <summary>
    /// The default -1 matches no section unless one has id -1.
    /// </summary>
    public static int headUpSectionId = -1;
}
