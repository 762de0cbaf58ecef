// Stands in for the maker's payment and ad SDK (LordeVia.SDK.GameSdk): billing and ad services are not rebuilt, so
// it answers unpaid: no purchase completes and no video is watched. Only a test's own call may set it otherwise
// (purchaseCompletes); even then the game server still checks every recharge.
using System;
using UnityEngine;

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

        // Whether a purchase completes; false unless a test sets it.
        public bool purchaseCompletes;

        // No ad network: there is no banner to show or hide.
        public void ShowBanner(TextAnchor anchor)
        {
        }

        public void HiddenBanner()
        {
        }

        // Buys productId in the store; onOver gets the order id of a completed purchase, null when none completed.
        public void Pay(string productId, Action<string> onOver)
        {
            onOver(purchaseCompletes ? productId + "-" + DateTime.UtcNow.Ticks : null);
        }

        // Plays a reward video; onOver gets whether it was watched to the end.
        public void ShowVideo(Action<bool> onOver)
        {
            onOver(false);
        }
    }
}
