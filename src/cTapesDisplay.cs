/// <summary>
/// Credits locker keys (the tapes) outside a run, keeping the key meter in step with the store.
/// </summary>
public static class cTapesDisplay
{
    /// <summary>
    /// Gives the keys in the store; a key meter on screen is moved to the new balance, so it does
    /// not write its older count back when it is hidden.
    /// </summary>
    public static void IncreaseLockerKeysCollected(string reason, int amount, bool bSilent)
    {
        cMasterManager.GetInstance().m_StoreManager.GiveItemForFree("currency_locker_keys", amount, reason, bSilent);

        cLockerKeyMeter keyMeter = cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay;
        if (keyMeter != null && keyMeter.gameObject.activeInHierarchy)
        {
            keyMeter.SetProgress(cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_locker_keys"));
        }
    }
}
