using UnityEngine;

namespace ElneRex.Store
{
    /// <summary>
    /// Base of the in-app purchase buttons: buys the store item m_SoomlaID set on the object (its
    /// button's click calls PurchaseItem), then calls After_PurchaseSuccess or After_PurchaseFailed.
    /// </summary>
    public class cStoreItemIAP : MonoBehaviour
    {
        public string m_SoomlaID = string.Empty;

        public virtual void PurchaseItem()
        {
            cFatStoreManager store = cFatStoreManager.GetInstance();
            if (store == null)
            {
                Debug.LogWarning("cStoreItemIAP: no store to buy " + m_SoomlaID + " from");
                After_PurchaseFailed();
                return;
            }

            store.StartPurchaseItem(m_SoomlaID, true, null, PurchaseSucceeded, PurchaseFailed);
        }

        protected virtual void After_PurchaseSuccess()
        {
        }

        protected virtual void After_PurchaseFailed()
        {
        }

        private void PurchaseSucceeded(string itemId)
        {
            After_PurchaseSuccess();
        }

        private void PurchaseFailed()
        {
            After_PurchaseFailed();
        }
    }
}
