using System.Linq;
using GameNetwork;
using UnityEngine;
using Xunit;
using static Host;

// Friends, fight friends, mail, bonuses, the random bonus, events and the invite code: each request as its page
// builds it, against the stand-in, then what the reply leaves in GameManager. Jobs with another player log in
// a second (and third) account on the same stand-in after logging the first out.
public class SocialTests
{
    static GameManager gm
    {
        get { return GameManager.instance; }
    }

    // Logs the current player out and enters as another; returns the player id.
    static int Switch(GameHost host, string id)
    {
        host.Logout();
        return host.LoginAndEnter(id, "secret").playerId;
    }

    [Fact]
    public void FriendRequestsAgreedRefusedAndDeleted()
    {
        using (GameHost host = new GameHost())
        {
            // Bob and carol each send alice a request, then alice is entered again to answer them.
            int alice = host.LoginAndEnter("alice", "secret").playerId;
            int bob = Switch(host, "bob");
            // FriendAddPage.OnAddClick: the id typed in.
            Assert.Equal(0, Assert.IsType<SMFriendAdd>(host.Send(new CMFriendAdd(alice)).message).errCode);
            int carol = Switch(host, "carol");
            Assert.Equal(0, Assert.IsType<SMFriendAdd>(host.Send(new CMFriendAdd(alice)).message).errCode);
            Switch(host, "alice");

            // FriendGUI.ToFriendListPage: FriendAddPage lists the requests to me.
            host.Send(new CMFriendList());
            // Sorted by name because the test does not rely on the order the requests come in.
            Assert.Equal(new[] { "bob", "carol" }, gm.friendManager.GetAddFriends().Select(f => f.friendName).OrderBy(n => n));
            // Requests do not count as friends until they are agreed.
            Assert.Equal(0, gm.friendManager.GetFriendCount());
            // FriendAddPage.OnAgreeClicked / OnRefuseClicked.
            host.Send(new CMFriendAddAgree(bob));
            // Refusing removes carol's request without making her a friend.
            host.Send(new CMFriendAddRefuse(carol));
            Assert.Empty(gm.friendManager.GetAddFriends());
            Assert.Equal(bob, Assert.Single(gm.friendManager.GetFriends()).friendId);
            // FriendListPage.SendMsg after the delete dialog; the list from the server agrees.
            host.Send(new CMFriendDel(bob));
            Assert.Equal(0, gm.friendManager.GetFriendCount());
            // A fresh list from the server shows the delete was stored there, not only in
            // GameManager.
            host.Send(new CMFriendList());
            Assert.Empty(gm.friendManager.GetFriends());
            Assert.Empty(gm.friendManager.GetAddFriends());
        }
    }

    [Fact]
    public void AddingAnUnknownPlayerAnswersNotFound()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");

            SMFriendAdd add = Assert.IsType<SMFriendAdd>(host.Send(new CMFriendAdd(9999)).message);

            // No account has id 9999 on this server.
            Assert.Equal(SMFriendAdd.ERR_PLAYER_NOT_FOUND, add.errCode);
        }
    }

    [Fact]
    public void FightFriendHelpsInTheFight()
    {
        using (GameHost host = new GameHost())
        {
            int alice = host.LoginAndEnter("alice", "secret").playerId;
            Switch(host, "bob");

            // LevelPage.ShowPageInfo asks for the helpers; FightFriendsPage lists them.
            host.Send(new CMFightFriends());
            FriendHeroInfo helper = gm.fightFriendManager.GetAt(0);
            Assert.Equal(1, gm.fightFriendManager.GetFriendCount());
            Assert.Equal(alice, helper.friendData.playerId);
            // Alice is offered as a helper although she is not bob's friend.
            Assert.False(helper.friendData.isFriend);
            // FightFriendsPage.OnItemClicked picks it for the level LevelPage chose; the helper's card fights as a
            // fifth unit beside the team's four.
            GameHost.SelectLevel(1);
            FightFriendsPage.friendId = helper.friendData.playerId;
            SMStartFight start = host.StartFight();

            Assert.Equal(0, start.errCode);
            // Zero ids are empty slots. Five non-zero ids means the team's four plus the helper.
            Assert.Equal(5, start.fightData.attackerIds.Count(id => id != 0));
            Assert.Contains(helper.friendData.card.cardId, start.fightData.attackerIds);
        }
    }

    [Fact]
    public void MailIsReadItsGoldTakenAndDeleted()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");
            // Both flags are set at login by the welcome mail.
            Assert.True(gm.haveMail && gm.haveNewMail);

            // MailListPage.ShowPageInfo, then OnItemClick on the welcome mail.
            MailInfo mail = Assert.Single(Assert.IsType<SMMailBox>(host.Send(new CMMailBox()).message).mailList);
            Assert.True(mail.hasItem && !mail.hasGetitem && !mail.hasRead);
            host.Send(new CMMailRead(mail.id));
            // Reading clears haveNewMail. haveMail stays set until the delete below.
            Assert.False(gm.haveNewMail);
            // MailPage.OnGetItemClick: the attachment (gold) lands in GameManager.
            int gold = gm.playerManager.gold;
            Assert.Equal(0, Assert.IsType<SMMailGetItem>(host.Send(new CMMailGetItem(mail.id)).message).errCode);
            // Taking the attachment adds its itemCount to gold.
            Assert.Equal(gold + mail.itemCount, gm.playerManager.gold);
            // MailListPage.OnDelBtn.
            Assert.Equal(0, Assert.IsType<SMMailDelete>(host.Send(new CMMailDelete(mail.id)).message).errCode);

            Assert.False(gm.haveMail);
            Assert.Empty(Assert.IsType<SMMailBox>(host.Send(new CMMailBox()).message).mailList);
        }
    }

    // The mailItem row template (PageItems/mailItem): its labels, item icon and delete button.
    static GameObject MailRow()
    {
        // The row lives under an inactive parent, so the template itself is never shown.
        GameObject templates = new GameObject("templates");
        templates.SetActive(false);
        MailListItem row = Widget<MailListItem>(templates, "mailItem");
        row.label = Widget<UILabel>(row.gameObject, "label");
        row.deleteTimeLabel = Widget<UILabel>(row.gameObject, "deleteTimeLabel");
        row.delBtn = Widget<UIButtonMessage>(row.gameObject, "delBtn").gameObject;
        MailItemIcon icon = Widget<MailItemIcon>(row.gameObject, "icon");
        icon.headIcon = GameHost.Head(icon.gameObject, "headIcon");
        icon.itemIcon = Widget<UISprite>(icon.gameObject, "itemIcon");
        // The icon gets an atlas so that setting its sprite has one to look in.
        icon.itemIcon.atlas = icon.itemIcon.gameObject.AddComponent<UIAtlas>();
        row.icon = icon.gameObject;
        return row.gameObject;
    }

    [Fact]
    public void MailListShowsTheCardOfAFragmentMail()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");
            // A second mail, with a card fragment (37 in the fragment table).
            host.server.ChangeAccount(GameNetwork.Server.instance.accountId, a => a.mails.Add(new GameServer.Account.Mail { id = a.nextMailId++, title = "fragment", content = "", itemKind = 6, itemId = 37, itemCount = 1 }));
            GameObject gui = GameHost.ListGUI();
            GameObject go = GameHost.PageObject("mailListPage");
            MailListPage page = go.AddComponent<MailListPage>();
            go.SetActive(true);     // Awake: Resources.Load finds no row template
            go.SetActive(false);
            // The template is set after Awake has run, so Awake's failed lookup cannot overwrite
            // it.
            GameHost.SetItemTemplate(page, MailRow());

            // The main page's mail box button: CMMailBox, then a row for each mail.
            gui.SendMessage("ToMailBoxPage");
            // rows keeps the rows from the last check, which the assert below reads.
            MailListItem[] rows = new MailListItem[0];
            Assert.True(Engine.RunUntil(() => (rows = ScrollPage.mountPt.GetComponentsInChildren<MailListItem>()).Length == 2, 10), "no mails");

            // rows[1] is the second mail, the fragment one. With ?. a missing card fails the Equal
            // instead of throwing.
            Assert.Equal(DAO.CardFragmentListTable.GetCardData(37).cardId, rows[1].icon.GetComponent<MailItemIcon>().headIcon.cardData?.id);
        }
    }

    [Fact]
    public void BonusIsAccepted()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");
            // drawBonus is set at login while a complete bonus is waiting.
            Assert.True(gm.drawBonus);

            // OtherGUI.ToBonusPage hands the lists to BonusPage; BonusPage.OnItemClick takes a complete one.
            SMBonusList list = Assert.IsType<SMBonusList>(host.Send(new CMBonusList()).message);
            BonusInfo bonus = Assert.Single(list.completeBonusList);
            Assert.NotEmpty(list.runningBonusList);
            int gold = gm.playerManager.gold;
            SMBonusAccept accept = Assert.IsType<SMBonusAccept>(host.Send(new CMBonusAccept { bonusId = bonus.bonusId }).message);

            Assert.Equal(0, accept.errCode);
            Assert.Equal(gold + accept.item.GetItem<IntValueItem>().itemValue, gm.playerManager.gold);
            Assert.Equal(3, Assert.Single(accept.completeBonusList).complete);
            // Accepting the only complete bonus clears the flag.
            Assert.False(gm.drawBonus);
        }
    }

    [Fact]
    public void RandomBonusIsTakenOnce()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");
            Assert.True(gm.randomBonus);
            int money = gm.playerManager.money;

            // MainPage.OnBoxClicked.
            SMRandomBonusAccept bonus = Assert.IsType<SMRandomBonusAccept>(host.Send(new CMRandomBonusAccept()).message);

            Assert.Equal(0, bonus.errCode);
            Assert.Equal(money + bonus.item.GetItem<IntValueItem>().itemValue, gm.playerManager.money);
            // The flag clears, so the box is offered only once.
            Assert.False(gm.randomBonus);
        }
    }

    [Fact]
    public void EventLevelIsFoughtInItsEvent()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");

            // EventListPage.LoadEventList; EventListItem shows the event open.
            host.Send(new CMEventList());
            EventData trial = Assert.Single(gm.eventManager.GetEventList(), e => e.eventType == 0);
            Assert.True(gm.eventManager.checkOpen(trial));
            // The introduction's explain is the JSON EventIntroducePage hands to its ComplexText.
            EventData intro = Assert.Single(gm.eventManager.GetEventList(), e => e.eventType == 2);
            // The explain parses to a single element, and its text is the event's name.
            Assert.Equal(intro.eventName, Assert.Single(JSON.FromJson(intro.explain)).text);
            // EventListPage.OnItemClick opens its section in EventLevelPage, whose item leads to the fight
            // (EventLevelPage.ToNextPage: no fight friend on this stand-in yet).
            Data.LevelData level = Assert.Single(gm.GetLevelInfoes(trial.detailId));
            LevelPage.selectedLevel = level;
            LevelPage.eventId = trial.eventId;
            // -1 picks no fight friend.
            FightFriendsPage.friendId = -1;
            SMStartFight start = host.StartFight();

            Assert.Equal(0, start.errCode);
            Assert.Equal(level.levelId, start.levelId);
        }
    }

    [Fact]
    public void InviteCodeBonusComesByMail()
    {
        using (GameHost host = new GameHost())
        {
            int alice = host.LoginAndEnter("alice", "secret").playerId;
            Switch(host, "bob");
            host.Send(new CMEventList());
            EventData invite = Assert.Single(gm.eventManager.GetEventList(), e => e.eventType == 3);

            // EventInviteCodePage.OnGetClick: a prefix of two characters and the inviting player's id.
            Assert.Equal(SMInviteCodeBonus.ERR_CODE_INVALID,
                Assert.IsType<SMInviteCodeBonus>(host.Send(new CMInviteCodeBonus(invite.eventId, "YQ9999")).message).errCode);
            SMInviteCodeBonus answer = Assert.IsType<SMInviteCodeBonus>(host.Send(new CMInviteCodeBonus(invite.eventId, "YQ" + alice)).message);

            Assert.Equal(0, answer.errCode);
            MailInfo[] mails = Assert.IsType<SMMailBox>(host.Send(new CMMailBox()).message).mailList;
            // Two mails: the welcome mail and the invite bonus.
            Assert.Equal(2, mails.Length);
            Assert.True(mails[1].hasItem && mails[1].itemCount > 0);
        }
    }
}
