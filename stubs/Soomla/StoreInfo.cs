// Stand-in for the Soomla Store plug-in (Soomla.Store): StoreInfo answers questions about the
// catalogue (IStoreAssets) that the game handed to SoomlaStore.Initialize.
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreInfo
    {
        private static Dictionary<string, VirtualItem> s_Items = new Dictionary<string, VirtualItem>();
        private static Dictionary<string, VirtualCategory> s_GoodCategories = new Dictionary<string, VirtualCategory>();
        private static List<VirtualCategory> s_Categories = new List<VirtualCategory>();

        /// <summary>The catalogue's categories, in the order the catalogue gives them.</summary>
        public static List<VirtualCategory> Categories
        {
            get { return s_Categories; }
        }

        /// <summary>Any currency, good or currency pack of the catalogue. Throws VirtualItemNotFoundException
        /// for an id the catalogue does not have.</summary>
        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (itemId != null && s_Items.TryGetValue(itemId, out item))
            {
                return item;
            }
            throw new VirtualItemNotFoundException("ItemId", itemId);
        }

        /// <summary>The category that lists the good, or null when no category lists it.</summary>
        public static VirtualCategory GetCategoryForVirtualGood(string goodItemId)
        {
            VirtualCategory category;
            if (goodItemId != null && s_GoodCategories.TryGetValue(goodItemId, out category))
            {
                return category;
            }
            return null;
        }

        internal static void SetStoreAssets(IStoreAssets storeAssets)
        {
            s_Items = new Dictionary<string, VirtualItem>();
            s_GoodCategories = new Dictionary<string, VirtualCategory>();
            s_Categories = new List<VirtualCategory>();

            foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
            {
                s_Items[currency.ItemId] = currency;
            }
            foreach (VirtualGood good in storeAssets.GetGoods())
            {
                s_Items[good.ItemId] = good;
            }
            foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
            {
                s_Items[pack.ItemId] = pack;
            }
            foreach (VirtualCategory category in storeAssets.GetCategories())
            {
                s_Categories.Add(category);
                foreach (string goodItemId in category.GoodItemIds)
                {
                    s_GoodCategories[goodItemId] = category;
                }
            }
        }
    }
}
