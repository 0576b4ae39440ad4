using UnityEngine;
using TMPro;
using ElneRex.Store;

/// <summary>
/// A text showing the player's premium balance, which in this game is the coins. It registers
/// with the UI manager so purchases and grants can refresh it.
/// </summary>
public class cGemsDisplay : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_ValueText;

    /// <summary>
    /// Seconds to wait after a purchase before the balance is read again.
    /// </summary>
    public float m_fRefreshAfterPurchaseDelay = 0.5f;
    float m_fRefreshDelayTimer;

    public void OnAwake()
    {
        cMasterManager.GetInstance().m_UIManager.RegisterGemsDisplay(this);
    }

    void OnEnable()
    {
        RefreshWithoutDelay();
    }

    void Update()
    {
        if (m_fRefreshDelayTimer > 0f)
        {
            m_fRefreshDelayTimer -= Time.unscaledDeltaTime;

            if (m_fRefreshDelayTimer <= 0f)
            {
                RefreshWithoutDelay();
            }
        }
    }

    public void RefreshWithoutDelay()
    {
        m_fRefreshDelayTimer = 0f;
        int balance = cMasterManager.GetInstance().m_StoreManager.GetItemBalance(FatStore.COINS_CURRENCY_ITEM_ID);
        m_ValueText.SetText("{0}", balance);
    }

    public void RefreshAfterPurchase()
    {
        m_fRefreshDelayTimer = m_fRefreshAfterPurchaseDelay;
    }
}
