/*
 * Checks the data rules other tests rely on: which levels a section lists, how far through a level
 * the player's exp is, and which heroes count as team, locked, rune-equipped or main character.
 * Each test opens a GameHost so the engine and the database are ready. The hero test also logs in,
 * adds three copies of a team hero's card, and undoes the lock it sets.
 */
using System.Linq;
using GameNetwork;
using PersistentData;
using Xunit;

// The data rules the jobs rest on, read from the shipped dolDB.db (GameStart copies it to persistentDataPath).
public class DataTests
{
    [Fact]
    public void LevelsUpToOnePastThePassedOneNewestFirstAndEventLevelsAlways()
    {
        using (new GameHost())
        {
            // With level 1 passed in section 1, the list reaches level 2 and puts it first.
            Assert.Equal(new[] { 2, 1 }, DAO.LevelTable.GetLevelDatas(1, 1).Select(l => l.levelId));
            // Section 4 holds only the event level 201, past any passed level.
            Assert.Equal(new[] { 201 }, DAO.LevelTable.GetLevelDatas(4, 0).Select(l => l.levelId));
        }
    }

    [Fact]
    public void ExpPercentOfTheCurrentLevel()
    {
        using (new GameHost())
        {
            // player.exp is the total exp a level starts at: 2 at 100, 3 at 300, 4 at 600; 30 is the last level.
            Assert.Equal(0.5f, DAO.PlayerLevelTable.GetExpPercent(1, 50));
            // Level 3 starts at 300 exp and level 4 at 600, so 450 is (450-300)/(600-300) = 0.5.
            Assert.Equal(0.5f, DAO.PlayerLevelTable.GetExpPercent(3, 450));
            // Level 30 is the last, so the bar shows full.
            Assert.Equal(1f, DAO.PlayerLevelTable.GetExpPercent(30, 43500));
        }
    }

    [Fact]
    public void TeamLockedAndRuneEquippedHeroesAreNotForSale()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("dave", "secret");
            HeroInfo teamHero = GameManager.instance.GetTeamInfo()[1];
            int cardId = teamHero.heroDataId;
            // Only uid 2 gets a nonzero position1, which is what makes IsEquipedRune true for it.
            GameManager.instance.heroManager.AddHeroes(new HeroData[] {
                new HeroData(new CardInfo { uid = 1, cardId = cardId }),
                new HeroData(new CardInfo { uid = 2, cardId = cardId, position1 = 9 }),
                new HeroData(new CardInfo { uid = 3, cardId = cardId }) });
            HeroInfo locked = GameManager.instance.heroManager.GetHeroInfo(1);
            HeroInfo runed = GameManager.instance.heroManager.GetHeroInfo(2);
            HeroInfo plain = GameManager.instance.heroManager.GetHeroInfo(3);
            GameDataManager.LockHero(locked.heroId);

            Assert.True(GameDataManager.IsTeamHero(teamHero));
            Assert.True(GameDataManager.IsLocked(locked));
            Assert.True(GameDataManager.IsEquipedRune(runed));
            // The plain copy passes none of the four checks, so it is the only one of the four
            // heroes left for sale.
            Assert.False(GameDataManager.IsTeamHero(plain) || GameDataManager.IsLocked(plain)
                || GameDataManager.IsEquipedRune(plain) || GameDataManager.IsMainCharactor(plain));
            GameDataManager.UnLockHero(locked.heroId);
        }
    }
}
