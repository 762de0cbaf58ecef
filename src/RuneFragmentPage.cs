/*
 * Each GetData queries the rune table for ids with a positive flagmentCount, in id order, and
 * loads each template through RuneTable into a second list whose indexes match. Rows get their
 * template and a reference back to this page. A row's combine call checks the player's fragment
 * count locally, then sends the matching id. A successful reply shows the new rune's name and
 * refreshes the page, two known error codes show a message, and any other code is only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using GameNetwork;
using DAO;

/// <summary>
/// The runes that rune fragments make (rune rows with a flagmentCount), one RuneFragmentItem each;
/// its combine button sends CMRuneFragmentCombine.
/// </summary>
public class RuneFragmentPage : ScrollPage
{
    /// <summary>
    /// Parallel to runeTmps: runeIds[i] is the id whose template is runeTmps[i].
    /// </summary>
    private List<int> runeIds = new List<int>();
    private List<Data.RuneTmp> runeTmps = new List<Data.RuneTmp>();

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load(itemsPath + "runeFragmentItem") as GameObject;
        leftFunc = "ToRunePage";
        title = "fuwensuipian";
        showHeroCount = false;
        showRuneCount = false;
    }

    protected override void GetData()
    {
        noOfItemsPerPage = 20;
        noOfItemsPerScreen = 5f;
        runeIds.Clear();
        runeTmps.Clear();
        // The using block disposes the database once the ids are read, before the template
        // lookups.
        using (Database db = new Database())
        {
            SqliteDataReaderHelper helper = new SqliteDataReaderHelper(db.ExecuteQuery("select id from rune where flagmentCount > 0 order by id"));
            while (helper.Read())
            {
                runeIds.Add(helper.GetInt("id"));
            }
        }
        for (int i = 0; i < runeIds.Count; i++)
        {
            runeTmps.Add(RuneTable.GetRuneTmp(runeIds[i]));
        }
        totalItemsCount = runeTmps.Count;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        RuneFragmentItem item = itemObjs[itemIndex].GetComponent<RuneFragmentItem>();
        // Gives the row its way back to OnCombineBtn.
        item._runeFragmentPage = this;
        item.runeTmp = runeTmps[infoIndex];
    }

    public void OnCombineBtn(Data.RuneTmp runeTmp)
    {
        if (itemFuncNotResponsable)
            return;
        // Local check before any request: for example, 3 fragments against a cost of 5 stops here
        // with a message.
        if (GameManager.instance.playerManager.playerData.runeFragmentCount < runeTmp.flagmentCount)
        {
            FeedBack(StringResource.NOFRAGST0COMBINE);
            return;
        }
        // The template's position in runeTmps gives its id in the parallel runeIds.
        int runeId = runeIds[runeTmps.IndexOf(runeTmp)];
        Server.instance.Send(new CMRuneFragmentCombine(runeId), new EventReceiver(gameObject, "OnCombineOver"));
    }

    private void OnCombineOver(EventReceiver r)
    {
        if (!CheckMessage<SMRuneFragmentCombine>(r))
            return;
        SMRuneFragmentCombine msg = r.message as SMRuneFragmentCombine;
        if (msg.errCode == SMRuneFragmentCombine.ERR_OK)
        {
            FeedBack(RuneTable.GetRuneTmp(msg.item.GetItem<GameNetwork.Data.RuneInfo>().runeId).name);
            RefreshCurrPage();
        }
        else if (msg.errCode == SMRuneFragmentCombine.ERR_FRAGMENT_NOT_ENOUGH)
        {
            FeedBack(StringResource.NOFRAGST0COMBINE);
        }
        else if (msg.errCode == SMRuneFragmentCombine.ERR_MONEY_NOT_ENOUGH)
        {
            FeedBack(StringResource.MONEY_NOT_ENOUGH);
        }
        else
        {
            Log_QL.Warn("Rune fragment combine fail. errCode=" + msg.errCode);
        }
    }
}
