// Stand-in for the Soomla Store plug-in (Soomla.Store): how an item is paid for, either through the
// app store (PurchaseWithMarket) or with another virtual item (PurchaseWithVirtualItem).
namespace Soomla.Store
{
    public abstract class PurchaseType
    {
    }

    /// <summary>A product of the app store, with the local price the catalogue gives it.</summary>
    public class MarketItem
    {
        public string ProductId;
        public double Price;

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    /// <summary>Paid with real money through the app store (see SoomlaStore for how the stand-in answers).</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
            : this(new MarketItem(productId, price))
        {
        }

        public PurchaseWithMarket(MarketItem marketItem)
        {
            MarketItem = marketItem;
        }
    }

    /// <summary>Paid with Amount units of the virtual item TargetItemId (a currency or a good).</summary>
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }
    }
}
