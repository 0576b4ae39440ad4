/*
 * Passes remotely configured ad settings to an AdFrameworkInterface and wraps its show calls with
 * game-side checks. At Start it looks up a named remote data set and registers for that set's
 * processed callback. It sends the set's JSON to the interface at once and again on every matching
 * callback. String callbacks store a queued message, parse a rewarded currency and amount into a
 * per-currency table, and track whether the current advert plays audio. Interstitials are checked
 * against the message manager, the master manager and skip counts, and any successful show turns
 * on the AdFramework input blocker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElneRex.RemoteData;

public class AdFrameworkManager : MonoBehaviour
{
    //This script needs to take input from remote data:
    //- Ad networks that need to be enabled
    //- Whether or not to allow ads at the beginning (ad start?)
    //- Timer for blocking interstitials
    //Feed this into the AdFramework interface, which then works out actual ad logic based on the networks given / initialised

    private static AdFrameworkManager m_Instance = null;
    /// <summary>
    /// Starts as a no-op delegate, so AdvertHasAudioCallBack can invoke it without a null check
    /// even before anyone subscribes.
    /// </summary>
    public static System.Action<bool> AdvertsHaveAudio = AdvertsHaveAudioCallback;
    private static void AdvertsHaveAudioCallback(bool audio)
    {
        //don't do anything, only here in case we allow to register right from the start without causing issues
    }

    /// <summary>
    /// Stays null unless LinkRemoteData finds the named set. While it is null, no data ever reaches
    /// the ad interface.
    /// </summary>
    private ElneRex.RemoteData.cRemoteData m_RemoteData = null;
    public string m_RemoteDataName = string.Empty;

    public AdFrameworkInterface m_AdNetworkInterface;

    private string m_QueuedString;
    private bool m_AdHasAudio;

    /// <summary>
    /// Holds only the latest reward for each currency. A later reward for the same currency
    /// replaces the earlier amount rather than adding to it.
    /// </summary>
    private IDictionary<string, int> m_Rewards = new Dictionary<string, int>();

    public AdFrameworkManager()
    {
    }

    /// <summary>
    /// The first instance to wake becomes the shared one and GetInstance returns null until then.
    /// Any later copy destroys its whole GameObject at once, so one manager receives the callbacks.
    /// </summary>
    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    public static AdFrameworkManager GetInstance()
    {
        return m_Instance;
    }


    // Use this for initialization
    void Start()
    {
        LinkRemoteData();
    }

    private void TestFakeData()
    {
        // Sends a fixed JSON document through SetNewData, the same entry point the remote data
        // uses, without going through the remote data set.
        m_AdNetworkInterface.SetNewData("{\"ads\":{\"locations\":[\"Startup\",\"Results\"],\"networks\":[\"fyber\",\"chartboost\"], \"premium\":[\"currency_gems\", \"currency_microfilms\"],\"nonpremium\":{\"exact_gems\":1234,\"exact_microfilms\":2}, \"adsstart\":0,\"adstimer\":10,\"noadspaid\":1}}");
    }

    private void SetupReward(string currency, int amount)
    {
        m_Rewards[currency] = amount;
    }

    public int GetLastReward(string currency)
    {
        // TryGetValue leaves reward at 0 for a currency that was never rewarded, so unknown
        // currencies read as 0.
        int reward = 0;
        m_Rewards.TryGetValue(currency, out reward);

        return reward;
    }

    private void LinkRemoteData()
    {
        //sort out callbacks and remote data structs
        //we need remote data now or else something is wrong!
        if (m_RemoteDataName.Length > 0 && cRemoteDataManager.GetInstance())
        {

            // Needs both a non-empty name and a live remote data manager. Otherwise m_RemoteData
            // stays null and the block below is skipped.
            m_RemoteData = cRemoteDataManager.GetInstance().GetRemoteDataSetWithName(m_RemoteDataName);
        }

		if (m_RemoteData != null)
        {
            Debug.Log("Registering for remote data callback");
            // Registering makes later reprocessing of this set reach the ad interface. The
            // immediate update covers data that is already present.
            cRemoteDataManager.RegisterComponent(OnRemoteDataProcessed, m_RemoteDataName);
            UpdateAdFrameworkWithNewData();
        }
    }

    public void OnRemoteDataProcessed(cRemoteData remoteData, string crcName)
    {
        // Only a callback whose name compares equal to m_RemoteDataName triggers an update.
        if (string.Compare(crcName, m_RemoteDataName) == 0)
        {
            Debug.Log("Received callback as remote data has been processed - update the adFramework!");
            UpdateAdFrameworkWithNewData();
        }
    }

    private void UpdateAdFrameworkWithNewData()
    {
        if (m_RemoteData != null)
        {
            m_AdNetworkInterface.SetNewData(m_RemoteData.GetJsonString());
        }
    }

    /// <summary>
    /// The message is kept until RewardGivenCallBack resets it to null, and GetQueuedString returns
    /// it as stored.
    /// </summary>
    public void RewardQueuedCallBack(string message)
    {
        {
            m_QueuedString = message;
        }
    }

    public void RewardGivenCallBack(string message)
    {
        {
            Debug.Log("AdFramework - reward given callback - message: " + message);

            // The currency is the text between the first two double quotes, and the amount is the
            // text between the first colon and the first closing brace. For {"currency_gems":50}
            // the quotes sit at 1 and 15, giving the 13 characters from index 2. The colon at 16
            // and the brace at 19 give "50".
            int startIndex = message.IndexOf("\"");
            int endOfIndex = message.IndexOf("\"", startIndex + 1) - startIndex;

            string currencyString = string.Empty;
            try
            {
                // If a quote is missing, IndexOf returns -1 and the length goes negative, so
                // Substring throws. The catch then returns before the queued string and the audio
                // flag are cleared.
                currencyString = message.Substring(startIndex + 1, endOfIndex - 1);

            }
            catch
            {
                Debug.LogWarning("AdFramework - parsing currency string - substring failed.");
                return;
            }

            int amountIndex = message.IndexOf(":");
            int endOfAmountIndex = message.IndexOf("}") - amountIndex;

            string amountString = string.Empty;
            try
            {
                amountString = message.Substring(amountIndex + 1, endOfAmountIndex - 1);
            }
            catch
            {
                Debug.LogWarning("AdFramework - parsing amount string - substring failed.");
                return;
            }

            double amount = 0;
            // The amount is parsed as a double and the int cast truncates it, so "12.9" stores 12.
            if (double.TryParse(amountString, out amount))
            {
                Debug.Log("AdFramework - reward - currency = " + currencyString + " amount = " + amountString);

                SetupReward(currencyString, (int)amount);
            }
            else
            {
                Debug.LogWarning("AdFramework - parsing reward string - amount not a double.");
            }

            // These resets run whether or not the amount parsed, but they are skipped after an
            // early return from either catch.
            m_QueuedString = null;
            m_AdHasAudio = false;
        }
    }

    public void AdvertHasAudioCallBack(string message)
    {
        {
            // Only the exact text "1" counts as audio. Any other text, including null, sets false.
            m_AdHasAudio = (message == "1");

            AdvertsHaveAudio(m_AdHasAudio);
        }
    }

    public bool DoesAdvertHaveAudio()
    {
        return m_AdHasAudio;
    }

    public string GetQueuedString()
    {
        return m_QueuedString;
    }

    public bool CanShowInterstitial(string location)
    {
        return m_AdNetworkInterface.CanShowInterstitial(location);
    }

    public bool ShowInterstitial(string location)
    {
        if(ElneRex.FFMessageManager.GetInstance().IsBusy(false))
        {
            return false;
        }

        if (cMasterManager.GetInstance().ShouldShowAdverts())
        {
            // Besides the master manager's permission, a show needs the disable-ads screen to have
            // appeared at least once, or a nonzero skip count for this location.
            if (cMasterManager.GetInstance().m_UIManager.GetPageShownCount(cPage.ePage.DISABLE_ADS_SCREEN) > 0 || 
                AdFrameworkInterface.GetInstance().GetInterstitialSkipCount(location) != 0)
            {
                Debug.Log("AdFramework - Show Interstitial started");

                //start it and set blocker, the block will be released by framework
                bool success = m_AdNetworkInterface.ShowInterstitial(location);
                // The blocker is raised only when the interface reports a started show, so a
                // refused show leaves input usable.
                if (success)
                {
                    cMasterManager.GetInstance().m_InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);
                }
                else
                {
                    Debug.Log("Skip location for " + location + " = " + AdFrameworkInterface.GetInstance().GetInterstitialSkipCount(location));
                    Debug.Log("Interstitial block time = " + AdFrameworkInterface.GetInstance().GetInterstitialBlockTime());
                }
                return (success);
            }
            else
            {
                Debug.Log("AdFramework - Show Interstitial failed - block ads popup not shown yet");
            }
        }
        else
        {
            Debug.Log("AdFramework - Show Interstitial failed - interstitials currently blocked");
        }

        return (false);
    }

    public bool ShowRewardedVideo(string location, string strCurrency)
    {
        // Rewarded videos skip the interstitial checks and leave the decision to the interface. On
        // success they raise the same input blocker.
        bool success = m_AdNetworkInterface.ShowRewardedVideo(location, strCurrency);
        if (success)
        {
            cMasterManager.GetInstance().m_InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);
        }

        return (success);
    }

    public bool CanShowRewardedVideo(string location)
    {
        return m_AdNetworkInterface.CanShowRewardedVideo(location);
    }


    public bool IsActive()
    {
        return m_AdNetworkInterface.IsActive();
    }


    public void SetPaymentMade()
    {
        //we'll set this to be one for now!
        m_AdNetworkInterface.SetPaymentMade(1);
    }



}
