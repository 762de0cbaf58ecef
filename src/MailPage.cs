/*
 * Displays one mail chosen from the list: its title, its body and any attached reward, and lets
 * the player claim that reward. The mail is read from the static mail property, which the list
 * page sets. Awake finds labels and icons by child name. ShowPageInfo hides every reward icon and
 * then shows the one matching itemKind through CheckItemIcon, which records it in _rewardIcon.
 * OnGetItemClick checks bag limits and sends the claim, and OnGetItemResponse hides the recorded
 * icon and disables the claim button.
 */
using UnityEngine;
using GameNetwork;

public class MailPage : Page {

	/// <summary>
	/// Static, so the selected mail is shared across instances and is set from outside before this
	/// page is shown.
	/// </summary>
	private static MailInfo _mail;
	private UILabel _titleLabel;
	private UILabel _contentLabel;
	private UILabel _itemKindLabel;
	private HeadIcon _headIcon;
	private RuneIcon _runeIcon;
	private GameObject getItemBtn;
	private GameObject _goldIcon;
	private GameObject _moneyIcon;
	private GameObject _energyIcon;
	private GameObject _runeFragIcon;
	private GameObject _soulIcon;
	private GameObject _spiritIcon;
	private GameObject _strStoneIcon;
	private GameObject _rewardIcon;
	
	public MailPage() : base() {}
	
	public static GameNetwork.MailInfo mail
	{
		get
		{
			return _mail;
		}
		set
		{
			_mail = value;
		}
	}
	
	private void Awake()
	{
		// By default GetComponentsInChildren skips inactive children, and a name matched more than
		// once keeps the last match.
		Transform[] trans = GetComponentsInChildren<Transform>();
		for(int i=0; i<trans.Length; i++)
		{
			if("titleLabel"==trans[i].name)
			{
				_titleLabel = trans[i].GetComponent<UILabel>();
			}
			if("contentLabel"==trans[i].name)
			{
				_contentLabel = trans[i].GetComponent<UILabel>();
			}
			if("itemKindLabel"==trans[i].name)
			{
				_itemKindLabel = trans[i].GetComponent<UILabel>();
			}
			if("goldIcon"==trans[i].name)
			{
				_goldIcon = trans[i].gameObject;
			}
			if("headIcon"==trans[i].name)
			{
				_headIcon = trans[i].GetComponent<HeadIcon>();
			}
			if("moneyIcon"==trans[i].name)
			{
				_moneyIcon = trans[i].gameObject;
			}
			if("runeFragIcon"==trans[i].name)
			{
				_runeFragIcon = trans[i].gameObject;
			}
			if("runeIcon"==trans[i].name)
			{
				_runeIcon = trans[i].GetComponent<RuneIcon>();
			}
			if("soulIcon"==trans[i].name)
			{
				_soulIcon = trans[i].gameObject;
			}
			if("spiritIcon"==trans[i].name)
			{
				_spiritIcon = trans[i].gameObject;
			}
			if("strStoneIcon"==trans[i].name)
			{
				_strStoneIcon = trans[i].gameObject;
			}
			if("GetItemBtn"==trans[i].name)
			{
				getItemBtn = trans[i].gameObject;
			}
			if("energyIcon"==trans[i].name)
			{
				_energyIcon = trans[i].gameObject;
			}
		}
	}
	
	public override float ShowPageInfo()
	{
		_contentLabel.text = _mail.content;
		_titleLabel.text = _mail.title;
		
		// The claim button is shown only for mails with an attachment, and is enabled only while
		// that attachment is unclaimed.
		NGUITools.SetActive(getItemBtn, _mail.hasItem);
		if(mail.hasGetitem || !mail.hasItem) {
			getItemBtn.SendMessage("DisableBtn", SendMessageOptions.DontRequireReceiver);
			NGUITools.SetActive(_itemKindLabel.gameObject, false);
		}
		else {
			getItemBtn.SendMessage("EnableBtn", SendMessageOptions.DontRequireReceiver);
			NGUITools.SetActive(_itemKindLabel.gameObject, true);
		}
		
		// Hiding every icon first means a mail viewed earlier leaves no icon behind; if no branch
		// below matches, _rewardIcon stays null and OnGetItemResponse changes nothing.
		_rewardIcon = null;
		NGUITools.SetActive(_goldIcon, false);
		NGUITools.SetActive(_headIcon.gameObject, false);
		NGUITools.SetActive(_moneyIcon, false);
		NGUITools.SetActive(_runeFragIcon, false);
		NGUITools.SetActive(_runeIcon.gameObject, false);
		NGUITools.SetActive(_soulIcon, false);
		NGUITools.SetActive(_spiritIcon, false);
		NGUITools.SetActive(_strStoneIcon, false);
		NGUITools.SetActive(_energyIcon, false);

		if(_mail.itemKind==(int)ItemType.Card) {
			CheckItemIcon(_headIcon.gameObject);
			Data.CardData cardData = DAO.CardTable.GetCardData(_mail.itemId);
			_headIcon.cardData = cardData;
			_itemKindLabel.text = cardData.name;
		}else if(_mail.itemKind==(int)ItemType.CardFragment) {
			CheckItemIcon(_headIcon.gameObject);
			CardFragmentData cfData = DAO.CardFragmentListTable.GetCardData(_mail.itemId);
			Data.CardData cardData = DAO.CardTable.GetCardData(cfData.cardId);
			_headIcon.cardData = cardData;
			_headIcon.isFrag = true;
			// Example: with itemCount 5 the label reads the card name, the fragment text, then
			// "X5".
			_itemKindLabel.text = cardData.name 
				+ StringResource.FRAGMENT
				+ "X"+_mail.itemCount;
		}else if(_mail.itemKind==(int)ItemType.Rune) {
			Data.RuneTmp runeData =DAO.RuneTable.GetRuneTmp(_mail.itemId);
			_runeIcon.rune = runeData;
			CheckItemIcon(_runeIcon.gameObject);
			_itemKindLabel.text = runeData.name;
		}else if(_mail.itemKind==(int)ItemType.RuneFragment) {
			CheckItemIcon(_runeFragIcon);
			_itemKindLabel.text = StringResource.RUNEFRAG
				+"X"+_mail.itemCount;
		}else if(_mail.itemKind==(int)ItemType.Gold) {
			CheckItemIcon(_goldIcon);
			_itemKindLabel.text = StringResource.GOLD
				+"X"+_mail.itemCount;
		}else if(_mail.itemKind==(int)ItemType.Money) {
			CheckItemIcon(_moneyIcon);
			_itemKindLabel.text = StringResource.MONEY
				+"X"+_mail.itemCount;
		}else if(_mail.itemKind==(int)ItemType.SoulStone) {
			CheckItemIcon(_soulIcon);
			_itemKindLabel.text = StringResource.SOUL
				+"X"+_mail.itemCount;
		}else if(_mail.itemKind==(int)ItemType.StrStone) {
			CheckItemIcon(_strStoneIcon);
			_itemKindLabel.text = StringResource.STRENGTHEN_STONE
				+"X"+_mail.itemCount;
		}else if(_mail.itemKind==(int)ItemType.SpiritStone) {
			CheckItemIcon(_spiritIcon);
			_itemKindLabel.text = StringResource.SPIRIT
				+"X"+_mail.itemCount;
		}else if(_mail.itemKind==(int)ItemType.Energy) {
			CheckItemIcon(_energyIcon);
			_itemKindLabel.text = StringResource.ENERGY
				+"X"+_mail.itemCount;
		}else {
			Log_QL.Warn("wrong ---------------------------------------------------> callabex");
		}
		return base.ShowPageInfo();
	}
	/// <summary>
	/// Records the icon for OnGetItemResponse, and shows it and the kind label only while the item
	/// is attached and unclaimed, overriding the label state set earlier in ShowPageInfo.
	/// </summary>
	private void CheckItemIcon(GameObject target) {
		_rewardIcon = target;
		NGUITools.SetActive(target, !mail.hasGetitem && mail.hasItem);
		NGUITools.SetActive(_itemKindLabel.gameObject, !mail.hasGetitem && mail.hasItem);
	}
	private void OnGetItemClick()
	{
		// Nothing is sent when the mail has no item or its item was already claimed.
		if(!_mail.hasItem || mail.hasGetitem) return ;

		// For itemKind 3 the claim is refused while the hero manager reports full; for itemKind 7,
		// once the rune count has reached the player's rune capacity.
		if(mail.itemKind == 3) {
			if(GameManager.instance.heroManager.isFull) {
				FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
				return ;
			}
		}else if(mail.itemKind == 7) {
			if(GameManager.instance.runeManager.GetRuneCount() >= GameManager.instance.playerManager.playerData.runeCount) {
				FeedBack(StringResource.MSG_RUNEBAG_IS_MAX);
				return ;
			}
		}
		GameNetwork.Server.instance.Send(new GameNetwork.CMMailGetItem(_mail.id), new EventReceiver(gameObject, "OnGetItemResponse"));
	}
	
	private void OnGetItemResponse(EventReceiver r)
	{
		// The reply's contents are not inspected: any reply hides the recorded icon and label and
		// disables the button.
		if(_rewardIcon != null) {
			NGUITools.SetActive(_rewardIcon, false);
			NGUITools.SetActive(_itemKindLabel.gameObject, false);
			getItemBtn.SendMessage("DisableBtn", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Close and back both return to the mailbox list page.
	/// </summary>
	private void OnCloseClick()
	{
		OnBackClick();
	}
	
	private void OnBackClick()
	{
		GameGUI gui = NGUITools.FindInParents<GameGUI>(gameObject);
		if(gui)
		{
			gui.SendMessage("ToMailBoxPage");
		}
	}
}
