// Stand-in for the Soomla Store plug-in (Soomla.Store): SoomlaStore takes the game's catalogue and
// stands in for the app store (Google Play). There is no app store here, so a purchase through it
// (PurchaseWithMarket) is never paid: the store dialog stays open for MarketAnswerSeconds of
// unscaled time and then answers cancelled (StoreEvents.OnMarketPurchaseCancelled), nothing granted.
// Only a test may make it pay, by calling SoomlaStore.CompleteMarketPurchase while the purchase is open.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        /// <summary>How long (unscaled seconds) the stand-in's store dialog stays open before it answers cancelled.</summary>
        public const float MarketAnswerSeconds = 1.5f;

        // Soomla's codes for StoreEvents.OnUnexpectedStoreError.
        private const int ERROR_GENERAL = 0;
        private const int ERROR_PURCHASE_FAIL = 3;

        private static bool s_bInitialized = false;
        private static PurchasableVirtualItem s_PendingMarketItem = null;
        private static float s_fPendingTime = 0.0f;
        private static int s_nPurchaseCount = 0;

        /// <summary>Hands the catalogue to the store. Balances and equipped goods are read from the saved
        /// storage; an app-store purchase left open by an earlier start is dropped.</summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            s_PendingMarketItem = null;
            s_fPendingTime = 0.0f;
            s_bInitialized = true;
            Debug.Log("Soomla: store initialised with catalogue version " + storeAssets.GetVersion());
        }

        /// <summary>
        /// TEST ONLY (nothing in the game or the host calls it): the app store answers the open purchase of
        /// itemId (an item id or its product id) as paid: the item is given and StoreEvents.OnMarketPurchase
        /// then StoreEvents.OnItemPurchased are raised. Returns false, doing nothing, when no purchase of
        /// that item is open.
        /// </summary>
        public static bool CompleteMarketPurchase(string itemId)
        {
            PurchasableVirtualItem pvi = s_PendingMarketItem;
            if (pvi == null)
            {
                return false;
            }
            PurchaseWithMarket market = (PurchaseWithMarket)pvi.PurchaseType;
            if (itemId != pvi.ItemId && itemId != market.MarketItem.ProductId)
            {
                return false;
            }

            s_PendingMarketItem = null;
            StoreInventory.Give(pvi, 1);
            PlayerPrefs.Save();
            s_nPurchaseCount++;
            Debug.Log("Soomla: app store answered PAID for " + market.MarketItem.ProductId + " (" + pvi.ItemId + ")");

            Dictionary<string, string> extra = new Dictionary<string, string>();
            extra["orderId"] = "STANDIN." + s_nPurchaseCount;
            if (StoreEvents.OnMarketPurchase != null)
            {
                StoreEvents.OnMarketPurchase(pvi, "standin-token-" + s_nPurchaseCount, extra);
            }
            if (StoreEvents.OnItemPurchased != null)
            {
                StoreEvents.OnItemPurchased(pvi, string.Empty);
            }
            return true;
        }

        /// <summary>Opens the app store's purchase dialog for a PurchaseWithMarket item (from StoreInventory.BuyItem).</summary>
        internal static void BuyMarketItem(PurchasableVirtualItem pvi)
        {
            PurchaseWithMarket market = (PurchaseWithMarket)pvi.PurchaseType;
            if (!s_bInitialized || s_PendingMarketItem != null)
            {
                // The billing service does not take a second purchase while one is open.
                Debug.Log("Soomla: app store refused " + market.MarketItem.ProductId + (s_bInitialized ? " (a purchase is already open)" : " (store not initialised)"));
                if (StoreEvents.OnUnexpectedStoreError != null)
                {
                    StoreEvents.OnUnexpectedStoreError(s_bInitialized ? ERROR_PURCHASE_FAIL : ERROR_GENERAL);
                }
                return;
            }

            s_PendingMarketItem = pvi;
            s_fPendingTime = 0.0f;
            StoreEvents.EnsureDispatcher();
            Debug.Log("Soomla: app store purchase of " + market.MarketItem.ProductId + " (" + pvi.ItemId + ") opened");
            if (StoreEvents.OnMarketPurchaseStarted != null)
            {
                StoreEvents.OnMarketPurchaseStarted(pvi);
            }
        }

        /// <summary>Runs every frame (from the StoreEvents object): the open purchase is answered cancelled
        /// once its dialog has been open MarketAnswerSeconds.</summary>
        internal static void AdvanceMarket(float fDeltaTime)
        {
            if (s_PendingMarketItem == null)
            {
                return;
            }
            s_fPendingTime += fDeltaTime;
            if (s_fPendingTime < MarketAnswerSeconds)
            {
                return;
            }

            PurchasableVirtualItem pvi = s_PendingMarketItem;
            s_PendingMarketItem = null;
            Debug.Log("Soomla: app store answered CANCELLED for " + ((PurchaseWithMarket)pvi.PurchaseType).MarketItem.ProductId + "; nothing granted");
            if (StoreEvents.OnMarketPurchaseCancelled != null)
            {
                StoreEvents.OnMarketPurchaseCancelled(pvi);
            }
        }

        /// <summary>The StoreEvents object went away (engine reset): the open purchase goes with it.</summary>
        internal static void DropPendingMarketPurchase()
        {
            s_PendingMarketItem = null;
        }
    }
}
