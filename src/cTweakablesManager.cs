using UnityEngine;
using System;
using System.Collections.Generic;
using ElneRex;
using ElneRex.RemoteData;
using System.Xml;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class cTweakablesManager : MonoBehaviour
{
    public bool m_bHideReticule;

    public enum eFreeGiftType
    {
        GEM
    }

    [System.Serializable]
    public struct sFreeGiftItem
    {
        public cTweakablesManager.eFreeGiftType eFreeGiftType;
        public int m_nQuantity;
        [Range(0,100)]
        public float m_fChance;
    }

    [Header("FF Message")]

    public int m_NumberOfRunsBeforeFFMessage;
    public bool m_AdPaymentBlocksFFMessage;

    public int m_nNumberOfRunsBetweenFreeCoinsVideo;

    [Header("Gameplay")]
    public float m_fMissInputDelayAdjustment = -0.20f;
    public float m_fStrikeProjectileDelay = 1.0f;
    public bool m_bWavesResetOnLevelStart = true;

    [Header("Continues")]
    public int m_nContinueMinLevel = 10;
    public int m_nContinueWithLives = 3;
    public int m_nContinuesPerRun = 1;

    [Range(0.0f, 100.0f)]
    public float m_fContinueMinLevelPercentage = 50.0f; // the percentage of dificulty required for continue

    [Header("OnFire")]
    public int m_nConsecutiveHomerunsToOnFire = 3;
    public int m_nOnFireCoinWeighting = 4;
    public int m_nOnFireStarWeighting = 1;

    [Header("Rate Me")]
    public int m_NumberOfRunsForRateMe = 4;
    public int m_RateMeRewardAmount = 50;
    public int m_RateMeBootAppTimes = 3;
    public int m_RateMeGamesWithinSession = 3;

    public int m_NumberOfSessionsBeforeFFMessage = 1;
    public int m_NumberOfPostUpdateSessionsBeforeFFMessage = 1;
    public int m_FFMessageBlockInterstitialTime = 30;

    public int m_FFMessageViewsPerSession = -1;
    public int m_FFMessageTimeBetweenViews = 60;

    [Header("Lockers")]
    public int m_NumberOfLockerLossesToCheat = 5;

    public int m_nMaxStarCount = 30;

    [Header("Ads")]
    public int m_DisableAdsPopupTime = 300;
    public int m_nNumberOfRunsBeforeFirstInterstitial = 4;
    public int m_nLevelsBeforeAds = 10;

    [Header("Coins")]
    public int m_nInitialCoins = 5;
    public int m_nTutorialCompleteCoins = 75;

    [Header("Store")]
    public int m_BatPrice = 100;
    public int m_BallPrice = 100;

    [Header("Special Ball Warning Delays")]
    public float m_fWarningDelayFastBall = 0.55f;
    public float m_fWarningDelayLookUpBall = 1.65f;
    public float m_fWarningDelayCorkscrewBall = 0.1f;
    public float m_fWarningDelayBounceBall = 0.08f;
    public float m_fWarningDelayCurveBall = 0.05f;
    public float m_fWarningDelayJumbotronBall = 0.5f;

    [Space]
    public List<string> m_GemPacksOnSale = new List<string>();

    List<ITweakable> m_TweakablesToUpdate = new List<ITweakable>();

    Dictionary<string, int> m_ItemsOnSale = new Dictionary<string, int>();
    Dictionary<string, bool> m_BestValueItems = new Dictionary<string, bool>();
    Dictionary<string, bool> m_BestSellerItems = new Dictionary<string, bool>();

    void Awake()
    {
        DontDestroyOnLoad( gameObject );

        cMasterManager.GetInstance().m_TweakablesManager = this;
    }

    // Use this for initialization
    void Start ()
    {
        cRemoteDataManager.RegisterComponent(onRemoteDataProcessed, "tweakables");
	}

    private void OnDestroy() 
    {
        cRemoteDataManager.UnregisterComponent(onRemoteDataProcessed);
    }

    public void RegisterForTweakablesUpdate(ITweakable usingTweakable)
    {
        m_TweakablesToUpdate.Add(usingTweakable);
        usingTweakable.UpdateTweakables();
    }

    void UpdateTweakables()
    {
        int count = m_TweakablesToUpdate.Count;
        for(int i=0; i<count; ++i)
        {
            m_TweakablesToUpdate[i].UpdateTweakables();
        }
    }

    public int IsItemOnSale(string soomlaID)
    {
        if(m_ItemsOnSale.ContainsKey(soomlaID))
        {
            return m_ItemsOnSale[soomlaID];
        }

        return 0;
    }

    public bool IsBestValueItem(string soomlaID)
    {
        return m_BestValueItems.ContainsKey(soomlaID) && m_BestValueItems[soomlaID];
    }

    public bool IsBestSellerItem(string soomlaID)
    {
        return m_BestSellerItems.ContainsKey(soomlaID) && m_BestSellerItems[soomlaID];
    }

    void onRemoteDataProcessed(cRemoteData remoteData, string crcName)
    {
        if(String.Compare(crcName, "tweakables") == 0)
        {
            XmlNode tweakablesNode = remoteData.GetNodeFromXML(crcName, null);

            m_BatPrice = remoteData.GetIntFromXml("batPrice", tweakablesNode, m_BatPrice);

            m_BallPrice = remoteData.GetIntFromXml("ballPrice", tweakablesNode, m_BallPrice);

            m_nInitialCoins = remoteData.GetIntFromXml("initialCoins", tweakablesNode, m_nInitialCoins);

            m_nTutorialCompleteCoins = remoteData.GetIntFromXml("tutorialCompleteCoins", tweakablesNode, m_nTutorialCompleteCoins);

            m_nContinueMinLevel = remoteData.GetIntFromXml("continueMinLevel", tweakablesNode, m_nContinueMinLevel);

            m_fContinueMinLevelPercentage = remoteData.GetFloatFromXml("continueMinLevelPercentage", tweakablesNode, m_fContinueMinLevelPercentage);

            m_nContinuesPerRun = remoteData.GetIntFromXml("continuesPerRun", tweakablesNode, m_nContinuesPerRun);

            m_nConsecutiveHomerunsToOnFire = remoteData.GetIntFromXml("consecutiveHomerunsToOnFire", tweakablesNode, m_nConsecutiveHomerunsToOnFire);

            m_NumberOfRunsForRateMe = remoteData.GetIntFromXml("numberOfRunsForRateMe", tweakablesNode, m_NumberOfRunsForRateMe);

            m_RateMeRewardAmount = remoteData.GetIntFromXml("rateMeReward", tweakablesNode, m_RateMeRewardAmount);

            m_RateMeBootAppTimes = remoteData.GetIntFromXml("rateMeBootAppTimes", tweakablesNode, m_RateMeBootAppTimes);

            m_RateMeGamesWithinSession = remoteData.GetIntFromXml("rateMeGamesWithinSession", tweakablesNode, m_RateMeGamesWithinSession);

            m_NumberOfRunsBeforeFFMessage = remoteData.GetIntFromXml("FFMessageAfterRuns", tweakablesNode, m_NumberOfRunsBeforeFFMessage);

            m_NumberOfSessionsBeforeFFMessage = remoteData.GetIntFromXml("FFMessageAfterSessions", tweakablesNode, m_NumberOfSessionsBeforeFFMessage);

            m_NumberOfPostUpdateSessionsBeforeFFMessage = remoteData.GetIntFromXml("FFMessageAfterUpdateSessions", tweakablesNode, m_NumberOfPostUpdateSessionsBeforeFFMessage);

            m_AdPaymentBlocksFFMessage = remoteData.GetBoolFromXml("FFMessageBlockedByPayment", tweakablesNode, m_AdPaymentBlocksFFMessage);

            m_FFMessageBlockInterstitialTime = remoteData.GetIntFromXml("FFMessageBlockInterstitialTime", tweakablesNode, m_FFMessageBlockInterstitialTime);

            m_FFMessageViewsPerSession = remoteData.GetIntFromXml("FFMessageViewsPerSession", tweakablesNode, m_FFMessageViewsPerSession);

            m_FFMessageTimeBetweenViews = remoteData.GetIntFromXml("FFMessageTimeBetweenViews", tweakablesNode, m_FFMessageTimeBetweenViews);

            m_NumberOfLockerLossesToCheat = remoteData.GetIntFromXml("NumberOfLockerLossesToCheat", tweakablesNode, m_NumberOfLockerLossesToCheat);

            m_DisableAdsPopupTime = remoteData.GetIntFromXml("disableAdsPopupTime", tweakablesNode, m_DisableAdsPopupTime);

            m_nNumberOfRunsBeforeFirstInterstitial = remoteData.GetIntFromXml("numberOfRunsBeforeFirstInterstitial", tweakablesNode, m_nNumberOfRunsBeforeFirstInterstitial);

            m_nNumberOfRunsBetweenFreeCoinsVideo = remoteData.GetIntFromXml("numberOfRunsBetweenFreeCoinsVideo", tweakablesNode, m_nNumberOfRunsBetweenFreeCoinsVideo);

            m_nLevelsBeforeAds = remoteData.GetIntFromXml("LevelsBeforeAds", tweakablesNode, m_nLevelsBeforeAds);

            UpdateTweakables();
        }
    }

    public int GetBallPrice(string ballName)
    {
        return m_BallPrice;
    }

    public int GetBatPrice(string batName)
    {
        return m_BatPrice;
    }
}
