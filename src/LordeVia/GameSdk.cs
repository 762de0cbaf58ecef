using UnityEngine;

// Stands in for the LordeVia SDK's banner ads: there is no ad network here, so showing and hiding only log.
namespace LordeVia.SDK
{
    public class GameSdk
    {
        private static GameSdk _instance;

        public static GameSdk Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameSdk();
                }
                return _instance;
            }
        }

        public void ShowBanner(TextAnchor anchor)
        {
            Log_QL.Debug("ShowBanner " + anchor);
        }

        public void HiddenBanner()
        {
            Log_QL.Debug("HiddenBanner");
        }
    }
}
