// Stand-in for the Soomla Store plug-in (Soomla.Store): StoreInventory keeps the player's balances
// and equipped goods, saved through UnityEngine.PlayerPrefs so that they survive a restart, and
// buys items: with a virtual item it takes the price at once, through the app store it hands the
// purchase to SoomlaStore.
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        private const string BALANCE_KEY = "soomla.balance.";
        private const string EQUIPPED_KEY = "soomla.equipped.";

        /// <summary>How many of the item the player has (0 when none).</summary>
        public static int GetItemBalance(string itemId)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            return GetBalance(item);
        }

        /// <summary>Gives the item without payment. A lifetime good is owned at most once; a currency pack
        /// gives its currency.</summary>
        public static void GiveItem(string itemId, int amount)
        {
            Give(StoreInfo.GetItemByItemId(itemId), amount);
            PlayerPrefs.Save();
        }

        /// <summary>Takes the item; the balance does not go below 0. A good taken down to 0 is unequipped.</summary>
        public static void TakeItem(string itemId, int amount)
        {
            Take(StoreInfo.GetItemByItemId(itemId), amount);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Buys one of the item. A lifetime good that is already owned is not bought again (nothing happens).
        /// PurchaseWithVirtualItem: takes the price and gives the item at once, then raises
        /// StoreEvents.OnItemPurchased; throws NotEnoughGoodsException, taking nothing, when the balance of
        /// the price item is too small. PurchaseWithMarket: starts an app-store purchase (SoomlaStore), whose
        /// answer comes later through StoreEvents.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem pvi = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            if (pvi == null)
            {
                throw new VirtualItemNotFoundException("PurchasableItemId", itemId);
            }

            if (pvi is LifetimeVG && GetBalance(pvi) > 0)
            {
                Debug.Log("Soomla: " + itemId + " is already owned; not bought again");
                return;
            }

            PurchaseWithMarket market = pvi.PurchaseType as PurchaseWithMarket;
            if (market != null)
            {
                SoomlaStore.BuyMarketItem(pvi);
                return;
            }

            PurchaseWithVirtualItem withItem = pvi.PurchaseType as PurchaseWithVirtualItem;
            if (withItem != null)
            {
                VirtualItem price = StoreInfo.GetItemByItemId(withItem.TargetItemId);
                if (GetBalance(price) < withItem.Amount)
                {
                    throw new NotEnoughGoodsException(price.ItemId);
                }
                Take(price, withItem.Amount);
                Give(pvi, 1);
                PlayerPrefs.Save();
                Debug.Log("Soomla: bought " + itemId + " for " + withItem.Amount + " " + price.ItemId);
                if (StoreEvents.OnItemPurchased != null)
                {
                    StoreEvents.OnItemPurchased(pvi, string.Empty);
                }
            }
        }

        /// <summary>
        /// Equips an owned EquippableVG; with the CATEGORY model the other goods of its category are
        /// unequipped. Throws NotEnoughGoodsException when the good is not owned. Raises
        /// StoreEvents.OnGoodEquipped unless notify is false.
        /// </summary>
        public static void EquipVirtualGood(string goodItemId, bool notify = true)
        {
            EquippableVG good = StoreInfo.GetItemByItemId(goodItemId) as EquippableVG;
            if (good == null)
            {
                throw new VirtualItemNotFoundException("EquippableItemId", goodItemId);
            }
            if (GetBalance(good) <= 0)
            {
                throw new NotEnoughGoodsException(goodItemId);
            }

            if (good.Equipping == EquippableVG.EquippingModel.CATEGORY)
            {
                VirtualCategory category = StoreInfo.GetCategoryForVirtualGood(goodItemId);
                if (category != null)
                {
                    foreach (string otherId in category.GoodItemIds)
                    {
                        if (otherId != goodItemId && PlayerPrefs.GetInt(EQUIPPED_KEY + otherId, 0) != 0)
                        {
                            PlayerPrefs.SetInt(EQUIPPED_KEY + otherId, 0);
                        }
                    }
                }
            }
            PlayerPrefs.SetInt(EQUIPPED_KEY + goodItemId, 1);
            PlayerPrefs.Save();

            if (notify && StoreEvents.OnGoodEquipped != null)
            {
                StoreEvents.OnGoodEquipped(good);
            }
        }

        public static bool IsVirtualGoodEquipped(string goodItemId)
        {
            StoreInfo.GetItemByItemId(goodItemId);
            return PlayerPrefs.GetInt(EQUIPPED_KEY + goodItemId, 0) == 1;
        }

        // --- bookkeeping ---

        private static int GetBalance(VirtualItem item)
        {
            return PlayerPrefs.GetInt(BALANCE_KEY + item.ItemId, 0);
        }

        internal static void Give(VirtualItem item, int amount)
        {
            if (amount <= 0)
            {
                return;
            }

            VirtualCurrencyPack pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                Give(StoreInfo.GetItemByItemId(pack.CurrencyItemId), pack.CurrencyAmount * amount);
                return;
            }

            int balance = GetBalance(item);
            if (item is LifetimeVG)
            {
                balance = 1;
            }
            else
            {
                balance += amount;
            }
            PlayerPrefs.SetInt(BALANCE_KEY + item.ItemId, balance);
        }

        private static void Take(VirtualItem item, int amount)
        {
            if (amount <= 0)
            {
                return;
            }

            int balance = System.Math.Max(0, GetBalance(item) - amount);
            PlayerPrefs.SetInt(BALANCE_KEY + item.ItemId, balance);

            if (balance == 0 && item is EquippableVG)
            {
                PlayerPrefs.SetInt(EQUIPPED_KEY + item.ItemId, 0);
            }
        }
    }
}
