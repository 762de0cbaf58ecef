// Stands in for the game's login and game servers: the fights. The server resolves a wave and the client
// replays it. The rule is simple: each round the player's units strike in slot order, then the enemy's, each
// strike taking the striker's attack (card table) from the first living unit of the other side, until one
// side falls. CMFightEnd grants the level's exp and money (levelinfo) and records the clear.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Row = GameServer.GameData.Row;

namespace GameServer
{
    public partial class StandInServer
    {
        // NetFightData action types: the client's ActionTypes must use the same codes.
        public const byte ActionAttack = 1;
        public const byte ActionRemoveBuff = 2;     // never sent: the simple rule has no buffs

        // A wave not decided after MaxRounds rounds is lost.
        public const int MaxRounds = 30;

        private class Unit
        {
            public bool enemy;
            public int pos;         // battle slot 0-9: front row 0-4, back row 5-9
            public int heroId;      // the card uid (the player's side) or the card id (the enemy's)
            public int cardId;
            public int atk;
            public int hp;
            public int maxHp;
            public int skillId;
        }

        private Unit NewUnit(bool enemy, int pos, int heroId, int cardId)
        {
            Row card = _data.Card(cardId);
            int hp = card == null ? 1 : System.Math.Max(1, card.I("hp"));
            return new Unit
            {
                enemy = enemy,
                pos = pos,
                heroId = heroId,
                cardId = cardId,
                atk = card == null ? 0 : card.I("atk"),
                hp = hp,
                maxHp = hp,
                skillId = card == null ? 0 : card.I("normalSkillId")
            };
        }

        // The level's waves: waveId1..waveId3 up to the first 0.
        private static int Waves(Row level)
        {
            int count = 0;
            while (count < 3 && level.I("waveId" + (count + 1)) != 0)
            {
                count++;
            }
            return count;
        }

        private Account.Card HelperCard(Account.Battle b)
        {
            Account helper;
            if (b.friendId == 0 || !_accounts.TryGetValue(b.friendId, out helper) || helper.name == null)
            {
                return null;
            }
            return helper.cards.GetValueOrDefault(helper.team[0]);
        }

        private Msg StartFight(Account a, int[] embattle, int formationId, int levelId, int friendId, int eventId)
        {
            Row level = _data.Find("levelinfo", "levelId", levelId);
            if (level == null)
            {
                return Error(66, -1);
            }
            if (_data.Find("formation", "id", formationId) == null)
            {
                return Error(66, -3);
            }
            if (level.I("isEvent") != 0 && eventId != level.I("sectionId"))
            {
                return Error(66, 5);    // an event level is fought in its event (EventList: the event id is the section)
            }
            if (a.battle != null)
            {
                return Error(66, 1);
            }
            if (level.I("energy") > a.energy)
            {
                return Error(66, 2);
            }
            if (a.cards.Count >= CardBag(a))
            {
                return Error(66, 3);
            }
            if (level.I("numberLimit") > 0 && a.clears.GetValueOrDefault(levelId) >= level.I("numberLimit"))
            {
                return Error(66, 4);
            }
            a.energy -= level.I("energy");
            a.formation = formationId;
            a.battle = new Account.Battle { levelId = levelId, eventId = eventId, friendId = friendId, formation = formationId, embattle = embattle };
            return Wave(66, a, level);
        }

        private Msg ContinueFight(Account a, int[] embattle)
        {
            if (a.battle == null)
            {
                return Error(67, 21);
            }
            Row level = _data.Find("levelinfo", "levelId", a.battle.levelId);
            if (a.battle.wavesWon >= Waves(level))
            {
                return Error(67, 22);
            }
            a.battle.embattle = embattle;
            return Wave(67, a, level);
        }

        // SMStartFight / SMContinueFight: levelId, wave number (1-3), NetFightData, drop flags, SubList.
        // A lost wave ends the battle.
        private Msg Wave(ushort id, Account a, Row level)
        {
            Account.Battle b = a.battle;
            int number = b.wavesWon + 1;
            Row wave = _data.Find("wave", "waveId", level.I("waveId" + number));
            bool win = false;
            byte[] fight = Build(w => win = Resolve(w, a, b, wave));
            if (win)
            {
                b.wavesWon = number;
            }
            else
            {
                a.battle = null;
            }
            return Ok(id, w =>
            {
                w.Write(b.levelId);
                w.Write((byte)number);
                w.Write(fight);
                w.Write(0);     // card drop flags
                w.Write(0);     // fragment drop flags
                if (id == 66)
                {
                    SubList(w, EnergyUpdate(a));
                }
                else
                {
                    SubList(w);
                }
            });
        }

        // Writes the wave as NetFightData reads it and tells whether the player won.
        private bool Resolve(BinaryWriter w, Account a, Account.Battle b, Row wave)
        {
            List<Unit> mine = new List<Unit>();
            int[] positions = _data.Positions(b.formation);
            for (int i = 0; i < 5; i++)
            {
                int index = b.embattle[i];
                Account.Card c = index >= 0 && index < 4 ? a.cards.GetValueOrDefault(a.team[index]) : index == 4 ? HelperCard(b) : null;
                if (c != null && !b.dead.Contains(c.uid))
                {
                    mine.Add(NewUnit(false, positions[i] == 0 ? i : i + 5, c.uid, c.cardId));
                }
            }
            List<Unit> foes = new List<Unit>();
            if (wave != null)
            {
                positions = _data.Positions(wave.I("formationId"));
                for (int i = 0; i < 5; i++)
                {
                    int cardId = wave.I("card" + (i + 1));
                    // A friend slot's unit comes in through the plot, which the client plays on a new level only.
                    bool friendGone = wave.I("friend" + (i + 1)) != 0 && a.clears.ContainsKey(b.levelId);
                    if (_data.Card(cardId) != null && !friendGone)
                    {
                        foes.Add(NewUnit(true, positions[i] == 0 ? i : i + 5, cardId, cardId));
                    }
                }
            }
            mine = mine.OrderBy(u => u.pos).ToList();
            foes = foes.OrderBy(u => u.pos).ToList();

            int roundCount = 0;
            byte[] rounds = Build(rw =>
            {
                for (; roundCount < MaxRounds && mine.Any(u => u.hp > 0) && foes.Any(u => u.hp > 0); roundCount++)
                {
                    List<byte[]> actions = new List<byte[]>();
                    foreach (Unit u in mine.Concat(foes))
                    {
                        Unit target = (u.enemy ? mine : foes).Find(x => x.hp > 0);
                        if (u.hp <= 0 || target == null)
                        {
                            continue;
                        }
                        target.hp -= u.atk;
                        actions.Add(Build(x => Attack(x, u, target)));
                    }
                    rw.Write((short)0);     // skill states of the round
                    rw.Write((short)0);
                    rw.Write((byte)actions.Count);
                    foreach (byte[] action in actions)
                    {
                        rw.Write(ActionAttack);
                        rw.Write((ushort)action.Length);
                        rw.Write(action);
                    }
                }
            });
            bool win = mine.Any(u => u.hp > 0) && !foes.Any(u => u.hp > 0);
            foreach (Unit u in mine.Where(u => u.hp <= 0))
            {
                b.dead.Add(u.heroId);
            }

            w.Write(Mask(mine));
            w.Write(Mask(foes));
            w.Write((byte)mine.Count);
            foreach (Unit u in mine)
            {
                w.Write(u.cardId);
            }
            w.Write((byte)foes.Count);
            foreach (Unit u in foes)
            {
                w.Write(u.cardId);
            }
            w.Write((byte)(win ? 1 : 0));
            w.Write((byte)roundCount);
            w.Write(rounds);
            return win;
        }

        // Bits 0-9: the slots present; bit 10+k: the k-th present unit is dead after the wave.
        private static short Mask(List<Unit> units)
        {
            int mask = 0;
            for (int k = 0; k < units.Count; k++)
            {
                mask |= 1 << units[k].pos;
                if (units[k].hp <= 0)
                {
                    mask |= 1 << (10 + k);
                }
            }
            return (short)mask;
        }

        // ATTACK: the striker, a normal attack with its card's normal skill, one target; damage < 0 is harm, hp in percent.
        private static void Attack(BinaryWriter x, Unit u, Unit target)
        {
            x.Write((byte)(u.enemy ? 1 : 0));
            x.Write((byte)u.pos);
            x.Write(u.heroId);
            x.Write((byte)1);
            x.Write(u.skillId);
            x.Write((byte)1);
            x.Write((byte)target.pos);
            x.Write(target.heroId);
            x.Write((byte)(target.enemy ? 1 : 0));
            x.Write((byte)0);   // miss
            x.Write((byte)0);   // critical
            x.Write((byte)(target.hp <= 0 ? 1 : 0));
            x.Write(-u.atk);
            x.Write(target.hp <= 0 ? 0 : (target.hp * 100 + target.maxHp - 1) / target.maxHp);
            x.Write((byte)0);   // buffs attached
            x.Write((byte)0);   // buffs detached
            x.Write((short)0);  // skill states after the action
            x.Write((short)0);
        }

        private Msg FightEnd(Account a)
        {
            Account.Battle b = a.battle;
            if (b == null)
            {
                return Error(68, 21);
            }
            Row level = _data.Find("levelinfo", "levelId", b.levelId);
            if (b.wavesWon < Waves(level))
            {
                return Error(68, 31);
            }
            a.battle = null;
            a.exp += level.I("expReward");
            a.money += level.I("moneyReward");
            a.level = _data.LevelOfExp(a.exp, a.level);
            a.clears[b.levelId] = a.clears.GetValueOrDefault(b.levelId) + 1;
            if (level.I("isEvent") == 0)
            {
                switch (level.I("difficult"))
                {
                    case 1: a.normal = System.Math.Max(a.normal, b.levelId); break;
                    case 2: a.difficult = System.Math.Max(a.difficult, b.levelId); break;
                    case 3: a.hell = System.Math.Max(a.hell, b.levelId); break;
                }
            }
            bool helped = HelperCard(b) != null;
            bool isFriend = a.friends.GetValueOrDefault(b.friendId, -1) == 0;
            if (helped)
            {
                a.friendPoint += isFriend ? FriendHelpPoints : StrangerHelpPoints;
            }
            return Ok(68, w =>
            {
                w.Write(a.money);
                w.Write((short)a.level);
                w.Write(a.exp);
                w.Write((short)a.energy);
                w.Write(a.normal);
                w.Write(a.difficult);
                w.Write(a.hell);
                w.Write(0);     // openedCardFragmentId
                w.Write(FormationData(a));
                w.Write(Governing(a));
                w.Write((short)a.friendPoint);
                w.Write(CardBag(a));
                w.Write(b.levelId);
                w.Write(b.eventId);
                w.Write((byte)0);   // doubleBonus
                w.Write((byte)0);   // dropped cards
                w.Write((byte)0);   // dropped fragments
                w.Write((byte)0);   // dropped items
                SubList(w);
                w.Write((byte)(helped && isFriend ? 1 : 0));
            });
        }
    }
}
