/*
 * Shows the player's mailbox as a paged scroll list. ShowPageInfo resets the local list and asks
 * the server for the mailbox, and the reply fills mailInfoList, sets totalItemsCount and redraws
 * the page. Each row is wired to open its mail or to delete it. A delete removes the entry locally
 * at once, asks the server to delete it, and redraws the current page when the reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailListPage : ScrollPage
{
	/// <summary>
	/// Static, so it holds the count last set by any instance; GetData resets it to 0 until a
	/// mailbox reply has arrived.
	/// </summary>
	public static int noOfMails = 0;
	private GameNetwork.MailInfo[] mails;
	private List<GameNetwork.MailInfo> mailInfoList; 

	public MailListPage() : base() {}
	
	public override float ShowPageInfo()
	{
		// A fresh list on every show keeps mails from an earlier visit from being appended a
		// second time when the reply comes.
		mailInfoList = new List<GameNetwork.MailInfo>();

		GameNetwork.Server.instance.Send(new GameNetwork.CMMailBox(), new EventReceiver(gameObject, "OnMailBoxResponse"));
		
		return base.ShowPageInfo();
	}

	private void OnMailBoxResponse(EventReceiver r)
	{
		if(!CheckMessage<GameNetwork.SMMailBox>(r))
			return;
		
		GameNetwork.SMMailBox msg = r.message as GameNetwork.SMMailBox;
		mails = msg.mailList;
		for(int i=0; i<mails.Length; i++)
		{
			mailInfoList.Add(mails[i]);
		}
		totalItemsCount = mails.Length;
		RefreshCurrPage();
	}


	protected override void GetData ()
	{
		base.GetData ();
		itemsInterval = 128f;
		// Example: with 128-pixel rows, a 640-pixel panel gives 5 items per screen.
		_noOfItemsPerScreen = panelHeight / itemsInterval;
		// mails stays null until the first mailbox reply, so both counts stay zero until then.
		if (mails == null)
		{
			totalItemsCount = 0;
			noOfMails = 0;
		}
		else
		{
			noOfMails = mailInfoList.Count;
			totalItemsCount = mailInfoList.Count;
		}
	}

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		itemPrefab = Resources.Load("PageItems/mailItem") as GameObject;
	}


	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		base.ShowItemsInfo(itemIndex, infoIndex);
		MailListItem item = itemObjs[itemIndex].GetComponent<MailListItem>();
		item.mailInfo = mailInfoList[infoIndex];

		UIButtonMessage btMsg = itemObjs[itemIndex].GetComponent<UIButtonMessage>();
		btMsg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
		
		// Clicks on the row body go to OnItemClick on this page, and clicks on the row's delete
		// button go to OnDelBtn.
		btMsg.target = gameObject;
		btMsg.functionName = "OnItemClick";
		btMsg = item.delBtn.GetComponent<UIButtonMessage>();
		btMsg.target = gameObject;
		btMsg.functionName = "OnDelBtn";
	}
	
	private void OnItemClick(GameObject sender)
	{
		if (itemFuncNotResponsable)
			return;
		MailListItem item = sender.GetComponent<MailListItem>();
		if(item == null)
		{
			Log_QL.Error("Component not found.");
			return;
		}
		Log_QL.Debug ("OnItemClick " + item.mailInfo.title);
		GameGUI.instance.SendMessage("ToMailPage");
		// The opened mail is handed to MailPage through its static property; only an unread mail
		// also sends the read message.
		MailPage.mail = item.mailInfo;
		if(!item.mailInfo.hasRead) {
			//发送已读协议
			GameNetwork.Server.instance.Send(new GameNetwork.CMMailRead(item.mailInfo.id), new EventReceiver(gameObject, LSString.nullfunc));
		}	
	}

	private void OnBackClick()
	{
		GameGUI gui = NGUITools.FindInParents<GameGUI>(gameObject);
		if(gui)
		{
			gui.SendMessage("ToMainPage");
		}
	}

	private void OnDelBtn(GameObject go)
	{
		// Buttons stay disabled until OnMailDeleted re-enables them, so a second delete cannot
		// start while one is pending.
		DisableAllBtns();
		// The delete button is expected to be a direct child of the row object that carries
		// MailListItem.
		MailListItem item = go.transform.parent.GetComponent<MailListItem>();
		mailInfoList.Remove(item.mailInfo);
		noOfMails = mailInfoList.Count;
		totalItemsCount = mailInfoList.Count;
		GameNetwork.Server.instance.Send(new GameNetwork.CMMailDelete(item.mailInfo.id), new EventReceiver(gameObject, "OnMailDeleted"));
	}

	private void OnMailDeleted(EventReceiver r)
	{
		EnableAllBtns();
		StartCoroutine(RefreshPage());
	}

	private IEnumerator RefreshPage()
	{
		// Waits for the duration HideCurrPage returns, then shows the same page index again using
		// the already shortened list.
		yield return new WaitForSeconds(HideCurrPage(false));
		ShowPage(currPageIndex);
	}
}
