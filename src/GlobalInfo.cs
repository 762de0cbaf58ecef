/*
 * Holds static game-wide settings and forwards hero, rune and team lookups to
 * GameManager.instance. heroesInfo, runesData and myTeamArr query GameManager on every access, so
 * they return its current data whether or not UpdateHeroesInfo has run. Initialize can only run
 * once GameManager.instance exists.
 */
using System.Collections.Generic;
using Data;
using PersistentData;

public class GlobalInfo
{
	//赋值下面两个变量
	public static string cardsPath = "cards/";
	public static string headCardsPath = "headIcons/";

	public static bool inBattle = false; // indicates when the user quits the Offline Battle Page 	
	/// <summary>
	/// Initialize replaces this array wholesale with GameManager's camp data; the five-slot array
	/// is only the value before that call.
	/// </summary>
	public static int[] cardIndices = new int[5]; // index is local index
	
    static HeroInfo[] _heroesInfo = null;
	
	public static int currFormat = 2;//1 for 3v3 and 2 for 5v5

	private static HeroInfo[] _myTeamArr = null;
	
	public static void Initialize()
	{
        GlobalInfo._heroesInfo = GameManager.instance.GetHeroesInfo();
        cardIndices = GameManager.instance.GetCampData();
	}
    public static HeroInfo[] heroesInfo
    {
        get { return GameManager.instance.GetHeroesInfo(); }
    }
    public static RuneData[] runesData
    {
        get { return GameManager.instance.GetRuneDataInfo(); }
    }

    public static void UpdateHeroesInfo() {
        GlobalInfo._heroesInfo = GameManager.instance.GetHeroesInfo();
    }

	
	public static HeroInfo[] myTeamArrNoNull
	{
		get
		{
			List<HeroInfo> list = new List<HeroInfo>();
			// This reads myTeamArr, so each access fetches the team again and returns a new array
			// without the empty slots; for example [a, null, b] becomes [a, b].
			for(int i = 0; i < myTeamArr.Length; i++)
			{
				if(myTeamArr[i] != null) list.Add(myTeamArr[i]);
			}
			return list.ToArray();
		}
	}


    /// <summary>
    /// Maps quality 1 to 5 onto levels 40, 55, 70, 85 and 100, and quality 0 onto 0. Any other
    /// value, negative ones included, falls through to 100.
    /// </summary>
    public static int Quality2MaxLevel(int quality)
    {
        if (quality == 0)
        {
            return 0;
        }
        else if (quality == 1)
        {
            return 40;
        }
        else if (quality == 2)
        {
            return 55;
        }
        else if (quality == 3)
        {
            return 70;
        }
        else if (quality == 4)
        {
            return 85;
        }
        else if (quality == 5)
        {
            return 100;
        }
        return 100;
    }
	
	public static HeroInfo[] myTeamArr
	{
		get
		{
			_myTeamArr = GameManager.instance.GetTeamInfo();
			return _myTeamArr;			
		}
		set
		{
            GameManager.instance.SetTeamInfo(value);
		}
	}
}
