// Stands in for the native ad framework plug-in (AdFrameworkInterface): "shows" an advert for a few seconds, then reports to AdFrameworkManager.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

// Ads data (the JSON AdFrameworkManager hands to SetNewData), all keys optional:
// {"ads":{"locations":["LevelComplete",...],   where interstitials may show (none listed: everywhere)
//         "nonpremium":{"FreeCoins":50,...},   reward per currency; a location's reward is the entry of the same name
//         "adstimer":60,                       seconds interstitials stay blocked after one has shown
//         "noadspaid":1}}                      1: no interstitials once SetPaymentMade has been called
public class AdFrameworkInterface : MonoBehaviour
{
	const string ManagerObjectName = "AdFrameworkManager";   // the object the native side sends its messages to
	const float InterstitialSeconds = 2f;
	const float RewardedVideoSeconds = 3f;

	static AdFrameworkInterface m_Instance;

	bool m_bHasData;
	List<string> m_Locations = new List<string>();
	Dictionary<string, int> m_Rewards = new Dictionary<string, int>();
	int m_nAdsTimer;
	bool m_bNoAdsPaid;
	int m_nPaymentMade;

	float m_fBlockTime;        // seconds left before interstitials may show again
	bool m_bActive;
	bool m_bStarted;           // the advert's audio has been announced
	float m_fTimeLeft;
	string m_RewardCurrency;   // null for an interstitial

	public static AdFrameworkInterface GetInstance()
	{
		return m_Instance;
	}

	void Awake()
	{
		m_Instance = this;
	}

	void OnDestroy()
	{
		if (m_Instance == this)
			m_Instance = null;
	}

	public void SetNewData(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement ads;
				if (!doc.RootElement.TryGetProperty("ads", out ads))
					ads = doc.RootElement;
				List<string> locations = new List<string>();
				Dictionary<string, int> rewards = new Dictionary<string, int>();
				JsonElement e;
				if (ads.TryGetProperty("locations", out e) && e.ValueKind == JsonValueKind.Array)
					foreach (JsonElement l in e.EnumerateArray())
						locations.Add(l.GetString());
				if (ads.TryGetProperty("nonpremium", out e) && e.ValueKind == JsonValueKind.Object)
					foreach (JsonProperty p in e.EnumerateObject())
						rewards[p.Name] = (int)p.Value.GetDouble();
				m_Locations = locations;
				m_Rewards = rewards;
				m_nAdsTimer = ads.TryGetProperty("adstimer", out e) ? (int)e.GetDouble() : 0;
				m_bNoAdsPaid = ads.TryGetProperty("noadspaid", out e) && e.GetDouble() != 0;
				m_bHasData = true;
			}
			Debug.Log("AdFrameworkInterface - new data: interstitial locations [" + string.Join(", ", m_Locations) + "], rewards " + m_Rewards.Count);
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("AdFrameworkInterface - ads data not understood, keeping the old data: " + ex.Message);
		}
	}

	public bool IsActive()
	{
		return m_bActive;
	}

	public bool CanShowInterstitial(string location)
	{
		return m_bHasData && !m_bActive && m_fBlockTime <= 0f
			&& !(m_bNoAdsPaid && m_nPaymentMade > 0)
			&& (m_Locations.Count == 0 || m_Locations.Contains(location));
	}

	public bool ShowInterstitial(string location)
	{
		if (!CanShowInterstitial(location))
			return false;
		Begin(null, InterstitialSeconds, "interstitial at " + location);
		return true;
	}

	public bool CanShowRewardedVideo(string location)
	{
		return m_bHasData && !m_bActive;
	}

	public bool ShowRewardedVideo(string location, string currency)
	{
		if (!CanShowRewardedVideo(location))
			return false;
		Begin(currency ?? string.Empty, RewardedVideoSeconds, "rewarded video at " + location + " for " + currency);
		return true;
	}

	// No skip counts are in the ads data, so no request is skipped.
	public int GetInterstitialSkipCount(string location)
	{
		return 0;
	}

	public int GetInterstitialBlockTime()
	{
		return (int)System.Math.Ceiling(m_fBlockTime);
	}

	public void SetInterstitialBlockTime(int seconds)
	{
		m_fBlockTime = seconds;
	}

	public int GetRewardForNonPremiumCurrency(string currency)
	{
		int reward;
		return currency != null && m_Rewards.TryGetValue(currency, out reward) ? reward : 0;
	}

	public int GetRewardValueForLocation(string location)
	{
		return GetRewardForNonPremiumCurrency(location);
	}

	public void SetPaymentMade(int payment)
	{
		m_nPaymentMade = payment;
	}

	void Begin(string rewardCurrency, float seconds, string what)
	{
		m_bActive = true;
		m_bStarted = false;
		m_fTimeLeft = seconds;
		m_RewardCurrency = rewardCurrency;
		Debug.Log("AdFrameworkInterface - showing " + what);
	}

	void Update()
	{
		if (m_fBlockTime > 0f)
			m_fBlockTime = System.Math.Max(0f, m_fBlockTime - Time.unscaledDeltaTime);

		if (!m_bActive)
			return;
		if (!m_bStarted)
		{
			m_bStarted = true;
			SendToManager("AdvertHasAudioCallBack", "1");
			return;
		}
		m_fTimeLeft -= Time.unscaledDeltaTime;
		if (m_fTimeLeft > 0f)
			return;

		// The reward is reported while the advert still counts as active, as the native side does.
		SendToManager("AdvertHasAudioCallBack", "0");
		if (m_RewardCurrency != null)
		{
			int reward = GetRewardForNonPremiumCurrency(m_RewardCurrency);
			SendToManager("RewardGivenCallBack", "{\"" + m_RewardCurrency + "\":" + reward.ToString(CultureInfo.InvariantCulture) + "}");
		}
		else if (m_nAdsTimer > m_fBlockTime)
		{
			m_fBlockTime = m_nAdsTimer;
		}
		m_bActive = false;
		Debug.Log("AdFrameworkInterface - advert closed");
	}

	void SendToManager(string method, string message)
	{
		GameObject manager = GameObject.Find(ManagerObjectName);
		if (manager != null)
			manager.SendMessage(method, message);
		else
			Debug.LogWarning("AdFrameworkInterface - no " + ManagerObjectName + " object for " + method);
	}
}
