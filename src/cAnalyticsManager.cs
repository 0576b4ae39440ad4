/*
 * Turns game and store activity into analytics events and forwards them to an AnalyticsInterface.
 * Awake claims the shared instance and records the session start time. Start subscribes handlers
 * to store, free-give and social sign-in events, and OnDestroy removes them. Total play time is a
 * stored PlayerPrefs value plus the running session, sorted into named ranges that many events
 * attach as a time parameter. Parameters are passed as a flat string list, written here in name,
 * value order. PlayerPrefs flags mark first-time screens and make each FTUE stage log only once
 * per device.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElneRex;
using ElneRex.Store;
using Soomla.Store;
using ElneRex.FFSocial;

public class cAnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. GetInstance returns null before then.
    /// </summary>
    private static cAnalyticsManager m_Instance = null;

    //prefs
    private const string PREFS_FIRST_TIME_REMOVE_ADS = "prefs_analytics_first_time_remove_ads";
    private const string PREFS_FIRST_TIME_LOCKERS = "prefs_first_time_lockers_screen";
    private const string PREFS_FIRST_TIME_FREE_GIFT = "prefs_first_time_free_gift";
    /// <summary>
    /// Map each FTUE stage to the PlayerPrefs key that records it was logged. They are filled in
    /// the constructor, so they exist before Awake runs.
    /// </summary>
    private Dictionary<eFTUE, string> PREFS_FTUE = null;
    private Dictionary<eFTUE, string> PREFS_EXTENDED_FTUE = null;

    //implementation
    public AnalyticsInterface m_Interface;
    
    private DateTime m_StartSessionTime;

    //backup? - realistically, doesn't matter too much - unlikely they'll be over 15m in a run really?  edge cases.
    private long[] m_TimeBoundaries = new long[] { 15, 30, 60, 120, 180, 240, 300, 600, 900, 1200, 1800, 2700, 3600, 7200, 14400, 21600, 28800, 36000, 54000, 72000, 86400, 172800, 259200 };

    /// <summary>
    /// Has one more entry than m_TimeBoundaries. Name i covers times below boundary i, and the last
    /// name, "3+ days", covers anything at or above the final boundary of 259200 seconds.
    /// </summary>
    private string[] m_TimeRangeNames = new string[] { "< 15 seconds", "15-30 seconds", "30-60 seconds", "1-2 mins", "2-3 mins", "3-4 mins", "4-5 mins", "5-10 mins", "10-15 mins", "15-20 mins", "20-30 mins", "30-45 mins", "45-60 mins", "1-2 hours", "2-4 hours", "4-6 hours", "6-8 hours", "8-10 hours", "10-15 hours", "15-20 hours", "20-24 hours", "1-2 days", "2-3 days", "3+ days" };

    /// <summary>
    /// Builds both key maps. Every eFTUE value gets a key in PREFS_FTUE, so LogFTUE's lookup always
    /// finds one.
    /// </summary>
    public cAnalyticsManager()
    {
        //setup prefs
        Dictionary<eFTUE, string> temp = new Dictionary<eFTUE, string>();
        temp.Add(eFTUE.FINISHED_LOADING, PREFS_FTUE_FINISHED_LOADING);
        temp.Add(eFTUE.TUTORIAL_HITTING_THE_BALL_SCREEN, PREFS_FTUE_TUTORIAL_1_1);
        temp.Add(eFTUE.TUTORIAL_HITTING_THE_BALL_REMINDER, PREFS_FTUE_TUTORIAL_1_2);
        temp.Add(eFTUE.TUTORIAL_HITTING_THE_BALL_PASSED, PREFS_FTUE_TUTORIAL_1_3);
        temp.Add(eFTUE.TUTORIAL_COINS_AND_BOMBS_SCREEN, PREFS_FTUE_TUTORIAL_2_1);
        temp.Add(eFTUE.TUTORIAL_COINS_AND_BOMBS_HIT_BOMB, PREFS_FTUE_TUTORIAL_2_2);
        temp.Add(eFTUE.TUTORIAL_COINS_AND_BOMBS_PASSED, PREFS_FTUE_TUTORIAL_2_3);
        temp.Add(eFTUE.TUTORIAL_HOME_RUNS_SCREEN, PREFS_FTUE_TUTORIAL_3_1);
        temp.Add(eFTUE.TUTORIAL_HOME_RUNS_PASSED, PREFS_FTUE_TUTORIAL_3_2);
        temp.Add(eFTUE.LOCKERS, PREFS_FTUE_LOCKERS);
        temp.Add(eFTUE.EQUIPMENT_PURCHASE, PREFS_FTUE_EQUIPMENT_PURCHASE);
        temp.Add(eFTUE.COLLECTION_SETS_ENTER, PREFS_FTUE_COLLECTIONS_SETS_ENTER);
        temp.Add(eFTUE.ENABLE_ADS, PREFS_FTUE_ENABLE_ADS);      
        temp.Add(eFTUE.TUTORIAL_COMPLETE, PREFS_FTUE_TUTORIAL_COMPLETE);
        temp.Add(eFTUE.TUTORIAL_REPLAY, PREFS_FTUE_TUTORIAL_REPLAY);
        PREFS_FTUE = temp;

        temp = new Dictionary<eFTUE, string>();
        temp.Add(eFTUE.EQUIPMENT_PURCHASE, PREFS_EXTENDED_FTUE_EQUIPMENT_PURCHASE);
        temp.Add(eFTUE.COLLECTION_SETS_ENTER, PREFS_EXTENDED_FTUE_COLLECTIONS_SETS_ENTER);
        PREFS_EXTENDED_FTUE = temp;
    }

    public static cAnalyticsManager GetInstance()
    {
        return m_Instance;
    }

    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
            StartSession();
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Each subscription here is paired with a removal in OnDestroy. A handler added without
        // its removal would leave the static events holding a destroyed component.
        cNativeSocialManager.OnFirstEverAuthenticatedSuccess += LogInFirstTimeNativeService;

        //various store events
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnItemPurchased += onItemPurchased;
        cFatStoreManager.OnGiveCurrencyForFree += GiveCurrencyForFree;
        cFatStoreManager.OnGiveItemForFree += GiveItemForFree;
        StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
    }

    void OnDestroy()
    {
        cNativeSocialManager.OnFirstEverAuthenticatedSuccess -= LogInFirstTimeNativeService;

        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnItemPurchased -= onItemPurchased;
        cFatStoreManager.OnGiveCurrencyForFree -= GiveCurrencyForFree;
        cFatStoreManager.OnGiveItemForFree -= GiveItemForFree;
        StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
        StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError -= onUnexpectedStoreError;

        // Writes this session's time into the stored total. Without it, play time from this
        // session is lost. A duplicate destroyed in Awake started no session, so it adds nothing.
        if (m_Instance == this)
            EndSession();
    }

    //various purchase events - these are both called, so needs to be done in the one event?
    protected static System.Action<PurchasableVirtualItem> OnAfterItemPurchasedEvent = AfterItemPurchasedCallback;
    /// <summary>
    /// Both hooks start as empty callbacks, so the purchase handlers can invoke them at the end
    /// without a null check.
    /// </summary>
    protected static System.Action<string, string, int> OnAfterMarketPurchaseEvent = AfterMarketPurchaseCallback;
    private static void AfterItemPurchasedCallback(PurchasableVirtualItem pvi)
    {
        //do nothing, this action exists for compatibility requirments
    }

    private static void AfterMarketPurchaseCallback(string currencyID, string itemID, int currencyAmount)
    {
        //do nothing, this action exists for compatibility requirments
    }

    /// <summary>
    /// Started, cancelled and completed purchases all log under "Purchase Verification". They
    /// differ only in the Type value, and each carries the item's ID.
    /// </summary>
    void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        //Flurry: A fake event which allows you to start timing failed transactions.
        LogEvent("Purchase Verification", "Type", "STARTED", "STARTED", pvi.ID);
    }

    void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        //Flurry: A fake event which allows you to start timing user cancelled transactions.
        LogEvent("Purchase Verification", "Type", "CANCELLED", "CANCELLED", pvi.ID);
    }

    void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> dict)
    {
        //verification error has occurred
        if (pvi == null)
        {
            // A null item counts as a failed verification and logs nothing, not even the COMPLETED
            // event.
            return;
        }

        //Flurry: A fake event which allows you to end timing successful transactions.
        //A count of one will be logged as a successful transaction.
        LogEvent("Purchase Verification", "Type", "COMPLETED", "COMPLETED", pvi.ID);

        //prepare generic ig event
        string currencyName = "Other";
        string itemName = pvi.ItemId;
        // A purchase that is not a currency pack reports currency "Other" and amount 1.
        int amount = 1;

        //does this purchase have anything to do with currency?
        if (pvi.GetType() == typeof(VirtualCurrencyPack))
        {
            // Needs an exact type match, so only a VirtualCurrencyPack itself replaces currency
            // and amount with the pack's own and also logs a received-currency event.
            currencyName = ((VirtualCurrencyPack)pvi).CurrencyItemId;
            amount = ((VirtualCurrencyPack)pvi).CurrencyAmount;

            ReceivedCurrency(currencyName, amount, "In-App Purchase");
        }

        //id and category
        string category = "Unknown";
        // Falls back to "Unknown" when the store has no category for the item.
        VirtualCategory vc = StoreInfo.GetCategoryForVirtualGood(pvi.ItemId);
        if (vc != null)
        {
            category = vc.Name;
        }

        // Passing amount selects the overload with a sum, so this event goes to Flurry and to
        // Countly with amount as its sum.
        LogEvent("In-App Purchase",
                amount,
                "Type", category,
                category,
                itemName,
                "Time", GetTimePlayedCategory());

        //notify
        OnAfterMarketPurchaseEvent(currencyName, itemName, amount);
    }

    void onUnexpectedStoreError(int errorCode)
    {
        // Error code 1 gets its own Type value paired with "Allowed". Every other code is logged
        // as a verification error with the code as text.
        if (errorCode == 1)
        {
            LogEvent("Purchase Verification", "Type", "VERIFICATION CONNECTION", "VERIFICATION CONNECTION", "Allowed");
        }
        else
        {
            LogEvent("Purchase Verification", "Type", "VERIFICATION ERROR", "VERIFICATION ERROR", errorCode.ToString());
        }
    }

    void GiveItemForFree(string soomlaID, string why, bool bSilent = false)
    {
        // The item must exist in the store info. An upgrade is first mapped to the good it
        // upgrades, and the ID is then replaced by that good's category name if the store has one.
        PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(soomlaID);

        //use the skins for upgradable vgs
        string baseType = soomlaID;
        if (pvi.GetType() == typeof(UpgradeVG))
        {
            baseType = ((UpgradeVG)pvi).GoodItemId;
        }

        VirtualCategory vc = StoreInfo.GetCategoryForVirtualGood(baseType);
        if (vc != null)
        {
            baseType = vc.Name;
        }

        // For example, an upgrade with ID "x_upgrade" whose good is in category "Bats" gives "Bats
        // - x_upgrade".
        string eventName = baseType + " - " + soomlaID;

        // Silent gifts still run the lookups above but log nothing.
        if (!bSilent)
        {
            LogEvent("Free IG Item",
                    "Type", baseType,
                    baseType,
                    eventName,
                    "Reason",
                    why);
        }
    }

    /// <summary>
    /// Logs the reason as the only parameter and the amount as the sum.
    /// </summary>
    void ReceivedCurrency(string currencyId, int amount, string why)
    {
        //IG currency
        string eventName = "Recieved IGC - " + currencyId;

        LogEvent(eventName,
                amount,
                "Type", why);
    }

    void GiveCurrencyForFree(string currencyId, int amount, string why)
    {
        //IG currency
        string eventName = "Free IGC - " + currencyId;

        LogEvent(eventName,
                amount,
                "Type", why);

        // A free gift is logged twice, once as a free event and once as received currency, so
        // received totals include gifts as well as in-app purchases.
        ReceivedCurrency(currencyId, amount, why);
    }

    void onItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        // Only purchases paid with a virtual item are logged here. Real-money purchases arrive
        // through onMarketPurchase.
        if (pvi.PurchaseType is PurchaseWithVirtualItem)
        {
            //current spend
            string categoryName = pvi.ItemId;
		    if (pvi is UpgradeVG)
		    {
			    categoryName = ((UpgradeVG)pvi).GoodItemId;
		    }	
		
		    VirtualCategory vc = StoreInfo.GetCategoryForVirtualGood(categoryName);
		    if (vc != null)
		    {
			    categoryName = vc.Name;
		    }

            // The price and the currency paid come from the purchase type, not from the item.
            int amount = ((PurchaseWithVirtualItem)pvi.PurchaseType).Amount;
            string currencyID = ((PurchaseWithVirtualItem)pvi.PurchaseType).TargetItemId;
		
            //IG currency
            string eventName = "Virtual Purchase - " + currencyID;

            LogEvent(eventName, 
                    amount, 
                    "Type", categoryName, 
                    categoryName,
                    pvi.ItemId,
                    "Time", GetTimePlayedCategory());

            // The same spend is logged a second time as a "Spent IGC" event for that currency.
            LogSpentMoneyEvent(currencyID, amount, categoryName);

            //notify
            OnAfterItemPurchasedEvent(pvi);
        }
    }

    //log in events
    private void LogInFirstTimeFacebook()
    {
        OnLogInSocialFirstTime("Facebook");
    }

    private void LogInFirstTimeNativeService()
    {
        OnLogInSocialFirstTime(cNativeSocial.Agent.SocialName);
    }

    /// <summary>
    /// Logged under "Social" with the service name as the Type value and the current time range.
    /// </summary>
    private void OnLogInSocialFirstTime(string socialName)
    {
        LogEvent("Social",
                "Type", socialName,
                "Time", GetTimePlayedCategory());
    }

    private void OnShareSuccess()
    {
        //social - facebook story/image post
        LogEvent("Social",
                "Facebook Interaction", "Share",
                "Time", GetTimePlayedCategory());
    }

    /// <summary>
    /// Walks the boundaries until it finds the first one above the total. With 100 stored seconds
    /// plus a 50-second session, 150 passes 15, 30, 60 and 120 and stops at 180, index 4, "2-3
    /// mins". If no boundary is larger, the loop ends at index 23, the last name.
    /// </summary>
    public string GetTimePlayedCategory()
    {
        long seconds = GetTotalPlayTime();

        //default
        int index = 0;
        for (; index < m_TimeBoundaries.Length; ++index)
        {
            if (seconds < m_TimeBoundaries[index])
            {
                break;
            }
        }

        return m_TimeRangeNames[index];
    }

    private void StartSession()
    {
        m_StartSessionTime = System.DateTime.Now;
    }

    private void EndSession()
    {
        IncreasePlayTime();
    }

    /// <summary>
    /// Truncates rather than rounds, so 89.7 seconds since StartSession returns 89. It reads local
    /// DateTime.Now, so it measures wall-clock time between the two readings.
    /// </summary>
    public long GetSessionPlayTime()
    {
        //.Net TimeSpan.TotalSeconds is a double, return whole seconds
        return (long)(System.DateTime.Now - m_StartSessionTime).TotalSeconds;
    }

    /// <summary>
    /// Writes stored time plus session time back as the new stored total. The session clock is not
    /// reset, so a second call in the same session adds the elapsed time again.
    /// </summary>
    private void IncreasePlayTime()
    {
        long totalPlayTime = GetTotalPlayTime();
        BackupLong("PLAY_TIME", totalPlayTime);
    }

    private long GetTotalPlayTime()
    {
        long currPlayTime = RestoreLong("PLAY_TIME", 0);
        return currPlayTime + GetSessionPlayTime();
    }

    //Helper functions
    private void BackupLong(string key, long value)
    {
        // Longs are stored as strings because PlayerPrefs has setters only for int, float and
        // string.
        PlayerPrefs.SetString(key, value.ToString());
    }

    /// <summary>
    /// A missing key returns the default through GetString. Text that does not parse as a long also
    /// gives the default.
    /// </summary>
    private long RestoreLong(string key, long defaultValue)
    {
        long result = defaultValue;
        string val = PlayerPrefs.GetString(key, defaultValue.ToString());

        //parse and check for error
        if (!long.TryParse(val, out result))
        {
            return defaultValue;
        }

        return result;
    }

    /// <summary>
    /// Events without a sum go through the interface's combined LogEvent.
    /// </summary>
    private void LogEvent(string eventName, params string[] args)
    {
        m_Interface.LogEvent(eventName, args);
    }

    /// <summary>
    /// Countly receives a count of 1 with the given sum. Callers that pass an int amount land here,
    /// because an int cannot bind to a string parameter.
    /// </summary>
    private void LogEvent(string eventName, double sum, params string[] args)
    {
        m_Interface.LogEventFlurry(eventName, args);
        m_Interface.LogEventCountly(eventName, 1, sum, args);
    }

    private void LogSpentMoneyEvent(string currencyName, int amount, string reason)
    {
        string eventName = "Spent IGC - " + currencyName;

        LogEvent(eventName,
                amount,
                "Type", reason);
    } 

    /// <summary>
    /// This wrapper and the begin/end and single-service wrappers below pass their arguments
    /// straight to the interface.
    /// </summary>
    private void LogEventBegin(string eventName, params string[] args)
    {
        m_Interface.LogEventBegin(eventName, args);
    }

    private void LogEventEnd(string eventName, params string[] args)
    {
        m_Interface.LogEventEnd(eventName, args);
    }

    private void LogEventFlurry(string eventName, params string[] args)
    {
        m_Interface.LogEventFlurry(eventName, args);
    }

    private void LogEventFlurryBegin(string eventName, params string[] args)
    {
        m_Interface.LogEventFlurryBegin(eventName, args);
    }

    private void LogEventFlurryEnd(string eventName, params string[] args)
    {
        m_Interface.LogEventFlurryEnd(eventName, args);
    }

    private void LogEventCountly(string eventName, int count, double sum, params string[] args)
    {
        m_Interface.LogEventCountly(eventName, count, sum, args);
    }

    //analytics

    //remove ads
    public enum eAdvertRemoval
    {
        Enable,
        Video,
        IAP
    }

    public void LogAdvertRemovalScreen(eAdvertRemoval choice)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(choice.ToString());
        sb.Append(" - Time");

        //first time?
        if (!PlayerPrefs.HasKey(PREFS_FIRST_TIME_REMOVE_ADS))
        {
            //store first time stat
            PlayerPrefs.SetInt(PREFS_FIRST_TIME_REMOVE_ADS, 1);
            PlayerPrefs.Save();

            // The flag is set and saved before logging, and the first visit adds a "First Time"
            // parameter. For example, choosing Video the first time sends "Video - Time" and
            // "First Time", both with the current time range.
            string timeName = GetTimePlayedCategory();
            LogEvent("Ads Popup",
                    "Choice", choice.ToString(),
                    sb.ToString(), timeName,
                    "First Time", timeName);
        }
        else
        {
            LogEvent("Ads Popup",
                    "Choice", choice.ToString(),
                    sb.ToString(), GetTimePlayedCategory());
        }
    }

    //continue run (video)
    public enum eContinueRun
    {
        Watch_Video,
        Game_Over
    }

    private string GetOnlineStatusString(RalsaTro.eOnlineStatus onlineStatus)
    {
        // Any status other than Wifi or 3G is reported as "Offline".
        string status = "Offline";
        if (onlineStatus == RalsaTro.eOnlineStatus.ONLINE_STATUS_WIFI)
        {
            status = "Wifi";
        }
        else if (onlineStatus == RalsaTro.eOnlineStatus.ONLINE_STATUS_3G)
        {
            status = "3G";
        }

        return status;
    }

    /// <summary>
    /// The three video events share one shape: the location under "Location", then the location
    /// paired with the current online status.
    /// </summary>
    public void LogVideoUnavailable(string location)
    {
        //time breakdowns too similar and ad time dependent
        string status = GetOnlineStatusString(RalsaTro.GetInstance().GetOnlineStatus());
        LogEvent("Video Unavailable",
                "Location", location,
                location,
                status);
    }

    public void LogVideoWatched(string location)
    {
        string status = GetOnlineStatusString(RalsaTro.GetInstance().GetOnlineStatus());
        LogEvent("Video Watched",
                "Location", location,
                location,
                status);
    }

    public void LogVideoNotComplete(string location)
    {
        string status = GetOnlineStatusString(RalsaTro.GetInstance().GetOnlineStatus());
        LogEvent("Video Not Complete",
                "Location", location,
                location,
                status);
    }

    //results screen
    public void LogResults()
    {
        {
            // The count of levels completed this run is sent under "Difficulty".
            int distance = cMasterManager.GetInstance().m_GameManager.m_RunData.m_nLevelsCompleteThisRun;
            int video = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.VIDEO_CONTINUE, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
            int coins = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.COINS_COLLECTED_PER_RUN, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
            // "Double Coins" reports YES when the player owns at least one "baseball_bat_golden".
            // "On Fire" comes from the run's fire-streak count.
            bool bOnFire = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("baseball_bat_golden") > 0;
            int homeruns = cMasterManager.GetInstance().m_GameManager.m_RunData.m_nHomeruns;
            int fires = cMasterManager.GetInstance().m_GameManager.m_RunData.m_nFireStreaks;
            int ballsHit = cMasterManager.GetInstance().m_GameManager.m_RunData.m_nBallsHit;

            // Coins collected this run also serve as the event's sum.
            LogEvent("Results", coins,
                    "Difficulty", distance.ToString(),
                    "Video", video.ToString(),
                    "Coins", coins.ToString(),
                    "Balls Hit", ballsHit.ToString(),
                    "Home Runs", homeruns.ToString(),
                    "On Fire", fires.ToString(),
                    "Double Coins", bOnFire ? "YES" : "NO");
        }
    }

    /// <summary>
    /// The choice name plus " - Time" becomes a parameter name whose value is the current time
    /// range, for example "Watch_Video - Time".
    /// </summary>
    public void LogContinueRunScreen(eContinueRun choice)
    {
        //log choice
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(choice.ToString());
        sb.Append(" - Time");

        LogEvent("Continue Run",
                "Choice", choice.ToString(),
                sb.ToString(), GetTimePlayedCategory());
    }

    public void LogDeath()
    {
        // Uses the same levels-completed count that LogResults sends as Difficulty.
        int nDifficulty = cMasterManager.GetInstance().m_GameManager.m_RunData.m_nLevelsCompleteThisRun;

        LogEvent("Diff - Death",
                "Level", nDifficulty.ToString());
    }

    //first time prefs

    //locker screen
    public void LogLockerScreen(int nLockerGames)
    {
        string timeName = GetTimePlayedCategory();

        //is this the first time?
        int nWatchedVideo = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.VIDEO_LOCKER, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
        // The first visit sends "First Time" in place of "Games Since Last". Later visits include
        // the game count the caller passes in. Both report whether a locker video was watched.
        if (!PlayerPrefs.HasKey(PREFS_FIRST_TIME_LOCKERS))
        {
            //store first time stat
            PlayerPrefs.SetInt(PREFS_FIRST_TIME_LOCKERS, 1);
            PlayerPrefs.Save();

            //first time
            LogEvent("Locker Screen",
                    "Time", timeName,
                    "First Time", timeName,
                    "Watched Video", nWatchedVideo > 0 ? "YES" : "NO");
        }
        else
        {
            LogEvent("Locker Screen",
                    "Time", timeName,
                    "Watched Video", nWatchedVideo > 0 ? "YES" : "NO",
                        "Games Since Last", nLockerGames.ToString());
        }
    }

    //learning more? - folded into locker screen as extra funnel
    //free gift

    public void LogFreeGift(int nAmount)
    {
        string timeName = GetTimePlayedCategory();

        //is this the first time?
        bool bWatchedVideo = (cMasterManager.GetInstance().m_FreeGiftManager.m_FreeGiftScreen != null && cMasterManager.GetInstance().m_FreeGiftManager.m_FreeGiftScreen.HasDoubleReward());
        // A missing free gift screen counts as no video watched. As with the locker screen, only
        // the first visit adds "First Time", and nAmount is the sum.
        if (!PlayerPrefs.HasKey(PREFS_FIRST_TIME_FREE_GIFT))
        {
            //store first time stat
            PlayerPrefs.SetInt(PREFS_FIRST_TIME_FREE_GIFT, 1);
            PlayerPrefs.Save();

            //first time
            LogEvent("Free gift", nAmount, 
                    "Time", timeName,
                    "First Time", timeName,
                    "Watched Video", bWatchedVideo ? "YES" : "NO");
        }
        else
        {
            LogEvent("Free gift", nAmount,
                    "Time", timeName,
                    "Watched Video", bWatchedVideo ? "YES" : "NO");
        }
    }

    //premium goals - collection sets (auto dived from "virtual purchase" and "spend balance", which is then dived from "time elapsed", type="Collection")
    public void LogCollectionSetUnlock(cCollectionSetManager.eCollectionSet set)
    {
        string timeName = GetTimePlayedCategory();

        // Collection unlocks share the "Free IG Item" event name with free items and are told
        // apart by the "Collection" Type value.
        LogEvent("Free IG Item",
                "Type", "Collection",
                "Collection", set.ToString(),
                "Time", timeName);
    }

    //progression
    public void LogLevelProgression(int nLevelCompleted)
    {
        string strLevel = nLevelCompleted.ToString();
        LogEvent("Progression", 
                "Level", strLevel); 

        //log major milestones more carefully - we cannot capture the number of runs per stage in our address space here otherwise
        //this catches progression rate in actual real world time
        //this also lets us see how difficulty is impacting user retention
        if ((nLevelCompleted % 5) == 0)
        {
            // Runs for levels divisible by 5, including 0. Completing level 10 also sends "Level -
            // 10" paired with the number of completed runs.
            int nRuns = cMasterManager.GetInstance().m_SaveDataStats.GetSaveData().GetNumberOfCompletedRuns();
            LogEvent("Progression",
                    "Level - " + strLevel, nRuns.ToString());
        }
    }

    //first timer experiences
    public enum eFTUE
    {
        FINISHED_LOADING,

        TUTORIAL_HITTING_THE_BALL_SCREEN,
        TUTORIAL_HITTING_THE_BALL_REMINDER,
        TUTORIAL_HITTING_THE_BALL_PASSED,

        TUTORIAL_COINS_AND_BOMBS_SCREEN,
        TUTORIAL_COINS_AND_BOMBS_HIT_BOMB,
        TUTORIAL_COINS_AND_BOMBS_PASSED,

        TUTORIAL_HOME_RUNS_SCREEN,
        TUTORIAL_HOME_RUNS_PASSED,

        TUTORIAL_COMPLETE,
        TUTORIAL_REPLAY,
        LOCKERS,
        EQUIPMENT_PURCHASE,
        COLLECTION_SETS_ENTER,
        ENABLE_ADS
    }

    public enum eExtendedFTUE
    {
        TUTORIAL,
        MANUAL
    }

    //sub prefs
    private const string PREFS_FTUE_FINISHED_LOADING = "prefs_ftue_finished_loading";
    private const string PREFS_FTUE_TUTORIAL_1_1 = "prefs_ftue_tutorial_1_1";
    private const string PREFS_FTUE_TUTORIAL_1_2 = "prefs_ftue_tutorial_1_2";
    private const string PREFS_FTUE_TUTORIAL_1_3 = "prefs_ftue_tutorial_1_3";
    private const string PREFS_FTUE_TUTORIAL_2_1 = "prefs_ftue_tutorial_2_1";
    private const string PREFS_FTUE_TUTORIAL_2_2 = "prefs_ftue_tutorial_2_2";
    private const string PREFS_FTUE_TUTORIAL_2_3 = "prefs_ftue_tutorial_2_3";
    private const string PREFS_FTUE_TUTORIAL_3_1 = "prefs_ftue_tutorial_3_1";
    private const string PREFS_FTUE_TUTORIAL_3_2 = "prefs_ftue_tutorial_3_2";
    private const string PREFS_FTUE_LOCKERS = "prefs_ftue_lockers";
    private const string PREFS_FTUE_EQUIPMENT_PURCHASE = "prefs_ftue_equipment_purchase";
    private const string PREFS_FTUE_COLLECTIONS_SETS_ENTER = "prefs_ftue_collections_sets_enter";
    private const string PREFS_FTUE_ENABLE_ADS = "prefs_ftue_enable_ads";
    private const string PREFS_FTUE_TUTORIAL_COMPLETE = "prefs_ftue_tutorial_complete";
    private const string PREFS_FTUE_TUTORIAL_REPLAY = "prefs_ftue_tutorial_replay";

    private const string PREFS_EXTENDED_FTUE_EQUIPMENT_PURCHASE = "prefs_ftue_ext_equipment_purchase";
    private const string PREFS_EXTENDED_FTUE_COLLECTIONS_SETS_ENTER = "prefs_ftue_ext_collections_sets_enter";

    /// <summary>
    /// Once the stage's key exists, the stage never logs again on this device. Only HasKey is
    /// checked, and the key is saved immediately after the event is sent.
    /// </summary>
    public void LogFTUE(eFTUE type)
    {
        //has this been done?
        if (PlayerPrefs.HasKey(PREFS_FTUE[type]))
        {
            return; //only log once
        }

        string eventName = type.ToString();
        string timeName = eventName + " - Time";
        LogEvent("FTUE",
                "Stage", eventName,
                timeName, GetTimePlayedCategory()); 

        //store this
        PlayerPrefs.SetInt(PREFS_FTUE[type], 0);  //we use a time category for FTUE so just make it a flag (to keep local)
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only EQUIPMENT_PURCHASE and COLLECTION_SETS_ENTER have extended keys, so any other stage
    /// makes the dictionary indexer throw KeyNotFoundException. These flags are separate from
    /// LogFTUE's, so a stage can log once through each method.
    /// </summary>
    public void LogExtendedFTUE(eFTUE type, eExtendedFTUE route)
    {
        //has this been done?
        if (PlayerPrefs.HasKey(PREFS_EXTENDED_FTUE[type]))
        {
            return; //only log once
        }

        string eventName = type.ToString();
        string timeName = eventName + " - Time";
        LogEvent("FTUE - Extended",
                eventName, route.ToString(),
                timeName, GetTimePlayedCategory());

        //store this
        PlayerPrefs.SetInt(PREFS_EXTENDED_FTUE[type], 0);  //we use a time category for FTUE so just make it a flag (to keep local)
        PlayerPrefs.Save();
    }

    //secondary currency spends from ftue (auto logged - but see the "premium goals" path for overall FTUE funnel (as spends go in a different direction then))
    public void LogVirtualItemPurchase(string category, int cost, string currencySoomlaID, string itemName)
    {
        //secondary IG spends (how much "real" money we're spending)
        string eventName = "Virtual Purchase - " + currencySoomlaID;

        // Sends the same pair of events as the virtual-currency path in onItemPurchased, but from
        // values the caller supplies instead of a store event.
        LogEvent(eventName,
                    cost,
                    "Type", category,
                    category, itemName,
                    "Time", GetTimePlayedCategory());

        LogSpentMoneyEvent(currencySoomlaID, cost, category);
    }

}
