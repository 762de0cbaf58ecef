/*
 * Places the enemy heroes for a battle wave. battlePoses holds ten slots: five in the front row at
 * foreY and five in the back row at behindY, each with its own depth. SetFormation clears
 * BattleManager's enemy slots and fetches the wave data for the selected level. It then creates a
 * hero for each non-null entry, puts it in slot i or i+5 according to the formation position, and
 * records any boss. LoadFiveHeroes instead fills the five front positions, destroying any hero
 * already held there.
 */
using UnityEngine;
using CallaBex;

public class EnermyTroop : Troop{
	/// <summary>
	/// foreY and behindY are declared before battlePoses, so their values are set by the time the
	/// array is built.
	/// </summary>
	public static int foreY=200;
	public static int behindY=320;
	
	[HideInInspector]
	public static Vector3[] battlePoses=new Vector3[]{
			
		new Vector3(-rightMost,foreY,-50),
		new Vector3(-rightMost/2,foreY,-51),
		new Vector3(0,foreY,-54),
		new Vector3(rightMost/2,foreY,-52),
		new Vector3(rightMost,foreY,-53),
			
		new Vector3(-rightMost,behindY,-40),
		new Vector3(-rightMost/2,behindY,-42),
		new Vector3(0,behindY,-44),
		new Vector3(rightMost/2,behindY,-41),
		new Vector3(rightMost,behindY,-43)};
	
	private bool _heroesLoaded=false;
	
	void Awake(){
	}
	
	public void LoadFiveHeroes(){
		for(int i=0;i<5;i++){
			var heroObj=NGUITools.AddChild(gameObject,enermyPrefab);
			var hero=heroObj.GetComponent<lsEnermy>();
			hero.distriIndex=i;
			
			hero.localPos3D=battlePoses[i];
			if(fiveHeroes[i]!=null){
				DestroyImmediate(fiveHeroes[i].gameObject);
			}
			fiveHeroes[i]=hero;
		}
	}
	
	public void SetFormation(){
		for(int i=0;i<MAX_POS;i++){
			BattleManager.enermyHeroes[i]=null;
		}
		
		var waveInfo=GameManager.instance.GetWaveInfo(LevelPage.selectedLevel.levelId,BattleManager.currWaveIndex+1);
		BattleManager.hasBoss=false;
		BattleManager.enermyHasFriend=false;
		for (int i = 0; i < waveInfo.heroes.Length; i++)
		{
			var heroInfo = waveInfo.heroes[i];
			
			if(heroInfo != null)
			{
				var hero= NGUITools.AddChild(gameObject,enermyPrefab).GetComponent<lsEnermy>();
				hero.isEnermyFriend=waveInfo.isEnermyFriend[i];
				// Position 0 keeps the hero in the front row, so entry 2 goes to slot 2. Any other
				// value sends entry 2 to slot 7.
				if (waveInfo.formationData.position[i] == 0){
					hero.teamIndex = i;
					BattleManager.enermyHeroes[i] = hero;
				}else{
					hero.teamIndex=i + 5;
					BattleManager.enermyHeroes[i + 5] = hero;
				}
				// Ordinary enemies play their reveal. Enemy friends are deactivated first and then
				// ShowDirectly is called on them.
				if(waveInfo.isEnermyFriend[i]==false){
					hero.Reveal();
				}else{
					NGUITools.SetActive(hero.gameObject,false);
					hero.ShowDirectly();
				}
				hero.heroInfo = heroInfo;
				hero.hpRedBk.sliderValue=1;
				hero.imageSize=hero.heroInfo.cardData.fightImg;
				// isBoss is read after heroInfo is assigned. A boss's image is raised 600 units
				// and stored as BattleManager.boss, so with several bosses the last one is kept.
				if(hero.isBoss){
					BattleManager.hasBoss=true;
					hero.imageHolderTrans.localPosition+=new Vector3(0,600,0);
					BattleManager.boss=hero;
				}
			}
		}
	}
}
