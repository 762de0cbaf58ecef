/*
 * Keeps the player's cards as HeroInfo objects built from HeroData, looked up and removed by
 * heroId. Init clears the list before adding, so it replaces the whole set, while AddHeroes
 * appends to what is already held. isFull compares the count with the capacity in
 * playerData.cardCount, e.g. 50 cards against a capacity of 50 is full.
 */
using System.Collections.Generic;
using PersistentData;

// 玩家持有的卡牌(武将)
public class HeroManager
{
    List<HeroInfo> _heroes = new List<HeroInfo>();

    // 卡牌背包已满 (playerData.cardCount为背包容量)
    public bool isFull
    {
        get { return _heroes.Count >= GameManager.instance.playerManager.playerData.cardCount; }
    }

    public void Init(HeroData[] heroes)
    {
        _heroes.Clear();
        if (heroes != null)
        {
            AddHeroes(heroes);
        }
    }

    public void AddHeroes(HeroData[] heroes)
    {
        foreach (HeroData heroData in heroes)
        {
            _heroes.Add(new HeroInfo(heroData));
        }
    }

    public HeroInfo GetHeroInfo(int cardUid)
    {
        return _heroes.Find(h => h.heroId == cardUid);
    }

    public void RemoveHeroes(int[] cardUids)
    {
        // Drops every held card whose heroId appears anywhere in cardUids.
        _heroes.RemoveAll(h => System.Array.IndexOf(cardUids, h.heroId) >= 0);
    }

    public void RemoveHeroes(HeroInfo[] heroes)
    {
        foreach (HeroInfo hero in heroes)
        {
            _heroes.RemoveAll(h => h.heroId == hero.heroId);
        }
    }

    // 升级: 卡牌换成新等级的模板cardId
    public void LevelUp(int cardUid, int cardId, int cardExp)
    {
        // The uid must be held, since GetHeroInfo returns null when no card matches.
        HeroInfo heroInfo = GetHeroInfo(cardUid);
        heroInfo.cardData = DAO.CardTable.GetCardData(cardId);
        heroInfo.heroData.exp = cardExp;
    }

    public HeroInfo[] GetHeroes()
    {
        return _heroes.ToArray();
    }
}
