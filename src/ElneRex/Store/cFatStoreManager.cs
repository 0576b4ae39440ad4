using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Soomla.Store;

namespace ElneRex.Store
{
    /// <summary>
    /// The game's store: hands the FatStore catalogue to SOOMLA, gives, takes and reports balances,
    /// equips goods, and runs one purchase at a time. While an app store purchase is open the
    /// PURCHASE_IN_PROGRESS_SCREEN is shown and input is blocked (InputBlocker.Purchasing). Exactly
    /// one of the success or failure callbacks of a purchase comes back, always from Update, never
    /// from inside StartPurchaseItem, since callers lock their buttons after starting a purchase.
    /// </summary>
    public class cFatStoreManager : MonoBehaviour
    {
        private static cFatStoreManager m_Instance = null;

        /// <summary>
        /// Raised for each free currency grant (currency id, amount, reason), unless the grant is silent.
        /// </summary>
        public static Action<string, int, string> OnGiveCurrencyForFree = (currencyId, amount, why) => { };

        /// <summary>
        /// Raised for each free good grant (item id, reason, silent). Never raised for a currency.
        /// </summary>
        public static Action<string, string, bool> OnGiveItemForFree = (itemId, why, bSilent) => { };

        /// <summary>
        /// Raised when the app store hands over an item that no purchase of ours was waiting for (a
        /// restored purchase, or one that was paid after it had been cancelled here).
        /// </summary>
        public static Action<string> OnItemRestorePurchase = (itemId) => { };

        // The one purchase in progress.
        private bool m_bPurchaseInProgress = false;
        private bool m_bPurchaseAnswered = false;
        private bool m_bPurchaseSucceeded = false;
        private bool m_bMarketPurchase = false;
        private bool m_bShowingPurchaseScreen = false;
        private string m_PurchaseItemId = string.Empty;
        private Action m_OnPurchaseStarted = null;
        private Action<string> m_OnPurchaseSuccess = null;
        private Action m_OnPurchaseFailed = null;

        // Failure callbacks of purchase requests that were refused; delivered on the next Update.
        private List<Action> m_RefusedPurchases = new List<Action>();

        public static cFatStoreManager GetInstance()
        {
            return m_Instance;
        }

        private void Awake()
        {
            if (m_Instance == null)
            {
                m_Instance = this;

                StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
                StoreEvents.OnMarketPurchase += onMarketPurchase;
                StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
                StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;

                SoomlaStore.Initialize(new FatStore());
            }
            else
            {
                // Only the first store manager is used.
                Destroy(this);
            }
        }

        private void OnDestroy()
        {
            if (m_Instance != this)
            {
                return;
            }

            StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
            StoreEvents.OnMarketPurchase -= onMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
            StoreEvents.OnUnexpectedStoreError -= onUnexpectedStoreError;

            m_Instance = null;
        }

        private void Update()
        {
            if (m_RefusedPurchases.Count > 0)
            {
                List<Action> refused = new List<Action>(m_RefusedPurchases);
                m_RefusedPurchases.Clear();
                for (int i = 0; i < refused.Count; ++i)
                {
                    if (refused[i] != null)
                    {
                        refused[i]();
                    }
                }
            }

            if (m_bPurchaseInProgress && m_bPurchaseAnswered)
            {
                EndPurchase();
            }
        }

        #region Balances

        /// <summary>
        /// How many of the item the player owns; 0 when none, or when the id is not in the catalogue.
        /// </summary>
        public int GetItemBalance(string itemId)
        {
            try
            {
                return StoreInventory.GetItemBalance(itemId);
            }
            catch (VirtualItemNotFoundException)
            {
                Debug.LogWarning("cFatStoreManager: GetItemBalance of unknown item " + itemId);
                return 0;
            }
        }

        public void GiveItemForFree(VirtualItem item, int amount, string why, bool bSilent)
        {
            GiveItemForFree(item.ItemId, amount, why, bSilent);
        }

        /// <summary>
        /// Gives the item without payment and reports it (OnGiveCurrencyForFree for a currency,
        /// OnGiveItemForFree for a good). A silent currency grant is not reported; a good grant is
        /// reported with the silent flag, for the listener to decide.
        /// </summary>
        public void GiveItemForFree(string itemId, int amount, string why, bool bSilent)
        {
            if (amount <= 0)
            {
                return;
            }

            VirtualItem item;
            try
            {
                item = StoreInfo.GetItemByItemId(itemId);
            }
            catch (VirtualItemNotFoundException)
            {
                Debug.LogWarning("cFatStoreManager: GiveItemForFree of unknown item " + itemId);
                return;
            }

            StoreInventory.GiveItem(itemId, amount);
            Debug.Log("cFatStoreManager: gave " + amount + " " + itemId + " (" + why + ")");

            if (item is VirtualCurrency)
            {
                if (!bSilent)
                {
                    OnGiveCurrencyForFree(itemId, amount, why);
                }
            }
            else
            {
                OnGiveItemForFree(itemId, why, bSilent);
            }
        }

        /// <summary>
        /// Gives one of the item only when the player has none; a given good is then equipped when
        /// bEquip is set.
        /// </summary>
        public void GiveItemForFreeIfNotOwned(string itemId, string why, bool bEquip, bool bSilent)
        {
            if (GetItemBalance(itemId) > 0)
            {
                return;
            }

            GiveItemForFree(itemId, 1, why, bSilent);

            if (bEquip && GetItemBalance(itemId) > 0)
            {
                EquipItem(itemId, bSilent);
            }
        }

        /// <summary>
        /// Takes the item; the balance stops at 0.
        /// </summary>
        public void TakeItem(string itemId, int amount, string why)
        {
            if (amount <= 0)
            {
                return;
            }

            try
            {
                StoreInventory.TakeItem(itemId, amount);
                Debug.Log("cFatStoreManager: took " + amount + " " + itemId + " (" + why + ")");
            }
            catch (VirtualItemNotFoundException)
            {
                Debug.LogWarning("cFatStoreManager: TakeItem of unknown item " + itemId);
            }
        }

        #endregion

        #region Catalogue

        /// <summary>
        /// The price text of the item: the app store price ("$0.99") or the number of virtual items it
        /// costs; empty for an item that is not for sale.
        /// </summary>
        public string GetItemCost(string itemId)
        {
            PurchasableVirtualItem pvi = null;
            try
            {
                pvi = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            }
            catch (VirtualItemNotFoundException)
            {
                Debug.LogWarning("cFatStoreManager: GetItemCost of unknown item " + itemId);
            }

            if (pvi == null)
            {
                return string.Empty;
            }

            PurchaseWithMarket market = pvi.PurchaseType as PurchaseWithMarket;
            if (market != null)
            {
                return "$" + market.MarketItem.Price.ToString("0.00", CultureInfo.InvariantCulture);
            }

            PurchaseWithVirtualItem withItem = pvi.PurchaseType as PurchaseWithVirtualItem;
            if (withItem != null)
            {
                return withItem.Amount.ToString(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// The catalogue name of the item ("#Rookie"); with bStripHash the leading '#' is left out
        /// ("Rookie"). Empty for an unknown id.
        /// </summary>
        public string GetItemName(string itemId, bool bStripHash)
        {
            string name;
            try
            {
                name = StoreInfo.GetItemByItemId(itemId).Name;
            }
            catch (VirtualItemNotFoundException)
            {
                Debug.LogWarning("cFatStoreManager: GetItemName of unknown item " + itemId);
                return string.Empty;
            }

            if (bStripHash && name.StartsWith("#"))
            {
                name = name.Substring(1);
            }
            return name;
        }

        #endregion

        #region Equipping

        /// <summary>
        /// Equips an owned good (it replaces the good equipped in its category). Unless bSilent,
        /// StoreEvents.OnGoodEquipped is raised. A good the player does not own is not equipped.
        /// </summary>
        public void EquipItem(string itemId, bool bSilent)
        {
            try
            {
                StoreInventory.EquipVirtualGood(itemId, !bSilent);
            }
            catch (NotEnoughGoodsException)
            {
                Debug.LogWarning("cFatStoreManager: cannot equip " + itemId + ", it is not owned");
            }
            catch (VirtualItemNotFoundException)
            {
                Debug.LogWarning("cFatStoreManager: cannot equip unknown item " + itemId);
            }
        }

        /// <summary>
        /// The item id of the good equipped in the named category; empty when none is. Throws
        /// NotEnoughGoodsException when the equipped good is no longer owned.
        /// </summary>
        public string GetEquippedItem(string categoryName)
        {
            List<VirtualCategory> categories = StoreInfo.Categories;
            for (int i = 0; i < categories.Count; ++i)
            {
                if (categories[i].Name != categoryName)
                {
                    continue;
                }

                List<string> goods = categories[i].GoodItemIds;
                for (int j = 0; j < goods.Count; ++j)
                {
                    if (StoreInventory.IsVirtualGoodEquipped(goods[j]))
                    {
                        if (StoreInventory.GetItemBalance(goods[j]) <= 0)
                        {
                            throw new NotEnoughGoodsException(goods[j]);
                        }
                        return goods[j];
                    }
                }
                return string.Empty;
            }

            Debug.LogWarning("cFatStoreManager: GetEquippedItem of unknown category " + categoryName);
            return string.Empty;
        }

        #endregion

        #region Purchasing

        public bool IsAnyPurchaseInProgress()
        {
            return m_bPurchaseInProgress;
        }

        /// <summary>
        /// Starts buying one of the item. Only one purchase runs at a time; a request made while one
        /// runs is refused (onFailed). App store purchases show PURCHASE_IN_PROGRESS_SCREEN and block
        /// input until answered when bShowPurchaseInProgress is set. onStarted comes when the purchase
        /// has started, then exactly one of onSuccess(itemId) or onFailed, on a later Update.
        /// </summary>
        public void StartPurchaseItem(string itemId, bool bShowPurchaseInProgress, Action onStarted, Action<string> onSuccess, Action onFailed)
        {
            if (m_bPurchaseInProgress)
            {
                Debug.LogWarning("cFatStoreManager: purchase of " + itemId + " refused, " + m_PurchaseItemId + " is in progress");
                m_RefusedPurchases.Add(onFailed);
                return;
            }

            PurchasableVirtualItem pvi = null;
            try
            {
                pvi = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            }
            catch (VirtualItemNotFoundException)
            {
            }

            m_bPurchaseInProgress = true;
            m_bPurchaseAnswered = false;
            m_bPurchaseSucceeded = false;
            m_bMarketPurchase = false;
            m_PurchaseItemId = itemId;
            m_OnPurchaseStarted = onStarted;
            m_OnPurchaseSuccess = onSuccess;
            m_OnPurchaseFailed = onFailed;

            if (pvi == null)
            {
                Debug.LogWarning("cFatStoreManager: " + itemId + " is not an item for sale");
                AnswerPurchase(false);
                return;
            }

            if (pvi is LifetimeVG && GetItemBalance(itemId) > 0)
            {
                Debug.Log("cFatStoreManager: " + itemId + " is already owned");
                AnswerPurchase(false);
                return;
            }

            Debug.Log("cFatStoreManager: purchase of " + itemId + " started");

            if (pvi.PurchaseType is PurchaseWithMarket)
            {
                m_bMarketPurchase = true;
                if (bShowPurchaseInProgress)
                {
                    ShowPurchaseInProgress(true);
                }

                // The answer comes through the StoreEvents handlers below.
                StoreInventory.BuyItem(itemId);
            }
            else
            {
                if (m_OnPurchaseStarted != null)
                {
                    m_OnPurchaseStarted();
                }

                try
                {
                    StoreInventory.BuyItem(itemId);
                    AnswerPurchase(true);
                }
                catch (NotEnoughGoodsException)
                {
                    Debug.Log("cFatStoreManager: not enough to buy " + itemId);
                    AnswerPurchase(false);
                }
                catch (VirtualItemNotFoundException)
                {
                    Debug.LogWarning("cFatStoreManager: the price of " + itemId + " is not in the catalogue");
                    AnswerPurchase(false);
                }
            }
        }

        /// <summary>
        /// Gives up waiting for the purchase in progress: it fails (onFailed), the in-progress screen
        /// goes and input is released. A later answer of the app store for it is treated as a restore.
        /// </summary>
        public void CancelPurchases()
        {
            if (m_bPurchaseInProgress && !m_bPurchaseAnswered)
            {
                Debug.Log("cFatStoreManager: purchase of " + m_PurchaseItemId + " cancelled");
                AnswerPurchase(false);
            }
        }

        private void AnswerPurchase(bool bSuccess)
        {
            m_bPurchaseAnswered = true;
            m_bPurchaseSucceeded = bSuccess;
        }

        private void EndPurchase()
        {
            string itemId = m_PurchaseItemId;
            bool bSuccess = m_bPurchaseSucceeded;
            Action<string> onSuccess = m_OnPurchaseSuccess;
            Action onFailed = m_OnPurchaseFailed;

            m_bPurchaseInProgress = false;
            m_bPurchaseAnswered = false;
            m_bPurchaseSucceeded = false;
            m_bMarketPurchase = false;
            m_PurchaseItemId = string.Empty;
            m_OnPurchaseStarted = null;
            m_OnPurchaseSuccess = null;
            m_OnPurchaseFailed = null;

            if (m_bShowingPurchaseScreen)
            {
                ShowPurchaseInProgress(false);
            }

            Debug.Log("cFatStoreManager: purchase of " + itemId + (bSuccess ? " succeeded" : " failed"));

            if (bSuccess)
            {
                if (onSuccess != null)
                {
                    onSuccess(itemId);
                }
            }
            else
            {
                if (onFailed != null)
                {
                    onFailed();
                }
            }
        }

        private void ShowPurchaseInProgress(bool bShow)
        {
            m_bShowingPurchaseScreen = bShow;

            cMasterManager master = cMasterManager.GetInstance();
            if (master == null)
            {
                return;
            }

            if (master.m_UIManager != null)
            {
                if (bShow)
                {
                    master.m_UIManager.ShowPage(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
                }
                else
                {
                    master.m_UIManager.HidePage(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
                }
            }

            if (master.m_InputManager != null)
            {
                master.m_InputManager.SetInputBlockerActive(cInputManager.InputBlocker.Purchasing, bShow);
            }
        }

        private bool IsWaitingForMarket(PurchasableVirtualItem pvi)
        {
            return m_bPurchaseInProgress && m_bMarketPurchase && !m_bPurchaseAnswered
                && pvi != null && pvi.ItemId == m_PurchaseItemId;
        }

        private void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
            if (IsWaitingForMarket(pvi) && m_OnPurchaseStarted != null)
            {
                m_OnPurchaseStarted();
            }
        }

        private void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> extra)
        {
            // A null item means the purchase could not be verified.
            if (pvi == null)
            {
                return;
            }

            if (IsWaitingForMarket(pvi))
            {
                AnswerPurchase(true);
            }
            else
            {
                OnItemRestorePurchase(pvi.ItemId);
            }
        }

        private void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            if (IsWaitingForMarket(pvi))
            {
                AnswerPurchase(false);
            }
        }

        private void onUnexpectedStoreError(int errorCode)
        {
            if (m_bPurchaseInProgress && m_bMarketPurchase && !m_bPurchaseAnswered)
            {
                Debug.LogWarning("cFatStoreManager: store error " + errorCode + " during purchase of " + m_PurchaseItemId);
                AnswerPurchase(false);
            }
        }

        #endregion
    }
}
