// Stands in for the game's login and game servers: the game server's side. Every game CM (after its
// accountId/sessionId header) is answered by its SM, computed from the request on the account's state in
// memory; a request that cannot be done answers the error code its SM reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Row = GameServer.GameData.Row;

namespace GameServer
{
    public partial class StandInServer
    {
        // Fixed rules where the real server's rule is unknown.
        public const int StartMoney = 200000;
        public const int StartGold = 500;
        public const int StartFriendPoint = 1000;
        public const int StartStrStone = 100;
        public const int StartSoulStone = 50;
        public const int StartSpiritStone = 50;
        public const int MaxEnergy = 100;
        public const int EnergySeconds = 360;           // a point of energy back each GameConfig.PLAYER_ENERGY_INC_DELAY seconds
        public const int StartRuneBag = 50;
        public const int StartRuneFragments = 20;       // the rune shop's draws are all runes here: fragments to combine
        public const int StartCardFragments = 10;       // of the table's first card fragment (one card): nothing drops them here
        public const int WelcomeGold = 100;             // the welcome mail's item
        public const int CardSellPrice = 100;           // when the card has no cardexp/cardexpsp price
        public const int BagPrice = 50;                 // gold per bundle (GameConfig.CARDBAG_PRICE / RUNEBAG_PRICE)
        public const int BagBundle = 10;                // slots per bundle
        public const int CardBagMax = 100;
        public const int RuneBagMax = 200;
        public const int RuneBagLevel = 25;
        public const int EnergyBuys = 3;
        public const int EnergyGold = 20;
        public const int MoneyBuys = 10;
        public const int MoneyGold = 20;
        public const int MoneyPerBuy = 10000;
        public const int CardDrawPoints = 200;          // friend points per card of CMCardDraw
        public const int GoldDrawGold = 30;
        public const int StoneDraws = 3;
        public const int StoneFreeAdjusts = 1;
        public const int StoneAdjustGold = 20;          // GameConfig.DRAW_STONE_ADJUST_NEED_GOLD
        public const int StonesPerIndex = 10;
        public const int AdvanceSpirit = 10;
        public const int RuneCombineMoney = 1000;
        public const int FriendHelpPoints = 10;
        public const int StrangerHelpPoints = 5;
        public const int FightFriendCount = 10;
        public const int RandomBonusMoney = 1000;
        public const int InviteGold = 50;
        public const int IntroduceEventId = 998;        // the game's introduction (EventIntroducePage)
        public const int InviteEventId = 999;           // the invite code is a 2-character prefix and the inviting player's id
        public const int MailSeconds = 30 * 24 * 3600;
        public const int MaxTupo = 10;                  // S+ strengthens to 40 at most (BreakThroughSelectPage)
        private static readonly int[] BonusLevels = { 1, 5, 10, 15, 20, 25, 30 };
        private static readonly int[] RuneDrawMoney = { 500, 1000, 2300, 6200, 19400 };       // as RuneStorePage shows them
        private static readonly int[] CombineMoney = { 0, 0, 0, 120000, 250000, 500000, 1200000 };  // as FragCombinePage
        private static readonly int[] DecomposeStones = { 0, 0, 0, 10, 30, 1, 3 };                  // as FragDecomposePage
        private static readonly int[] MaxStrLevels = { 0, 10, 15, 20, 25, 30, 30 };                // as Page.GetQualityMaxStrLevel
        private static readonly int[] TupoMoney = { 0, 50000, 150000, 300000, 500000, 800000 };     // as BreakThroughPage
        private static readonly int[] RechargeAmounts = { 6, 30, 98, 198, 328, 648 };               // yuan; 10 gold a yuan

        private Msg GameRequest(ushort id, byte[] payload)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
            int accountId = r.ReadInt32();
            int session = r.ReadInt32();
            Account a;
            if (!_accounts.TryGetValue(accountId, out a) || a.session != session || (a.name == null && id != 32 && id != 33))
            {
                return new Msg(34, BitConverter.GetBytes(accountId));  // SMErrorPlayerNotFound
            }
            Regen(a);
            switch (id)
            {
                case 32: return EnterGame(a);
                case 33: return CreateChar(a, ReadS(r), r.ReadInt32());
                case 36: a.online = false; return new Msg(36, new byte[0]);
                case 49:
                case 50:
                    // The client's ids of CMCardLevelUp and CMCardSell are swapped against the SMs: tell them by shape.
                    int length = payload.Length - 8;
                    bool sell = length >= 4 && (length - 4) % 4 == 0 && BitConverter.ToInt32(payload, 8) == (length - 4) / 4;
                    return sell ? CardSell(a, ReadInts(r, r.ReadInt32())) : CardLevelUp(a, r.ReadInt32(), ReadInts(r, r.ReadInt32()));
                case 51: return FragmentCombine(a, r.ReadInt32(), r.ReadByte());
                case 52: return CardRegist(a, r.ReadByte(), r.ReadByte(), r.ReadByte(), ReadInts(r, r.ReadInt16()));
                case 53: return CardRegistAccept(a, r.ReadByte(), r.ReadByte());
                case 54: return CardRegistAdvAccept(a, r.ReadByte());
                case 55: return Strengthen(a, r.ReadInt32(), r.ReadByte());
                case 56: return Decompose(a, r.ReadInt32());
                case 57: return StoneDraw(a);
                case 58: return StoneAdjust(a);
                case 59: return StoneAccept(a);
                case 60: return UnStrengthen(a, r.ReadInt32());
                case 61: return Tupo(a, r.ReadInt32(), ReadInts(r, r.ReadByte()));
                case 62: return new Msg(62, new byte[] { StoneDraws, StoneFreeAdjusts, (byte)a.stoneDrawsLeft, (byte)a.stoneIndex, (byte)a.stoneAdjustsLeft });
                case 66:
                case 67:
                    r.ReadInt64();      // the nested CMEmbattle writes the header again
                    int[] embattle = new int[5];
                    for (int i = 0; i < 5; i++)
                    {
                        embattle[i] = r.ReadSByte();
                    }
                    return id == 66 ? StartFight(a, embattle, r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32()) : ContinueFight(a, embattle);
                case 68: return FightEnd(a);
                case 69: return Revive(a, r.ReadInt32());
                case 70: return FightFriends(a);
                case 81: return RuneDraw(a);
                case 82: return RuneEquip(a, ReadInts(r, r.ReadInt32()), r.ReadInt32());
                case 83: return RuneFragmentCombine(a, r.ReadInt32());
                case 84: return RuneLevelUp(a, r.ReadInt32(), ReadInts(r, r.ReadInt32()));
                case 85: return RuneSell(a, ReadInts(r, r.ReadInt32()));
                case 86: return FriendAdd(a, r.ReadInt32());
                case 87: return FriendDelete(a, r.ReadInt32());
                case 65:
                case 88: return FriendList(a);
                case 89: return FriendAgree(a, r.ReadInt32());
                case 90: return FriendRefuse(a, r.ReadInt32());
                case 97: return BuyCardBag(a, r.ReadInt16());
                case 98: return BuyEnergy(a);
                case 99: return BuyMoney(a);
                case 100: return CardDraw(a, r.ReadByte());
                case 101: return GoldCardDraw(a, r.ReadByte());
                case 102: return Ok(102, w => { w.Write(a.goldDraws); w.Write(GoldDrawGold); w.Write(0); w.Write((byte)1); });
                case 103: return Error(103, 1);     // recharge is billing: never paid here
                case 104: return BuyEnergyState(a);
                case 105: return BuyMoneyState(a);
                case 106: return BuyRuneBag(a, r.ReadInt16());
                case 113: return TeamLeader(a, r.ReadInt32());
                case 114: return TeamMembers(a, r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
                case 129: return new Msg(129, Build(w => Bonuses(w, a)));
                case 130: return BonusAccept(a, r.ReadInt32());
                case 131: return MailBox(a);
                case 132: return MailRead(a, r.ReadInt32());
                case 133: return MailGetItem(a, r.ReadInt32());
                case 134: return MailDelete(a, r.ReadInt32());
                case 135: return EventList();
                case 136: return InviteCode(a, r.ReadInt32(), ReadS(r));
                case 137: return RandomBonus(a);
                case 145: return new Msg(145, BitConverter.GetBytes(a.guideStep));
                case 146: a.guideStep = r.ReadInt32(); return new Msg(146, new byte[0]);
                case 147: return GuideDrawCard(a);
                case 515: return SetTeam(a, r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
                case 517: return FragmentList(a);
                case 769: return RechargeList();
                case 770: return Error(770, 3);                     // SMAppleRecharge: ERR_INVALID_RECEIPT
            }
            return new Msg(2, new byte[0]);     // SMServerError
        }

        private static string ReadS(BinaryReader r)
        {
            StringBuilder sb = new StringBuilder();
            for (char c = r.ReadChar(); c != '\0'; c = r.ReadChar())
            {
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static int[] ReadInts(BinaryReader r, int count)
        {
            int[] values = new int[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = r.ReadInt32();
            }
            return values;
        }

        private static Msg Error(ushort id, int code)
        {
            return new Msg(id, new byte[] { (byte)(sbyte)code });
        }

        private static Msg Ok(ushort id, Action<BinaryWriter> body)
        {
            return new Msg(id, Build(w => { w.Write((byte)0); body(w); }));
        }

        // SubList: i16 count, then each message as u16 size (with these 4 bytes), u16 id, payload.
        private static void SubList(BinaryWriter w, params Msg[] messages)
        {
            w.Write((short)messages.Length);
            foreach (Msg m in messages)
            {
                w.Write((ushort)(m.body.Length + 4));
                w.Write(m.id);
                w.Write(m.body);
            }
        }

        // SMPacket: the main message, then the messages it carries with it.
        private static Msg Packet(Msg main, params Msg[] append)
        {
            return new Msg(17, Build(w =>
            {
                w.Write((ushort)(main.body.Length + 4));
                w.Write(main.id);
                w.Write(main.body);
                SubList(w, append);
            }));
        }

        private static void WriteCard(BinaryWriter w, Account.Card c)
        {
            w.Write(c.uid);
            w.Write(c.cardId);
            w.Write(c.exp);
            foreach (int level in c.strLevels)
            {
                w.Write((byte)level);
            }
            foreach (int rune in c.runes)
            {
                w.Write(rune);
            }
            w.Write((byte)c.tupoCount);
        }

        private static void WriteRune(BinaryWriter w, Account a, Account.Rune n)
        {
            w.Write(n.uid);
            w.Write(a.id);
            w.Write(n.runeId);
            w.Write(n.exp);
            w.Write(0);
            w.Write(n.bagPosition);
        }

        private Account.Card NewCard(Account a, int cardId)
        {
            Account.Card c = new Account.Card { uid = ++_nextUid, cardId = cardId };
            Row card = _data.Card(cardId);
            Row exp = card == null ? null : _data.CardExp(card.I("quality"), card.I("level"));
            c.exp = exp == null ? 0 : exp.I("exp");
            a.cards[c.uid] = c;
            return c;
        }

        private Account.Rune NewRune(Account a, int runeId)
        {
            Row rune = _data.Find("rune", "id", runeId);
            Account.Rune n = new Account.Rune { uid = ++_nextUid, runeId = runeId, exp = rune == null ? 0 : rune.I("exp") };
            a.runes[n.uid] = n;
            return n;
        }

        private void RemoveRune(Account a, int uid)
        {
            a.runes.Remove(uid);
            foreach (Account.Card c in a.cards.Values)
            {
                int slot = Array.IndexOf(c.runes, uid);
                if (slot >= 0)
                {
                    c.runes[slot] = 0;
                }
            }
        }

        private int NextCard(Account a)
        {
            return _data.drawCards[a.drawCursor++ % _data.drawCards.Count].I("id");
        }

        private int CardStat(Account.Card c, string column)
        {
            Row card = c == null ? null : _data.Card(c.cardId);
            return card == null ? 0 : card.I(column);
        }

        private static int Fragments(Account a, int fragmentId)
        {
            int count;
            return a.fragments.TryGetValue(fragmentId, out count) ? count : 0;
        }

        // Gives the player an item and writes it as ItemInfo.ReadItem reads it: the type, then the item.
        private void Grant(BinaryWriter w, Account a, int kind, int itemId, int count)
        {
            w.Write((byte)kind);
            switch (kind)
            {
                case 3:
                    WriteCard(w, NewCard(a, itemId));
                    return;
                case 5:
                    a.runeFragments += count;
                    w.Write(count);
                    return;
                case 6:
                    a.fragments[itemId] = Fragments(a, itemId) + count;
                    w.Write(itemId);
                    w.Write(count);
                    return;
                case 7:
                    WriteRune(w, a, NewRune(a, itemId));
                    return;
                case 0: a.money += count; break;
                case 1: a.gold += count; break;
                case 2: a.energy += count; break;
                case 4: a.soulStone += count; break;
                case 8: a.spiritStone += count; break;
                case 9: a.strStone += count; break;
            }
            w.Write(count);
        }

        private int Governing(Account a)
        {
            Row player = _data.Player(a.level);
            return player == null ? 0 : player.I("governing");
        }

        private int FriendMax(Account a)
        {
            Row player = _data.Player(a.level);
            return player == null ? 0 : player.I("friendCount");
        }

        private int CardBag(Account a)
        {
            Row player = _data.Player(a.level);
            return (player == null ? 0 : player.I("cardBat")) + a.cardBagBought;
        }

        private int UsedGoverning(Account a, int[] team)
        {
            return team.Sum(uid => CardStat(a.cards.GetValueOrDefault(uid), "governing"));
        }

        // The formations the player has: bit n of formationData is formation n.
        private long FormationData(Account a)
        {
            long bits = 1L << a.formation;
            foreach (Row player in _data.Rows("player"))
            {
                if (player.I("level") <= a.level && player.I("formation") > 0)
                {
                    bits |= 1L << player.I("formation");
                }
            }
            return bits;
        }

        private void Team(BinaryWriter w, Account a)
        {
            foreach (int uid in a.team)
            {
                w.Write(uid);
            }
            w.Write(a.team.Sum(uid =>
            {
                Account.Card c = a.cards.GetValueOrDefault(uid);
                return CardStat(c, "atk") + CardStat(c, "def") + CardStat(c, "hp");
            }));
        }

        private Msg PlayerInfo(Account a)
        {
            return new Msg(513, Build(w =>
            {
                w.Write((short)a.level);
                w.Write(a.exp);
                w.Write(a.money);
                w.Write(a.gold);
                w.Write(Governing(a));
                w.Write(MaxEnergy);
                w.Write(a.energy);
                w.Write(a.strStone);
                Str(w, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                Str(w, "");
                w.Write((byte)a.runeShopType);
                w.Write(a.runeFragments);
                w.Write(a.runeBag);
                w.Write(CardBag(a));
                w.Write(FriendMax(a));
                w.Write(a.normal);
                w.Write(a.difficult);
                w.Write(a.hell);
                w.Write(0);     // openedCardFragmentId
                w.Write(CardStat(a.cards.GetValueOrDefault(a.team[0]), "id"));
                w.Write(a.formation);
                w.Write(FormationData(a));
                w.Write(a.soulStone);
                w.Write(a.spiritStone);
                w.Write((short)a.friendPoint);
                w.Write((short)EnergyLeftSeconds(a));
                w.Write((byte)0);
            }));
        }

        private static Msg EnergyUpdate(Account a)
        {
            return new Msg(518, Build(w => { w.Write((byte)MaxEnergy); w.Write((byte)Math.Min(a.energy, 255)); w.Write((short)EnergyLeftSeconds(a)); }));
        }

        // Energy below the maximum comes back a point each EnergySeconds, as the client counts it (PlayerManager.UpdateEnergy).
        private static void Regen(Account a)
        {
            DateTime now = DateTime.UtcNow;
            if (a.energy >= MaxEnergy)
            {
                a.energyTime = now;
                return;
            }
            int points = (int)Math.Min(MaxEnergy, (now - a.energyTime).TotalSeconds / EnergySeconds);
            a.energy = Math.Min(MaxEnergy, a.energy + points);
            a.energyTime = a.energyTime.AddSeconds(points * EnergySeconds);
        }

        // Seconds until the next point of energy (SMEnergyUpdate / SMPlayerInfo leftSeconds), 0 at the maximum.
        private static int EnergyLeftSeconds(Account a)
        {
            return a.energy >= MaxEnergy ? 0 : EnergySeconds - (int)(DateTime.UtcNow - a.energyTime).TotalSeconds;
        }

        // SMOperateHint: what the main page and the strengthen page point the player to.
        private static Msg OperateHint(Account a)
        {
            int flag = (a.stoneDrawsLeft > 0 ? 0x01 : 0)
                | (BonusLevels.Any(l => a.level >= l && !a.bonusesTaken.Contains(l)) ? 0x02 : 0)
                | (a.mails.Count > 0 ? 0x04 : 0)
                | (!a.randomBonusTaken ? 0x08 : 0)
                | (a.mails.Any(m => !m.read) ? 0x10 : 0);
            return new Msg(521, new byte[] { (byte)flag });
        }

        private static Msg FragmentList(Account a)
        {
            return new Msg(517, Build(w =>
            {
                w.Write((short)a.fragments.Count);
                foreach (KeyValuePair<int, int> f in a.fragments)
                {
                    w.Write(f.Key);
                    w.Write(f.Value);
                }
            }));
        }

        // The player's state, bundled in SMEnterGame and SMCreateChar.
        private Msg[] PlayerState(Account a)
        {
            List<Row> limited = _data.Rows("levelinfo").Where(l => l.I("numberLimit") > 0).ToList();
            return new Msg[]
            {
                PlayerInfo(a),
                new Msg(514, Build(w =>
                {
                    w.Write((ushort)a.cards.Count);
                    foreach (Account.Card c in a.cards.Values)
                    {
                        WriteCard(w, c);
                    }
                })),
                new Msg(515, Build(w => Team(w, a))),
                new Msg(519, Build(w =>
                {
                    w.Write((ushort)a.runes.Count);
                    foreach (Account.Rune n in a.runes.Values)
                    {
                        WriteRune(w, a, n);
                    }
                })),
                FragmentList(a),
                new Msg(63, Build(w => RegistRows(w, a))),
                EnergyUpdate(a),
                OperateHint(a),
                new Msg(522, Build(w =>
                {
                    w.Write((short)limited.Count);
                    foreach (Row level in limited)
                    {
                        w.Write(level.I("levelId"));
                        w.Write((byte)Math.Max(0, level.I("numberLimit") - a.clears.GetValueOrDefault(level.I("levelId"))));
                    }
                })),
                new Msg(145, BitConverter.GetBytes(a.guideStep)),     // SMNewerGuideState
            };
        }

        // The first cards of the table that can still break through (the heroes): the starting set.
        private int[] FirstCards(int count)
        {
            return _data.drawCards.Where(c => c.I("qualityMax") > c.I("quality")).Take(count).Select(c => c.I("id")).ToArray();
        }

        // A new player chooses the first card among the first hero of each job (0 str, 1 dod, 2 gen: the types the
        // create-character scene offers).
        private int[] OfferedCards()
        {
            return _data.drawCards.Where(c => c.I("qualityMax") > c.I("quality")).GroupBy(c => c.I("job")).OrderBy(g => g.Key).Select(g => g.First().I("id")).ToArray();
        }

        private Msg EnterGame(Account a)
        {
            if (a.name == null)
            {
                int[] first = OfferedCards();
                return new Msg(32, Build(w =>
                {
                    w.Write((sbyte)1);
                    w.Write((byte)first.Length);
                    foreach (int cardId in first)
                    {
                        w.Write(cardId);
                    }
                }));
            }
            a.online = true;
            return Ok(32, w => { w.Write(a.id); Str(w, a.name); w.Write(a.firstCardId); SubList(w, PlayerState(a)); });
        }

        private Msg CreateChar(Account a, string name, int firstCardId)
        {
            if (a.name != null)
            {
                return Error(33, -2);
            }
            if (name.Trim().Length == 0)
            {
                return Error(33, 1);
            }
            if (_accounts.Values.Any(o => o.name == name))
            {
                return Error(33, 2);
            }
            if (!OfferedCards().Contains(firstCardId))
            {
                return Error(33, 3);
            }
            a.name = name;
            a.firstCardId = firstCardId;
            a.money = StartMoney;
            a.gold = StartGold;
            a.energy = MaxEnergy;
            a.friendPoint = StartFriendPoint;
            a.strStone = StartStrStone;
            a.soulStone = StartSoulStone;
            a.spiritStone = StartSpiritStone;
            a.runeBag = StartRuneBag;
            a.runeFragments = StartRuneFragments;
            a.fragments[_data.Rows("cardfragment")[0].I("cardFragmentId")] = StartCardFragments;
            a.stoneDrawsLeft = StoneDraws;
            Row player = _data.Player(1);
            Row formation = _data.Rows("formation").OrderBy(f => f.I("id")).FirstOrDefault();
            a.formation = player != null && player.I("formation") > 0 ? player.I("formation") : formation == null ? 0 : formation.I("id");
            // The chosen card leads the starting set.
            int[] starting = FirstCards(4).Where(id => id != firstCardId).Take(3).Prepend(firstCardId).ToArray();
            for (int i = 0; i < starting.Length; i++)
            {
                a.team[i] = NewCard(a, starting[i]).uid;
            }
            a.online = true;
            return Ok(33, w => { w.Write(a.id); Str(w, a.name); w.Write(a.firstCardId); SubList(w, PlayerState(a)); });
        }

        private int SellPrice(Account.Card c)
        {
            Row special = _data.Find("cardexpsp", "id", c.cardId);
            Row card = _data.Card(c.cardId);
            Row exp = card == null ? null : _data.CardExp(card.I("quality"), card.I("level"));
            return special != null ? special.I("price") : exp != null ? exp.I("price") : CardSellPrice;
        }

        private Msg CardSell(Account a, int[] uids)
        {
            if (uids.Any(uid => !a.cards.ContainsKey(uid) || a.team.Contains(uid)))
            {
                return Error(49, 1);
            }
            foreach (int uid in uids)
            {
                a.money += SellPrice(a.cards[uid]);
                a.cards.Remove(uid);
            }
            return Ok(49, w =>
            {
                w.Write(a.money);
                w.Write((short)uids.Length);
                foreach (int uid in uids)
                {
                    w.Write(uid);
                }
            });
        }

        // The exp a fed card gives, as SingleUpgradePage counts it: its cardexpsp outputExp, else its quality and
        // level's cardexp outputExp.
        private int FeedExp(Account.Card c)
        {
            Row special = _data.Find("cardexpsp", "id", c.cardId);
            Row card = _data.Card(c.cardId);
            Row exp = card == null ? null : _data.CardExp(card.I("quality"), card.I("level"));
            return special != null ? special.I("outputExp") : exp != null ? exp.I("outputExp") : 0;
        }

        // The fed cards' exp is added; the card becomes each next level (its upgradeId, the row DAO.CardTable.GetNewId
        // finds) whose cardexp exp it reaches, and holds no more than the top level's exp.
        private Msg CardLevelUp(Account a, int uid, int[] adds)
        {
            Account.Card c;
            if (!a.cards.TryGetValue(uid, out c))
            {
                return Error(50, 1);
            }
            if (adds.Length == 0 || adds.Any(x => x == uid || !a.cards.ContainsKey(x) || a.team.Contains(x)))
            {
                return Error(50, 4);
            }
            Row card = _data.Card(c.cardId);
            if (card == null)
            {
                return Error(50, -1);
            }
            int quality = card.I("quality");
            if (card.I("upgradeId") == 0)
            {
                return Error(50, 3);
            }
            Row exp = _data.CardExp(quality, card.I("level"));
            if (exp == null)
            {
                return Error(50, -2);
            }
            int cost = exp.I("gameMoney") * adds.Length;
            if (cost > a.money)
            {
                return Error(50, 2);
            }
            a.money -= cost;
            foreach (int add in adds)
            {
                c.exp += FeedExp(a.cards[add]);
                a.cards.Remove(add);
            }
            Row next = _data.Card(card.I("upgradeId"));
            Row nextExp = _data.CardExp(quality, card.I("level") + 1);
            while (next != null && nextExp != null && c.exp >= nextExp.I("exp"))
            {
                card = next;
                next = card.I("upgradeId") == 0 ? null : _data.Card(card.I("upgradeId"));
                nextExp = _data.CardExp(quality, card.I("level") + 1);
            }
            c.cardId = card.I("id");
            if (next == null)
            {
                c.exp = Math.Min(c.exp, _data.CardExp(quality, card.I("level")).I("exp"));
            }
            return Ok(50, w =>
            {
                w.Write(a.money);
                w.Write(uid);
                w.Write(c.cardId);
                w.Write(c.exp);
                w.Write((short)adds.Length);
                foreach (int add in adds)
                {
                    w.Write(add);
                }
            });
        }

        // soulUse: 0 fragments only, 1 fragments then stones, 3 stones first. Quality 5 and up takes spirit stones.
        private Msg FragmentCombine(Account a, int fragmentId, int soulUse)
        {
            Row fragment = _data.Find("cardfragment", "cardFragmentId", fragmentId);
            Row card = fragment == null ? null : _data.Card(fragment.I("cardId"));
            if (card == null)
            {
                return Error(51, 1);
            }
            int need = fragment.I("fragmentCount");
            int have = Fragments(a, fragmentId);
            bool spirit = card.I("quality") >= 5;
            int stones = spirit ? a.spiritStone : a.soulStone;
            int fromStones = soulUse == 0 ? 0 : soulUse == 3 ? Math.Min(stones, need) : Math.Max(0, need - have);
            if (need - fromStones > have || fromStones > stones)
            {
                return Error(51, 2);
            }
            int cost = CombineMoney[Math.Clamp(card.I("quality"), 0, 6)];
            if (cost > a.money)
            {
                return Error(51, 3);
            }
            a.money -= cost;
            a.fragments[fragmentId] = have - (need - fromStones);
            if (a.fragments[fragmentId] == 0)
            {
                a.fragments.Remove(fragmentId);
            }
            if (spirit)
            {
                a.spiritStone -= fromStones;
            }
            else
            {
                a.soulStone -= fromStones;
            }
            Account.Card c = NewCard(a, card.I("id"));
            // The fragment list comes with it: FragCombinePage shows cardFragmentManager's counts.
            return Packet(Ok(51, w =>
            {
                w.Write(fragmentId);
                w.Write(Fragments(a, fragmentId));
                w.Write(a.soulStone);
                w.Write(a.spiritStone);
                WriteCard(w, c);
                w.Write(a.money);
            }), FragmentList(a));
        }

        private int[] Regist(Account a, int quality, int row)
        {
            int[] counts;
            if (!a.regist.TryGetValue((quality, row), out counts))
            {
                counts = new int[4];
                a.regist[(quality, row)] = counts;
            }
            return counts;
        }

        private void RegistRows(BinaryWriter w, Account a)
        {
            List<Row> rows = _data.Rows("cardregister");
            w.Write((short)rows.Count);
            foreach (Row row in rows)
            {
                int[] counts = Regist(a, row.I("quality"), row.I("row"));
                w.Write((byte)row.I("quality"));
                w.Write((byte)row.I("row"));
                foreach (int count in counts)
                {
                    w.Write(count);
                }
            }
        }

        private Row RegisterRow(int quality, int row)
        {
            return _data.Rows("cardregister").Find(x => x.I("quality") == quality && x.I("row") == row);
        }

        // The cards registered at index 0-2 of a row must be of that row's typeNumber1-3 and of its quality.
        private Msg CardRegist(Account a, int quality, int row, int index, int[] uids)
        {
            Row register = RegisterRow(quality, row);
            if (register == null || index > 2)
            {
                return Error(52, 2);
            }
            foreach (int uid in uids)
            {
                Account.Card c;
                if (!a.cards.TryGetValue(uid, out c) || a.team.Contains(uid))
                {
                    return Error(52, 1);
                }
                if (CardStat(c, "quality") != quality || CardStat(c, "typeNumber") != register.I("typeNumber" + (index + 1)))
                {
                    return Error(52, 3);
                }
            }
            foreach (int uid in uids)
            {
                a.cards.Remove(uid);
            }
            Regist(a, quality, row)[index] += uids.Length;
            return Ok(52, w =>
            {
                w.Write((short)uids.Length);
                foreach (int uid in uids)
                {
                    w.Write(uid);
                }
                RegistRows(w, a);
            });
        }

        // One of each of the row's three cards is exchanged for the row's item.
        private Msg CardRegistAccept(Account a, int quality, int row)
        {
            Row register = RegisterRow(quality, row);
            int[] counts = Regist(a, quality, row);
            if (register == null || counts[0] < 1 || counts[1] < 1 || counts[2] < 1)
            {
                return Error(53, 1);
            }
            if (a.cards.Count >= CardBag(a))
            {
                return Error(53, 2);
            }
            // The row names a fragment by the card it makes.
            Row fragment = register.I("itemKind") == 6 ? _data.Find("cardfragment", "cardId", register.I("itemId")) : null;
            int itemId = fragment == null ? register.I("itemId") : fragment.I("cardFragmentId");
            counts[0]--;
            counts[1]--;
            counts[2]--;
            counts[3]++;
            return Ok(53, w =>
            {
                w.Write((byte)quality);
                w.Write((byte)row);
                foreach (int count in counts)
                {
                    w.Write(count);
                }
                Grant(w, a, register.I("itemKind"), itemId, 1);
                w.Write(0);     // openedCardFragmentId
            });
        }

        // One exchange of every row of a quality gives the first drawn card of the next quality (quality 4: spirit stones).
        private Msg CardRegistAdvAccept(Account a, int quality)
        {
            List<Row> rows = _data.Rows("cardregister").Where(x => x.I("quality") == quality).ToList();
            if (rows.Count == 0)
            {
                return Error(54, 2);
            }
            Row prize = _data.drawCards.Find(c => c.I("quality") == quality + 1);
            if (rows.Any(x => Regist(a, quality, x.I("row"))[3] < 1) || (quality != 4 && prize == null))
            {
                return Error(54, 1);
            }
            if (quality != 4 && a.cards.Count >= CardBag(a))
            {
                return Error(54, 3);
            }
            return Ok(54, w =>
            {
                w.Write((byte)quality);
                w.Write((byte)rows.Count);
                foreach (Row row in rows)
                {
                    int[] counts = Regist(a, quality, row.I("row"));
                    counts[3]--;
                    w.Write((byte)row.I("row"));
                    w.Write(counts[3]);
                }
                if (quality == 4)
                {
                    Grant(w, a, 8, 0, AdvanceSpirit);
                }
                else
                {
                    Grant(w, a, 3, prize.I("id"), 1);
                }
                w.Write(0);     // openedCardFragmentId
            });
        }

        private Msg Strengthen(Account a, int uid, int strType)
        {
            Account.Card c;
            if (!a.cards.TryGetValue(uid, out c) || strType > 2)
            {
                return Error(55, 1);
            }
            if (CardStat(c, "quality") == 0)
            {
                return Error(55, 8);
            }
            Row next = _data.Strengthen(strType, c.strLevels[strType] + 1);
            if (next == null || c.strLevels[strType] >= MaxStrLevels[CardStat(c, "quality")] + c.tupoCount)
            {
                return Error(55, 6);
            }
            if (CardStat(c, "level") < next.I("cardLevel"))
            {
                return Error(55, 3);
            }
            if (c.strLevels[strType] + 1 > a.level)
            {
                return Error(55, 5);
            }
            if (next.I("gameMoney") > a.money)
            {
                return Error(55, 4);
            }
            if (next.I("stoneCount") > a.strStone)
            {
                return Error(55, 7);
            }
            a.money -= next.I("gameMoney");
            a.strStone -= next.I("stoneCount");
            c.strLevels[strType]++;
            return Ok(55, w => { w.Write(uid); w.Write((byte)strType); w.Write((short)c.strLevels[strType]); w.Write(a.money); w.Write(a.strStone); });
        }

        // Melting gives back the stones (decomCount) of each strengthen level the card has.
        private Msg UnStrengthen(Account a, int uid)
        {
            Account.Card c;
            if (!a.cards.TryGetValue(uid, out c))
            {
                return Error(60, 1);
            }
            if (c.strLevels.All(l => l == 0))
            {
                return Error(60, 2);
            }
            for (int t = 0; t < 3; t++)
            {
                Row level = c.strLevels[t] == 0 ? null : _data.Strengthen(t, c.strLevels[t]);
                a.strStone += level == null ? 0 : level.I("decomCount");
                c.strLevels[t] = 0;
            }
            return Ok(60, w => { w.Write(uid); w.Write(a.strStone); });
        }

        // A card of quality 3 or 4 gives soul stones, of 5 or 6 spirit stones; the leader cannot go, nor a card of special 1
        // (CardData.SPECIAL.CANT_DISPOSE).
        private Msg Decompose(Account a, int uid)
        {
            Account.Card c;
            if (!a.cards.TryGetValue(uid, out c))
            {
                return Error(56, 1);
            }
            if (uid == a.team[0])
            {
                return Error(56, 3);
            }
            int quality = CardStat(c, "quality");
            if (quality < 3 || a.team.Contains(uid) || _data.Card(c.cardId).S("special").Split(',').Contains("1"))
            {
                return Error(56, 2);
            }
            a.cards.Remove(uid);
            if (quality >= 5)
            {
                a.spiritStone += DecomposeStones[quality];
            }
            else
            {
                a.soulStone += DecomposeStones[quality];
            }
            return Ok(56, w => { w.Write(uid); w.Write(a.soulStone); w.Write(a.spiritStone); });
        }

        // Below quality 6 a break through moves the card, at its top level, to the next quality; at 6 it counts up to
        // MaxTupo. As BreakThroughPage takes them: cards of the same kind and quality, two (one at quality 6), not in
        // the team and without runes.
        private Msg Tupo(Account a, int uid, int[] adds)
        {
            Account.Card c;
            if (!a.cards.TryGetValue(uid, out c))
            {
                return Error(61, 1);
            }
            Row card = _data.Card(c.cardId);
            if (card == null)
            {
                return Error(61, -2);
            }
            int quality = card.I("quality");
            Row next = quality < 6 ? _data.CardOf(card, quality + 1, card.I("level")) : card;
            if (next == null)
            {
                return Error(61, 3);
            }
            if (quality == 6 && c.tupoCount >= MaxTupo)
            {
                return Error(61, 2);
            }
            if (card.I("upgradeId") != 0)
            {
                return Error(61, 11);
            }
            if (adds.Length == 0)
            {
                return Error(61, 7);
            }
            if (adds.Any(x => x == uid || !a.cards.ContainsKey(x) || a.team.Contains(x)))
            {
                return Error(61, 4);
            }
            if (adds.Any(x => CardStat(a.cards[x], "typeNumber") != card.I("typeNumber") || CardStat(a.cards[x], "quality") != quality))
            {
                return Error(61, 6);
            }
            if (adds.Length < (quality < 6 ? 2 : 1))
            {
                return Error(61, 8);
            }
            if (adds.Any(x => a.cards[x].runes.Any(rune => rune != 0)))
            {
                return Error(61, 12);
            }
            int cost = quality < 6 ? TupoMoney[Math.Max(0, quality)] : c.tupoCount * 100000 + 900000;
            if (cost > a.money)
            {
                return Error(61, 13);
            }
            a.money -= cost;
            foreach (int add in adds)
            {
                a.cards.Remove(add);
            }
            if (quality < 6)
            {
                c.cardId = next.I("id");
            }
            else
            {
                c.tupoCount++;
            }
            return Ok(61, w =>
            {
                w.Write(uid);
                w.Write(c.cardId);
                w.Write((short)c.tupoCount);
                w.Write((short)adds.Length);
                foreach (int add in adds)
                {
                    w.Write(add);
                }
                w.Write(a.money);
            });
        }

        // The stone draw: index 1-9 in turn, each adjust moves it up by one, accepting gives index x 10 stones.
        private Msg StoneDraw(Account a)
        {
            if (a.stoneIndex != 0)
            {
                return Error(57, 1);
            }
            if (a.stoneDrawsLeft <= 0)
            {
                return Error(57, 2);
            }
            a.stoneDrawsLeft--;
            a.stoneIndex = a.stoneDraws++ % 9 + 1;
            a.stoneAdjustsLeft = StoneFreeAdjusts;
            return Ok(57, w => { w.Write((byte)a.stoneDrawsLeft); w.Write((byte)a.stoneIndex); w.Write((byte)a.stoneAdjustsLeft); });
        }

        private Msg StoneAdjust(Account a)
        {
            if (a.stoneIndex == 0)
            {
                return Error(58, 1);
            }
            if (a.stoneAdjustsLeft > 0)
            {
                a.stoneAdjustsLeft--;
            }
            else if (a.gold < StoneAdjustGold)
            {
                return Error(58, 2);
            }
            else
            {
                a.gold -= StoneAdjustGold;
            }
            a.stoneIndex = Math.Min(9, a.stoneIndex + 1);
            return Ok(58, w => { w.Write((byte)a.stoneDrawsLeft); w.Write((byte)a.stoneIndex); w.Write((byte)a.stoneAdjustsLeft); w.Write(a.gold); });
        }

        private Msg StoneAccept(Account a)
        {
            if (a.stoneIndex == 0)
            {
                return Error(59, 1);
            }
            int stones = a.stoneIndex * StonesPerIndex;
            a.strStone += stones;
            a.stoneIndex = 0;
            return Ok(59, w => { w.Write((byte)a.stoneDrawsLeft); w.Write((byte)0); w.Write((byte)a.stoneAdjustsLeft); w.Write(stones); });
        }

        private Msg Revive(Account a, int uid)
        {
            if (a.battle == null)
            {
                return Error(69, 4);
            }
            if (!a.battle.dead.Contains(uid))
            {
                return Error(69, a.cards.ContainsKey(uid) ? 2 : 3);
            }
            int cost = (int)(1000 * Math.Pow(1.66, a.battle.revives));     // as FightingPage shows it
            if (cost > a.money)
            {
                return Error(69, 1);
            }
            a.money -= cost;
            a.battle.revives++;
            a.battle.dead.Remove(uid);
            return Ok(69, w => { w.Write(uid); w.Write(a.money); });
        }

        // The other players are the fight helpers: friends first.
        private Msg FightFriends(Account a)
        {
            List<Account> helpers = _accounts.Values
                .Where(o => o != a && o.name != null && o.team[0] != 0)
                .OrderBy(o => a.friends.GetValueOrDefault(o.id, -1) == 0 ? 0 : 1).ThenBy(o => o.id)
                .Take(FightFriendCount).ToList();
            if (helpers.Count == 0)
            {
                return Error(70, 1);    // ERR_WAIT_MORE: no other player yet
            }
            return Ok(70, w =>
            {
                w.Write((byte)helpers.Count);
                foreach (Account o in helpers)
                {
                    bool friend = a.friends.GetValueOrDefault(o.id, -1) == 0;
                    w.Write(o.id);
                    Str(w, o.name);
                    w.Write((short)o.level);
                    w.Write((byte)(friend ? 1 : 0));
                    w.Write((byte)(friend ? FriendHelpPoints : StrangerHelpPoints));
                    WriteCard(w, o.cards[o.team[0]]);
                }
            });
        }

        // The rune shop: the price of the player's shop, the next rune of the table (first levels), the next shop.
        private Msg RuneDraw(Account a)
        {
            List<Row> runes = _data.Rows("rune");
            List<Row> firstLevels = runes.Where(n => !runes.Any(o => o.I("upgradeId") == n.I("id"))).OrderBy(n => n.I("id")).ToList();
            int price = RuneDrawMoney[a.runeShopType];
            if (price > a.money || firstLevels.Count == 0)
            {
                return Error(81, 1);
            }
            if (a.runes.Count >= a.runeBag)
            {
                return Error(81, 2);
            }
            a.money -= price;
            a.runeShopType = (a.runeShopType + 1) % RuneDrawMoney.Length;
            Row rune = firstLevels[a.runeDraws++ % firstLevels.Count];
            return Ok(81, w => { w.Write(a.money); w.Write(a.runeShopType); Grant(w, a, 7, rune.I("id"), 1); });
        }

        private Msg RuneEquip(Account a, int[] uids, int cardUid)
        {
            Account.Card c;
            if (!a.cards.TryGetValue(cardUid, out c))
            {
                return Error(82, 1);
            }
            // The card's runeCount slots, one rune of a type (RuneEquipSelectItem.haveEquipSameTypeRune).
            if (uids.Length > CardStat(c, "runeCount") || uids.Any(uid => !a.runes.ContainsKey(uid))
                || uids.Select(uid => _data.Find("rune", "id", a.runes[uid].runeId)?.I("type")).Distinct().Count() < uids.Length)
            {
                return Error(82, 2);
            }
            foreach (int old in c.runes)
            {
                if (old != 0 && a.runes.ContainsKey(old))
                {
                    a.runes[old].bagPosition = 0;
                }
            }
            Array.Clear(c.runes);
            foreach (Account.Card other in a.cards.Values)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (uids.Contains(other.runes[i]))
                    {
                        other.runes[i] = 0;
                    }
                }
            }
            for (int i = 0; i < uids.Length; i++)
            {
                c.runes[i] = uids[i];
                a.runes[uids[i]].bagPosition = 1;
            }
            return Ok(82, w =>
            {
                w.Write((short)uids.Length);
                foreach (int uid in uids)
                {
                    w.Write(uid);
                }
                w.Write(cardUid);
            });
        }

        // The rune's flagmentCount rune fragments (and a fixed sum of money) make the rune.
        private Msg RuneFragmentCombine(Account a, int runeId)
        {
            Row rune = _data.Find("rune", "id", runeId);
            if (rune == null || rune.I("flagmentCount") <= 0)
            {
                return Error(83, 1);
            }
            if (rune.I("flagmentCount") > a.runeFragments)
            {
                return Error(83, 2);
            }
            if (RuneCombineMoney > a.money)
            {
                return Error(83, 3);
            }
            a.runeFragments -= rune.I("flagmentCount");
            a.money -= RuneCombineMoney;
            return Ok(83, w => { Grant(w, a, 7, runeId, 1); w.Write(a.runeFragments); w.Write(a.money); });
        }

        // The fed runes give the exp RuneUpgradeSelectItem shows (their outputExp and the exp they hold); the rune
        // becomes each next level (upgradeId) whose exp it reaches, and holds no more than the last level's exp.
        private Msg RuneLevelUp(Account a, int uid, int[] adds)
        {
            Account.Rune n;
            if (!a.runes.TryGetValue(uid, out n))
            {
                return Error(84, 1);
            }
            Row rune = _data.Find("rune", "id", n.runeId);
            if (rune == null || rune.I("upgradeId") == 0)
            {
                return Error(84, 2);
            }
            if (adds.Any(x => x == uid || !a.runes.ContainsKey(x)))
            {
                return Error(84, 3);
            }
            foreach (int add in adds)
            {
                Row fed = _data.Find("rune", "id", a.runes[add].runeId);
                n.exp += (fed == null ? 0 : fed.I("outputExp")) + a.runes[add].exp;
                RemoveRune(a, add);
            }
            Row next = _data.Find("rune", "id", rune.I("upgradeId"));
            while (next != null && n.exp >= next.I("exp"))
            {
                rune = next;
                next = rune.I("upgradeId") == 0 ? null : _data.Find("rune", "id", rune.I("upgradeId"));
            }
            n.runeId = rune.I("id");
            n.exp = next == null ? Math.Min(n.exp, rune.I("exp")) : n.exp;
            return Ok(84, w =>
            {
                w.Write(uid);
                w.Write(n.runeId);
                w.Write(n.exp);
                w.Write((short)adds.Length);
                foreach (int add in adds)
                {
                    w.Write(add);
                }
            });
        }

        private Msg RuneSell(Account a, int[] uids)
        {
            if (uids.Any(uid => !a.runes.ContainsKey(uid)))
            {
                return Error(85, 1);
            }
            foreach (int uid in uids)
            {
                Row rune = _data.Find("rune", "id", a.runes[uid].runeId);
                a.money += rune == null ? 0 : rune.I("sellPrice");
                RemoveRune(a, uid);
            }
            return Ok(85, w =>
            {
                w.Write(a.money);
                w.Write((short)uids.Length);
                foreach (int uid in uids)
                {
                    w.Write(uid);
                }
            });
        }

        private void FriendInfo(BinaryWriter w, Account a, Account o)
        {
            Account.Card leader = o.cards.GetValueOrDefault(o.team[0]);
            w.Write((byte)(o.online ? 1 : 0));
            w.Write((byte)a.friends[o.id]);
            w.Write(o.id);
            Str(w, o.name);
            w.Write((short)o.level);
            w.Write(leader == null ? 0 : leader.cardId);
            w.Write(0);     // onlineTime
            w.Write((byte)(leader == null ? 0 : 1));
            if (leader != null)
            {
                WriteCard(w, leader);
            }
        }

        private static int FriendCount(Account a)
        {
            return a.friends.Values.Count(step => step == 0);
        }

        // A request: 2 for the asking player, 1 for the asked one; asking back agrees.
        private Msg FriendAdd(Account a, int target)
        {
            Account t;
            if (target == a.id)
            {
                return Error(86, 7);
            }
            if (!_accounts.TryGetValue(target, out t) || t.name == null)
            {
                return Error(86, 2);
            }
            int step = a.friends.GetValueOrDefault(target, -1);
            if (step == 0 || step == 2)
            {
                return Error(86, 1);
            }
            if (FriendCount(a) >= FriendMax(a))
            {
                return Error(86, 3);
            }
            if (FriendCount(t) >= FriendMax(t))
            {
                return Error(86, 4);
            }
            a.friends[target] = step == 1 ? 0 : 2;
            t.friends[a.id] = step == 1 ? 0 : 1;
            return Ok(86, w => { w.Write((byte)1); FriendInfo(w, a, t); });
        }

        private Msg FriendDelete(Account a, int target)
        {
            if (!a.friends.Remove(target))
            {
                return Error(87, 1);
            }
            _accounts[target].friends.Remove(a.id);
            return Ok(87, w => w.Write(target));
        }

        private Msg FriendList(Account a)
        {
            return new Msg(88, Build(w =>
            {
                w.Write((short)a.friends.Count);
                foreach (int id in a.friends.Keys)
                {
                    FriendInfo(w, a, _accounts[id]);
                }
            }));
        }

        private Msg FriendAgree(Account a, int target)
        {
            if (a.friends.GetValueOrDefault(target, -1) != 1)
            {
                return Error(89, 3);
            }
            if (FriendCount(a) >= FriendMax(a))
            {
                return Error(89, 2);
            }
            a.friends[target] = 0;
            _accounts[target].friends[a.id] = 0;
            return Ok(89, w => { w.Write((byte)0); w.Write(target); });
        }

        private Msg FriendRefuse(Account a, int target)
        {
            if (a.friends.GetValueOrDefault(target, -1) != 1)
            {
                return Error(90, 2);
            }
            a.friends.Remove(target);
            _accounts[target].friends.Remove(a.id);
            return Ok(90, w => w.Write(target));
        }

        // count bundles of BagBundle slots, BagPrice gold each; at most CardBagMax slots bought on top of the level's
        // card bag, as MallPage counts them (GameConfig.CARDBAG_MAX).
        private Msg BuyCardBag(Account a, int count)
        {
            if (count <= 0 || a.cardBagBought + count * BagBundle > CardBagMax)
            {
                return Error(97, 2);
            }
            if (count * BagPrice > a.gold)
            {
                return Error(97, 1);
            }
            a.gold -= count * BagPrice;
            a.cardBagBought += count * BagBundle;
            return Ok(97, w => { w.Write(CardBag(a)); w.Write(a.gold); });
        }

        private Msg BuyRuneBag(Account a, int count)
        {
            if (a.level < RuneBagLevel)
            {
                return Error(106, 4);
            }
            if (count <= 0)
            {
                return Error(106, 3);
            }
            if (a.runeBag + count * BagBundle > RuneBagMax)
            {
                return Error(106, 2);
            }
            if (count * BagPrice > a.gold)
            {
                return Error(106, 1);
            }
            a.gold -= count * BagPrice;
            a.runeBag += count * BagBundle;
            return Ok(106, w => { w.Write(a.runeBag); w.Write(a.gold); });
        }

        private Msg BuyEnergyState(Account a)
        {
            int remain = EnergyBuys - a.energyBuys;
            return Ok(104, w =>
            {
                w.Write((byte)remain);
                if (remain > 0)
                {
                    w.Write(EnergyGold);
                }
            });
        }

        // A full refill of energy for EnergyGold gold, EnergyBuys times.
        private Msg BuyEnergy(Account a)
        {
            if (a.energyBuys >= EnergyBuys)
            {
                return Error(98, 2);
            }
            if (a.gold < EnergyGold)
            {
                return Error(98, 1);
            }
            a.gold -= EnergyGold;
            a.energy = MaxEnergy;
            a.energyBuys++;
            return Ok(98, w => { w.Write(a.gold); w.Write(a.energy); w.Write((byte)(EnergyBuys - a.energyBuys)); });
        }

        private Msg BuyMoneyState(Account a)
        {
            if (a.moneyBuys >= MoneyBuys)
            {
                return Error(105, 1);
            }
            return Ok(105, w => { w.Write((byte)(MoneyBuys - a.moneyBuys)); w.Write(MoneyGold); w.Write(MoneyPerBuy); });
        }

        private Msg BuyMoney(Account a)
        {
            if (a.moneyBuys >= MoneyBuys)
            {
                return Error(99, 2);
            }
            if (a.gold < MoneyGold)
            {
                return Error(99, 1);
            }
            a.gold -= MoneyGold;
            a.money += MoneyPerBuy;
            a.moneyBuys++;
            return Ok(99, w => { w.Write(a.money); w.Write(a.gold); w.Write((byte)(MoneyBuys - a.moneyBuys)); });
        }

        // SMAppleRechargeList: the products a recharge can buy. The recharge itself (103, 770) is never paid here.
        private Msg RechargeList()
        {
            return new Msg(769, Build(w =>
            {
                w.Write((byte)RechargeAmounts.Length);
                foreach (int amount in RechargeAmounts)
                {
                    w.Write(amount);
                    w.Write(amount * 10);
                    Str(w, "gold" + amount);
                }
            }));
        }

        // Friend point draws of 1 or 10: the next cards of the table.
        private Msg CardDraw(Account a, int count)
        {
            if (count != 1 && count != 10)
            {
                return Error(100, 1);
            }
            if (a.friendPoint < count * CardDrawPoints)
            {
                return Error(100, 2);
            }
            if (a.cards.Count + count > CardBag(a))
            {
                return Error(100, 3);
            }
            a.friendPoint -= count * CardDrawPoints;
            return Ok(100, w =>
            {
                w.Write((short)a.friendPoint);
                w.Write(0);     // openedCardFragmentId
                w.Write((byte)count);
                for (int i = 0; i < count; i++)
                {
                    Grant(w, a, 3, NextCard(a), 1);
                }
            });
        }

        private Msg GoldCardDraw(Account a, int count)
        {
            if (count != 1)
            {
                return Error(101, 1);
            }
            if (a.gold < GoldDrawGold)
            {
                return Error(101, 2);
            }
            a.gold -= GoldDrawGold;
            a.goldDraws++;
            return Ok(101, w =>
            {
                w.Write(a.gold);
                w.Write((byte)1);
                Grant(w, a, 3, NextCard(a), 1);
                w.Write(a.goldDraws);
                w.Write(GoldDrawGold);
                w.Write(0);     // openedCardFragmentId
                w.Write(0);     // remainSeconds
                w.Write((byte)1);
            });
        }

        // The tutorial's free gold draw, once.
        private Msg GuideDrawCard(Account a)
        {
            if (a.guideCardTaken)
            {
                return Error(147, 1);
            }
            a.guideCardTaken = true;
            return Ok(147, w => { w.Write(a.gold); Grant(w, a, 3, NextCard(a), 1); });
        }

        private Msg TeamReply(ushort id, Account a, int[] team)
        {
            if (UsedGoverning(a, team) > Governing(a))
            {
                return Error(id, 1);
            }
            team.CopyTo(a.team, 0);
            return Ok(id, w => { Team(w, a); w.Write((short)UsedGoverning(a, a.team)); });
        }

        // The new leader leaves its member's place empty and the old leader leaves the team, as HeroSelectPage
        // keeps the team it sets after the reply.
        private Msg TeamLeader(Account a, int uid)
        {
            if (!a.cards.ContainsKey(uid))
            {
                return Error(113, 2);
            }
            int[] team = (int[])a.team.Clone();
            int slot = Array.IndexOf(team, uid);
            if (slot > 0)
            {
                team[slot] = 0;
            }
            team[0] = uid;
            return TeamReply(113, a, team);
        }

        private Msg TeamMembers(Account a, int m1, int m2, int m3)
        {
            int[] team = { a.team[0], m1, m2, m3 };
            for (int i = 1; i < 4; i++)
            {
                if (team[i] != 0 && !a.cards.ContainsKey(team[i]))
                {
                    return Error(114, 2);
                }
                if (team[i] == team[0])
                {
                    return Error(114, 3);
                }
            }
            return TeamReply(114, a, team);
        }

        // SMTeam has no error code: a team that cannot be is not set, and the current one is answered.
        private Msg SetTeam(Account a, int leader, int m1, int m2, int m3)
        {
            int[] team = { leader, m1, m2, m3 };
            if (a.cards.ContainsKey(leader) && team.Skip(1).All(uid => uid == 0 || (uid != leader && a.cards.ContainsKey(uid))) && UsedGoverning(a, team) <= Governing(a))
            {
                team.CopyTo(a.team, 0);
            }
            return new Msg(515, Build(w => Team(w, a)));
        }

        // The bonuses are level rewards: BonusLevels, 10 gold a level.
        private void BonusInfo(BinaryWriter w, Account a, int level)
        {
            w.Write(1000 + level);
            w.Write((byte)3);
            w.Write(a.bonusesTaken.Contains(level) ? 3 : a.level >= level ? 2 : 1);
            w.Write(Math.Min(a.level, level));
            w.Write(0);
            w.Write((byte)1);
            w.Write(level * 10);
            Str(w, "");
            Str(w, "等级奖励");
            Str(w, "达到" + level + "级可领取" + level * 10 + "金币");
        }

        private void Bonuses(BinaryWriter w, Account a)
        {
            int[] complete = BonusLevels.Where(l => a.level >= l).ToArray();
            int[] running = BonusLevels.Where(l => a.level < l).ToArray();
            w.Write((short)complete.Length);
            w.Write((short)running.Length);
            foreach (int level in complete.Concat(running))
            {
                BonusInfo(w, a, level);
            }
        }

        private Msg BonusAccept(Account a, int bonusId)
        {
            int level = bonusId - 1000;
            if (!BonusLevels.Contains(level))
            {
                return Error(130, 1);
            }
            if (a.bonusesTaken.Contains(level))
            {
                return Error(130, 3);
            }
            if (a.level < level)
            {
                return Error(130, 2);
            }
            a.bonusesTaken.Add(level);
            return Packet(Ok(130, w => { w.Write(bonusId); w.Write((byte)1); Grant(w, a, 1, 0, level * 10); Bonuses(w, a); }), OperateHint(a));
        }

        private Msg RandomBonus(Account a)
        {
            if (a.randomBonusTaken)
            {
                return Error(137, 2);
            }
            a.randomBonusTaken = true;
            return Ok(137, w => { w.Write((byte)1); Grant(w, a, 0, 0, RandomBonusMoney); });
        }

        private Msg MailBox(Account a)
        {
            return new Msg(131, Build(w =>
            {
                w.Write((byte)a.mails.Count);
                foreach (Account.Mail m in a.mails)
                {
                    w.Write(m.id);
                    w.Write((byte)0);
                    Str(w, m.title);
                    Str(w, m.content);
                    w.Write((byte)(m.read ? 1 : 0));
                    w.Write(MailSeconds);
                    w.Write((byte)(m.itemKind >= 0 ? 1 : 0));
                    if (m.itemKind >= 0)
                    {
                        w.Write((byte)(m.itemTaken ? 1 : 0));
                        Str(w, "附件");
                        w.Write((byte)m.itemKind);
                        w.Write(m.itemId);
                        w.Write(m.itemCount);
                    }
                }
            }));
        }

        private Msg MailRead(Account a, int mailId)
        {
            Account.Mail m = a.mails.Find(x => x.id == mailId);
            if (m == null)
            {
                return Error(132, 1);
            }
            m.read = true;
            return Packet(Ok(132, w => w.Write(MailSeconds)), OperateHint(a));
        }

        private Msg MailGetItem(Account a, int mailId)
        {
            Account.Mail m = a.mails.Find(x => x.id == mailId);
            if (m == null)
            {
                return Error(133, 1);
            }
            if (m.itemKind < 0)
            {
                return Error(133, 2);
            }
            if (m.itemTaken)
            {
                return Error(133, 3);
            }
            m.itemTaken = true;
            m.read = true;
            return Packet(Ok(133, w => { w.Write(MailSeconds); Grant(w, a, m.itemKind, m.itemId, m.itemCount); }), OperateHint(a));
        }

        private Msg MailDelete(Account a, int mailId)
        {
            if (a.mails.RemoveAll(x => x.id == mailId) == 0)
            {
                return Error(134, 1);
            }
            return Packet(Ok(134, w => w.Write(mailId)), OperateHint(a));
        }

        // The events: one per event section (section type 3, or a section of event levels; eventType 0, detailId =
        // the section), the introduction and the invite code event.
        private Msg EventList()
        {
            List<int> sections = _data.Rows("section").Where(x => x.I("type") == 3).Select(x => x.I("sectionId"))
                .Concat(_data.Rows("levelinfo").Where(l => l.I("isEvent") != 0).Select(l => l.I("sectionId"))).Distinct().ToList();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return new Msg(135, Build(w =>
            {
                w.Write(now);
                w.Write((byte)(sections.Count + 2));
                foreach (int section in sections)
                {
                    Row row = _data.Find("section", "sectionId", section);
                    string name = row == null ? "活动" : row.S("sectionName");
                    Event(w, section, name, 0, section);
                }
                Event(w, IntroduceEventId, "游戏介绍", 2, 0);
                Event(w, InviteEventId, "邀请码", 3, 0);
            }));
        }

        private static void Event(BinaryWriter w, int eventId, string name, int eventType, int detailId)
        {
            w.Write(eventId);
            Str(w, name);
            Str(w, "[{\"text\":\"" + name + "\"}]");
            Str(w, "");
            w.Write((sbyte)eventType);
            w.Write(detailId);
            w.Write((sbyte)0);      // openWeeks: every day
            w.Write(0);             // startTime and endTime: seconds of the day (EventManager.checkOpen)
            w.Write(24 * 3600);
            w.Write((sbyte)-1);
        }

        // An invite code is a prefix of 2 characters (EventInviteCodePage) and another player's id; it gives
        // InviteGold gold once, by mail (the page tells the player to look in the mail box).
        private Msg InviteCode(Account a, int eventId, string code)
        {
            int inviter;
            if (eventId != InviteEventId)
            {
                return Error(136, 1);
            }
            if (code.Length < 2 || !int.TryParse(code.Substring(2), out inviter) || inviter == a.id || !_accounts.ContainsKey(inviter) || _accounts[inviter].name == null)
            {
                return Error(136, 2);
            }
            if (a.inviteCodeTaken)
            {
                return Error(136, 3);
            }
            a.inviteCodeTaken = true;
            a.mails.Add(new Account.Mail
            {
                id = a.nextMailId++,
                title = "邀请码奖励",
                content = "感谢" + _accounts[inviter].name + "的邀请！",
                itemKind = 1,
                itemId = 0,
                itemCount = InviteGold
            });
            return Packet(new Msg(136, new byte[] { 0 }), OperateHint(a));
        }
    }
}
