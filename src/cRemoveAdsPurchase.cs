/*
 * A store item that removes adverts. It locks the disable-ads screen's buttons while the purchase
 * runs and unlocks them if it fails. On success it logs the purchase, then after a short pause
 * returns to the title screen or moves the game-over flow on.
 */
using UnityEngine;
using ElneRex.Store;

// -------------------------------------------------------------------------------------------------
// -------------------------------------------------------------------------------------------------
public class cRemoveAdsPurchase : cStoreItemIAP
{
// -------------------------------------------------------------------------------------------------
// -------------------------------------------------------------------------------------------------
  public cRemoveAdsPurchase()
  {
  }

  public override void PurchaseItem()
  {
    // Ignores the tap while any store purchase is pending, leaving the buttons as they are.
    if (cFatStoreManager.GetInstance().IsAnyPurchaseInProgress())
    {
      return;
    }
    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.DISABLE_ADS_SCREEN).SetButtonsInteractable(false);
    base.PurchaseItem();
  }

  protected override void After_PurchaseSuccess()
  {
    cMasterManager.GetInstance().m_AnalyticsManager.LogAdvertRemovalScreen(cAnalyticsManager.eAdvertRemoval.IAP);
    // The follow-on runs 0.1 s later through Invoke, which looks the method up by its name string.
    Invoke("ContinueAfterRemoveAdsPurchase", 0.1f);
  }

  protected override void After_PurchaseFailed()
  {
    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.DISABLE_ADS_SCREEN).SetButtonsInteractable(true);
  }

  private void ContinueAfterRemoveAdsPurchase()
  {
    // The current game state tells which flow opened the offer.
    if (cMasterManager.GetInstance().m_GameManager.m_State == cGameManager.eState.TITLE_SCREEN)
    {
      // Returning to main menu
      cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.REMOVE_ADS_PURCHASE_SCREEN);
      cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN, false);
    }
    else
    {
      // In game over screen
      cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.ADS_FOLLOW_ON_STATE, false);
    }
  }
}
