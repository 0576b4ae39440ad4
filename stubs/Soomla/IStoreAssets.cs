// Stand-in for the Soomla Store plug-in (Soomla.Store): the catalogue interface the game implements
// (ElneRex.Store.FatStore) and hands to SoomlaStore.Initialize.
namespace Soomla.Store
{
    public interface IStoreAssets
    {
        /// <summary>Catalogue version; the stand-in only reports it in the log.</summary>
        int GetVersion();

        VirtualCurrency[] GetCurrencies();

        VirtualGood[] GetGoods();

        VirtualCurrencyPack[] GetCurrencyPacks();

        VirtualCategory[] GetCategories();
    }
}
