using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using GameNetwork;
using UnityEngine;
using Xunit;
using static GameHost;

public class FightTests
{
    // The wave's request as BattleManager.AskForFightData builds it (currWaveIndex 0: CMStartFight, else CMContinueFight).
    static FightData Wave(GameHost host, int waveIndex)
    {
        if (waveIndex == 0)
        {
            SMStartFight start = host.StartFight();
            Assert.Equal(0, start.errCode);
            return start.fightData;
        }
        SMContinueFight next = Assert.IsType<SMContinueFight>(host.Send(new CMContinueFight() { embattle = Embattle() }).message);
        Assert.Equal(0, next.errCode);
        return next.fightData;
    }

    // The slots BattleManager replays on (myHeroes/enermyHeroes): camp slot i at i, or i+5 when the formation puts it
    // behind, as MyTroop.SetFormation and EnermyTroop.SetFormation (GameManager.GetWaveInfo) lay the units out.
    static int[] Slots(Data.FormationData formation, bool[] filled)
    {
        // For example, with slots 0 and 2 filled and formation.position[2] nonzero, this gives [0,
        // 7].
        return Enumerable.Range(0, 5).Where(i => filled[i]).Select(i => formation.position[i] == 0 ? i : i + 5).ToArray();
    }

    // Every action strikes from a unit of one side at a unit of the other, both in slots the client fills (the
    // server's line-up, attackerIds/defenderIds, laid out as the client lays it out), each target's data is whole,
    // and the loser's units of the wave all fall, as the targets' dead flags and the line-up's dead mask both say.
    static void AssertReplay(FightData fight, int waveIndex, bool win)
    {
        int[] camp = GameManager.instance.GetCampData();
        int[] mine = Slots(DAO.FormationTable.GetOneFormation(GameManager.instance.GetPlayerData().formation),
            camp.Select(c => c >= 0 && c < 4 && GlobalInfo.myTeamArr[c] != null).ToArray());
        WaveInfo wave = GameManager.instance.GetWaveInfo(LevelPage.selectedLevel.levelId, waveIndex + 1);
        // A wave's friend slot is hidden until a plot, which BattleManager plays on a new level only.
        int[] foes = Slots(wave.formationData, wave.heroes.Select((h, i) => h != null && (LevelPage.isNewLevel || !wave.isEnermyFriend[i])).ToArray());
        int[] fighting = Enumerable.Range(0, 10).Where(s => fight.attackerIds[s] != 0).ToArray();
        // A subset, not an equal set: the server's line-up may hold units beyond the camp's own,
        // while the foes must match exactly.
        Assert.Subset(mine.ToHashSet(), fighting.ToHashSet());
        Assert.Equal(foes.OrderBy(s => s), Enumerable.Range(0, 10).Where(s => fight.defenderIds[s] != 0));

        Assert.Equal(win, fight.isWin);
        // Cast throws on any action of another kind, so every action in these fights has to be an
        // attack.
        FightData.AttackActionData[] actions = fight.rounds.SelectMany(r => r.actionData).Cast<FightData.AttackActionData>().ToArray();
        Assert.NotEmpty(actions);
        foreach (FightData.AttackActionData action in actions)
        {
            Assert.Contains(action.pos, action.isEnemy ? foes : fighting);
            FightData.TargetData target = Assert.Single(action.targetData);
            Assert.NotEqual(action.isEnemy, target.isEnemy);
            Assert.Contains(target.pos, target.isEnemy ? foes : fighting);
            // Damage is always a loss, hp stays within 0 to 100, and a unit is dead exactly when
            // its hp reaches 0.
            Assert.True(target.damage < 0 && target.hp >= 0 && target.hp <= 100 && target.dead == (target.hp == 0));
        }
        int[] losers = win ? foes : fighting;
        // The lists are compared whole, so a loser must fall exactly once: one killed twice or
        // never killed fails here.
        Assert.Equal(losers.OrderBy(s => s), actions.SelectMany(a => a.targetData).Where(t => t.dead && t.isEnemy == win).Select(t => t.pos).OrderBy(s => s));
        Assert.All(losers, s => Assert.True((win ? fight.defenderDeads : fight.attackerDeads)[s]));
    }

    [Fact]
    public void WonLevelGivesItsRewards()
    {
        using (GameHost host = new GameHost())
        {
            PersistentData.PlayerData player = host.LoginAndEnter("alice", "secret");
            int exp = player.exp;
            int money = player.money;
            int energy = player.currentEnergy;
            SelectLevel(1);
            Assert.True(LevelPage.isNewLevel);

            for (int waveIndex = 0; waveIndex < 3; waveIndex++)
            {
                AssertReplay(Wave(host, waveIndex), waveIndex, true);
            }
            // BattleManager hands a won wave to FightingPage.CheckContinue: after the last one it sends CMFightEnd.
            UnityEngine.GameObject page = new UnityEngine.GameObject("fightingPage");
            page.transform.parent = GameGUI.instance.transform;
            page.AddComponent<UnityEngine.BoxCollider>();
            page.AddComponent<FightingPage>();
            // Cleared so the wait below sees only the reply to this CMFightEnd.
            FightingPage.eventReceiver = null;
            // The three waves run 0 to 2, so this marks the last one and CheckContinue ends the
            // level instead of asking for another wave.
            CallaBex.BattleManager.currWaveIndex = 2;
            page.SendMessage("CheckContinue");
            Assert.True(UnityEngine.Engine.RunUntil(() => FightingPage.eventReceiver != null, 10), "no SMFightEnd");
            SMFightEnd end = Assert.IsType<SMFightEnd>(FightingPage.eventReceiver.message);

            Assert.Equal(0, end.errCode);
            Data.LevelData level = DAO.LevelTable.GetLevelData(1);
            Assert.Equal(exp + level.expReward, player.exp);
            Assert.Equal(money + level.moneyReward, player.money);
            Assert.Equal(energy - level.energy, player.currentEnergy);
            // normalStageId now holds the level just passed.
            Assert.Equal(1, player.normalStageId);
            Assert.Equal(2, end.nextLevelId);
            Assert.Contains(GameManager.instance.GetLevelInfoes(1), l => l.levelId == 2);
            SelectLevel(1);
            Assert.False(LevelPage.isNewLevel);

            // Fought again: its last wave's friend slot, hidden with no plot, stays out, and the level ends.
            for (int waveIndex = 0; waveIndex < 3; waveIndex++)
            {
                AssertReplay(Wave(host, waveIndex), waveIndex, true);
            }
            Assert.Equal(0, Assert.IsType<SMFightEnd>(host.Send(new CMFightEnd()).message).errCode);
        }
    }

    [Fact]
    public void LostWaveSendsNoEndMessage()
    {
        using (GameHost host = new GameHost())
        {
            PersistentData.PlayerData player = host.LoginAndEnter("alice", "secret");
            int exp = player.exp;
            int money = player.money;
            SelectLevel(3);
            int waveIndex = 0;
            FightData fight = Wave(host, waveIndex);
            // Waves go on while they are won; the first lost one is the one checked below.
            while (fight.isWin)
            {
                fight = Wave(host, ++waveIndex);
            }
            AssertReplay(fight, waveIndex, false);

            // A lost wave goes to FightingPage.ShowLoseGUI and from there back to the level: no CMFightEnd. So the
            // server has ended the battle itself: nothing gained, the level still new, and starting it again is
            // a new battle (not ERR_ALREADY_IN_BATTLE, which BattleManager.GetFightData would answer by continuing
            // the lost one).
            Assert.Equal(exp, player.exp);
            Assert.Equal(money, player.money);
            SelectLevel(3);
            Assert.True(LevelPage.isNewLevel);
            AssertReplay(Wave(host, 0), 0, true);   // all of the team fights again
        }
    }

    // A piece of an effect, as its prefab holds it: past a limit it throws, which ends the coroutine spawning it.
    class Piece : MonoBehaviour
    {
        internal static int made, gone;

        Piece()
        {
            // Every Piece built counts here, copies included; Run zeroes the counts after the
            // prefab's own piece is made.
            if (++made > 200) throw new System.InvalidOperationException("endless spawning");
        }

        void OnDestroy()
        {
            gone++;
        }
    }

    // The effect's object with its prefab fields (expPrefab, or Chain's chain and chainHeadPrefab) set to a piece.
    static MonoBehaviour Effect(System.Type type)
    {
        Engine.Reset();
        GameObject piece = new GameObject("piece");
        piece.AddComponent<Piece>();
        MonoBehaviour effect = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
        // GetField gives null for a field the type lacks and ?. skips it, so one list serves every
        // effect type.
        foreach (string field in new[] { "expPrefab", "chain", "chainHeadPrefab" }) type.GetField(field)?.SetValue(effect, piece);
        return effect;
    }

    // Starts the effect toward the target (calls times at once) and runs frames until its pieces are all gone, at most
    // 10 s; returns the frames run.
    static int Run(MonoBehaviour effect, Vector3 target, int calls = 1)
    {
        Piece.made = Piece.gone = 0;
        for (int i = 0; i < calls; i++) effect.GetType().GetMethod("GenerateChainedExp").Invoke(effect, new object[] { Vector3.zero, target });
        int frames = 0;
        while (Piece.gone < Piece.made && frames++ < 600) Engine.Step();
        return frames;
    }

    // Each effect drawn straight up (the target's x is the start's) ends: a few pieces, all gone.
    [Fact]
    public void EffectsStraightUpEnd()
    {
        foreach (System.Type type in new[] { typeof(fly_pillar), typeof(fly_pillar_black), typeof(ice_wall), typeof(ChainedExp), typeof(Chain) })
        {
            Run(Effect(type), Vector3.up);
            // Fewer than 20 pieces: drawn straight up, an effect must stop spawning on its own,
            // far below Piece's limit.
            Assert.True(Piece.made < 20 && Piece.gone == Piece.made, type.Name + ": " + Piece.made + " pieces made, " + Piece.gone + " gone");
        }
    }

    // A chain drawn again, or two at once, each with its own segments: each ends as soon as one alone.
    [Fact]
    public void ChainsEndAsOneAlone()
    {
        MonoBehaviour chain = Effect(typeof(Chain));
        int alone = Run(chain, Vector3.right);
        // The same frame count as the first run: a second drawing waits on no segments left by the
        // first.
        Assert.Equal(alone, Run(chain, Vector3.right));
        Assert.Equal(alone, Run(chain, Vector3.right, 2));
    }

    // A boss effect with no textures in the inspector lets its first frame end (the frame runs in a task, which a
    // hang leaves behind).
    [Fact]
    public void BossEffectWithoutTexturesLetsTheFrameEnd()
    {
        Engine.Reset();
        GameObject boss = new GameObject("bossEffect");
        boss.AddComponent<UITexture>();
        boss.AddComponent<BossEffect>().texes = new Texture[0];
        // Run in a task so a hang fails the test after 5 s instead of blocking it; the hung task
        // is left running.
        Assert.True(Task.Run(() => Engine.Step()).Wait(5000), "the frame never ends");
    }

    // A stun or silence on a hero that shows it already ends there: its coroutine, run here, throws nothing.
    [Fact]
    public void StunOrSilenceAgainKeepsTheOneEffect()
    {
        Engine.Reset();
        GameObject heroObject = new GameObject("hero");
        // Kept inactive so the hero's own Awake and Start never run; only the coroutine below is
        // driven.
        heroObject.SetActive(false);
        lsMyHero hero = heroObject.AddComponent<lsMyHero>();
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        foreach ((string type, string effect) in new[] { ("debuff_stun", "faintEffect"), ("debuff_silence", "silenceEffect") })
        {
            GameObject shown = new GameObject(type);
            typeof(lsHero).GetField(effect, flags).SetValue(hero, shown);
            // name2Spell maps the type to the object already shown; it is removed after each round
            // so the next type starts without it.
            lsHero.name2Spell[type] = shown;
            IEnumerator routine = (IEnumerator)typeof(lsHero).GetMethod("SteadyGenerate2", flags, new[] { typeof(Transform), typeof(string), typeof(float) })
                .Invoke(hero, new object[] { hero.transform, type, 0f });
            // The coroutine is driven by hand to its end, its yields skipped; any throw surfaces
            // here and fails the test.
            while (routine.MoveNext()) { }
            lsHero.name2Spell.Remove(type);
        }
    }
}
