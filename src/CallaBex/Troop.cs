/*
 * Holds hero and enemy prefabs in static fields that LoadResources fills from Resources, next to
 * per-troop hero and position arrays.
 */
using UnityEngine;

namespace CallaBex
{
	public class Troop : MonoBehaviour 
	{
		protected static GameObject heroPrefab;
		protected static GameObject enermyPrefab;
		
		public const int MAX_POS = 10;
		public static int rightMost = 200;
		[HideInInspector]public lsHero[] fiveHeroes;
		public Transform[] fivePoses;

		public static void LoadResources()
		{
			heroPrefab = Resources.Load("lsTemplate/hero") as GameObject;
			enermyPrefab = Resources.Load("lsTemplate/enermy") as GameObject;
		}
	}
}
