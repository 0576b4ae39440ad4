// Stand-in for the Soomla Store plug-in (Soomla.Store): the catalogue's item types. They only carry
// data; balances, equipping and buying are kept by StoreInventory.
using System.Collections.Generic;

namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        public string Name;
        public string ID;

        /// <summary>The description is part of the catalogue but nothing reads it, so it is not kept.</summary>
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            ID = itemId;
        }

        public string ItemId
        {
            get { return ID; }
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    /// <summary>Buying or giving one pack gives CurrencyAmount units of the currency CurrencyItemId.</summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>A good that can be owned many times (its balance counts up).</summary>
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>A good that is owned at most once (balance 0 or 1) and cannot be bought twice.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>A lifetime good that can be equipped while owned.</summary>
    public class EquippableVG : LifetimeVG
    {
        /// <summary>CATEGORY: equipping it unequips the other goods of its category.</summary>
        public enum EquippingModel
        {
            CATEGORY
        }

        public EquippingModel Equipping;

        public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            Equipping = equippingModel;
        }
    }

    /// <summary>An upgrade level of the good GoodItemId.</summary>
    public class UpgradeVG : LifetimeVG
    {
        public string GoodItemId;

        public UpgradeVG(string goodItemId, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            GoodItemId = goodItemId;
        }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }
}
