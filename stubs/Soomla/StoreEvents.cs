// Stand-in for the Soomla Store plug-in (Soomla.Store): the store's events, as static delegates.
// As in Soomla, the class is also a component on a "StoreEvents" GameObject (made when the first
// app-store purchase opens, kept across scene loads); here that object runs the stand-in app store's
// clock (SoomlaStore.AdvanceMarket) every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public class StoreEvents : MonoBehaviour
    {
        private static StoreEvents s_Instance = null;

        /// <summary>An app-store purchase was paid (purchase token, extra store data).</summary>
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        /// <summary>An item was bought and given (after a paid app-store purchase, or bought with a virtual item).</summary>
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
        /// <summary>The app-store purchase was cancelled; nothing was granted.</summary>
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        /// <summary>The app store failed (error code: 0 general, 1 verification timeout, 2 verification failed, 3 purchase failed).</summary>
        public static Action<int> OnUnexpectedStoreError = delegate { };
        /// <summary>The app store's prices were refreshed. The stand-in has no app store to ask, so it never raises it.</summary>
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
        /// <summary>A restore of purchases ended. The game never asks for a restore, so the stand-in never raises it.</summary>
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
        public static Action<EquippableVG> OnGoodEquipped = delegate { };

        internal static void EnsureDispatcher()
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("StoreEvents");
                s_Instance = go.AddComponent<StoreEvents>();
                DontDestroyOnLoad(go);
            }
        }

        private void Update()
        {
            SoomlaStore.AdvanceMarket(Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
                SoomlaStore.DropPendingMarketPurchase();
            }
        }
    }
}
