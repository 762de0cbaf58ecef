/*
 * Answers status questions about a hero from its HeroInfo, the current team, the player's first
 * card and the CardExpSp table. It also keeps the player's hero locks in a binary file named after
 * the player. The list loads lazily through locks; LockHero and UnLockHero change only memory
 * until SaveLock writes the file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Data;

namespace PersistentData
{
	/// <summary>
	/// 武将状态判断，以及玩家在本机上锁定的武将（按玩家名存于 persistentDataPath）
	/// </summary>
	public static class GameDataManager
	{
		static List<int> lockedHeroes = null;
		static string lockedHeroesPath = null;

		/// <summary>
		/// 锁定的武将 uid，首次用到时（换了玩家也是）从本机读取
		/// </summary>
		static List<int> locks
		{
			get
			{
				if (lockedHeroes == null || lockedHeroesPath != lockPath) {
					ReadLock();
				}
				return lockedHeroes;
			}
		}

		static string lockPath
		{
			// The player name is joined straight to heroLock.dat, so a player named Abc uses
			// AbcheroLock.dat.
			get { return Application.persistentDataPath + "/" + GameManager.instance.playerManager.playerData.playerName + "heroLock.dat"; }
		}

		public static void ReadLock()
		{
			// The list and path are set before the existence check, so a missing file means no
			// locks and is not checked again for this player.
			lockedHeroes = new List<int>();
			lockedHeroesPath = lockPath;
			if (!File.Exists(lockPath)) {
				return;
			}
			Stream stream = File.OpenRead(lockPath);
			BinaryReader reader = new BinaryReader(stream);
			// File layout: a 32-bit count, then that many 32-bit uids, as SaveLock writes them.
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++) {
				lockedHeroes.Add(reader.ReadInt32());
			}
			reader.Close();
			stream.Close();
		}

		public static void SaveLock()
		{
			// File.Create replaces any earlier file, so the whole list is rewritten each time.
			Stream stream = File.Create(lockPath);
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(locks.Count);
			for (int i = 0; i < locks.Count; i++) {
				writer.Write(locks[i]);
			}
			writer.Close();
			stream.Close();
		}

		public static void LockHero(int heroId)
		{
			// Duplicates are skipped, so each uid is saved once.
			if (!locks.Contains(heroId)) {
				locks.Add(heroId);
			}
		}

		public static void UnLockHero(int heroId)
		{
			locks.Remove(heroId);
		}

		public static bool IsLocked(int heroId)
		{
			return locks.Contains(heroId);
		}

		public static bool IsLocked(HeroInfo hero)
		{
			return IsLocked(hero.heroId);
		}

		public static bool IsTeamHero(HeroInfo hero)
		{
			HeroInfo[] team = GameManager.instance.GetTeamInfo();
			// Team slots may be null and are skipped.
			for (int i = 0; i < team.Length; i++) {
				if (team[i] != null && team[i].heroId == hero.heroId) {
					return true;
				}
			}
			return false;
		}

		public static bool IsEquipedRune(HeroInfo hero)
		{
			return hero.equipRune;
		}

		/// <summary>
		/// 主角：与玩家创建角色时所选卡牌同类的武将
		/// </summary>
		public static bool IsMainCharactor(HeroInfo hero)
		{
			CardData firstCard = DAO.CardTable.GetCardData(GameManager.instance.playerManager.playerData.firstCardId);
			// Matching typeNumber rather than ids counts any card of the first card's type.
			return hero.typeNumber == firstCard.typeNumber;
		}

		/// <summary>
		/// 经验材料卡：作为升级材料时有特殊经验
		/// </summary>
		public static bool IsMatCard(HeroInfo hero)
		{
			// This looks up by rootHeroDataId, while IsCowCard and IsCardForSale use heroDataId.
			CardExpSpData data = DAO.CardExpSpTable.GetCardData(hero.rootHeroDataId);
			return data != null && data.outputExp > 0;
		}

		/// <summary>
		/// 有特殊售价的卡
		/// </summary>
		public static bool IsCowCard(HeroInfo hero)
		{
			return DAO.CardExpSpTable.GetCardData(hero.heroDataId) != null;
		}

		/// <summary>
		/// 专用于出售（特殊售价不为 0）的卡
		/// </summary>
		public static bool IsCardForSale(HeroInfo hero)
		{
			CardExpSpData data = DAO.CardExpSpTable.GetCardData(hero.heroDataId);
			return data != null && data.price > 0;
		}

		public static bool IsStrengthened(HeroInfo hero)
		{
			return hero.atkStrLevel > 0 || hero.defStrLevel > 0 || hero.hpStrLevel > 0;
		}

		/// <summary>
		/// 小兵：E 品质的卡，不能突破
		/// </summary>
		public static bool IsLittleSoldier(HeroInfo hero)
		{
			return hero.quality == 0;
		}
	}
}
