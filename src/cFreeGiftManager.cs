/*
 * Counts down to the next free gift, then picks the gift and awards it. Awake builds one
 * remote-data key per interval and item slot. Start registers for the "tweakables" data, which can
 * overwrite intervals and item weights and ranges, then seeds the countdown from save data. Update
 * ticks the countdown toward zero, and IsFreeGiftReady reads it. GetAndAwardFreeGift chooses a
 * currency and amount and can grant it; CollectedFreeGift then moves the saved interval index on
 * and recomputes the countdown from save data.
 */
using UnityEngine;
using ElneRex.RemoteData;
using System;
using System.Globalization;
using System.Text;

public class cFreeGiftManager : MonoBehaviour
{
	[HideInInspector]
	public int m_nLastRewardAmount = -1;
	public int[] m_FreeGiftTimeIntervals;
	public cFreeGiftItems[] m_FreeGiftItems;
	/// <summary>
	/// Seconds until the gift is ready. It is re-derived from save data at Start, on resume and
	/// after each collection, and otherwise lowered each frame.
	/// </summary>
	private float m_TimeRemaining = 0;

	[Serializable]
	public class cFreeGiftItems
	{
		public string m_SoomlaID = "currency_coins";
		public float m_Weighting = 1;
		public int m_AmountMin = 1;
		public int m_AmountMax = 1;

		public int GetRandomAmount()
		{
			var min = Mathf.Min(m_AmountMin, m_AmountMax);
			// Random.Range with ints excludes its upper bound, so the +1 makes the max reachable;
			// swapped bounds still work, e.g. min 5, max 3 gives Range(3, 6), so 3 to 5.
			var max = Mathf.Max(m_AmountMin, m_AmountMax) + 1;
			return UnityEngine.Random.Range(min, max);
		}
	}

	//Remote Data Entries
	private const string m_RemoteCRCName = "tweakables";
	private string[] m_RemoteDataEntries_Intervals;
	private string[] m_RemoteDataEntries_Items;
	public cFreeGiftScreen m_FreeGiftScreen;

	void Awake()
	{
		cMasterManager.GetInstance().m_FreeGiftManager = this;

		var sb = new StringBuilder();

		// The array sizes are fixed by the inspector arrays, so remote data can change values but
		// never add slots; key i matches slot i.
		int intervalCount = m_FreeGiftTimeIntervals.Length;
		m_RemoteDataEntries_Intervals = new string[intervalCount];
		for(int i = 0; i < intervalCount; ++i)
		{
			sb.Clear();
			sb.Append("freeGiftInterval_");
			sb.Append(i);
			m_RemoteDataEntries_Intervals[i] = sb.ToString();
		}

		int itemCount = m_FreeGiftItems.Length;
		m_RemoteDataEntries_Items = new string[itemCount];
		for(int i = 0; i < itemCount; ++i)
		{
			sb.Clear();
			sb.Append("freeGiftItem_");
			sb.Append(i);
			m_RemoteDataEntries_Items[i] = sb.ToString();
		}
	}

	void Start()
	{
		cRemoteDataManager.RegisterComponent(onRemoteDataProcessed, m_RemoteCRCName);
		GetTimeTillNextFreeGift(true);
	}
	void OnDestroy()
	{
		cRemoteDataManager.UnregisterComponent(onRemoteDataProcessed);
	}

	private void OnApplicationPause(bool paused)
	{
		// On resume the countdown is rebuilt from the saved Unix time stamp, so time spent away
		// still counts.
		if (paused == false)
			GetTimeTillNextFreeGift(true);
	}

	void Update()
	{
		if (m_TimeRemaining > 0)
		{
			m_TimeRemaining -= Time.deltaTime;
			m_TimeRemaining = Mathf.Max(0, m_TimeRemaining);
		}
	}

	private void onRemoteDataProcessed(cRemoteData remoteData, string crcName)
	{
		// The callback receives every processed data set, so only the tweakables set is read.
		if (string.Compare(crcName, m_RemoteCRCName) == 0)
		{
			var xml = remoteData.GetNodeFromXML(crcName);

			int intervalCount = m_FreeGiftTimeIntervals.Length;
			for(int i = 0; i < intervalCount; ++i)
			{
				m_FreeGiftTimeIntervals[i] = remoteData.GetIntFromXml(m_RemoteDataEntries_Intervals[i], xml
					, m_FreeGiftTimeIntervals[i]);
			}

			int itemCount = m_FreeGiftItems.Length;
			for(int i = 0; i < itemCount; ++i)
			{
				var data = remoteData.GetStringFromXml(m_RemoteDataEntries_Items[i], xml);
				if (string.IsNullOrEmpty(data) == false)
				{
					// Expected form is weight|min|max, e.g. "2.5|10|20" gives weight 2.5, min 10,
					// max 20; any other piece count leaves the item as it was.
					var splitData = data.Split('|');
					if (splitData.Length == 3)
					{
						// The weight is parsed with the invariant culture, so its decimal point
						// must be '.'.
						m_FreeGiftItems[i].m_Weighting = float.Parse( splitData[0], CultureInfo.InvariantCulture );
						m_FreeGiftItems[i].m_AmountMin = int.Parse(splitData[1]);
						m_FreeGiftItems[i].m_AmountMax = int.Parse(splitData[2]);
					}
				}
			}
		}
	}

	public int GetTimeTillNextFreeGift( bool getFromSaveData )
	{
		if( cMasterManager.GetInstance() == null
			|| cMasterManager.GetInstance().m_SaveDataPlayer == null )
		{
			return 0;
		}
		if (getFromSaveData)
		{
			int giftNumber = -1;
			int lastIndexGiven = -1;
			int lastGivenTimeStamp = -1;
			cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetLastFreeGiftData(out giftNumber, out lastGivenTimeStamp, out lastIndexGiven);

			// Both values at -1 means no gift was ever recorded, so the gift is ready at once.
			if (lastIndexGiven == -1 && giftNumber == -1)
			{
				lastIndexGiven = 0;
				lastGivenTimeStamp = 0;
				m_TimeRemaining = 0;
				return 0;//nevered a gift before so just give them one now :)
			}

			var nextTimeInterval = GetNextTimeInterval(lastIndexGiven);
			// The time since the claim (now minus the saved Unix time stamp) is taken from the
			// interval, clamped at zero.
			var secondsSinceLastGift = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - lastGivenTimeStamp;
			// E.g. interval 3600 and a claim 1000 seconds ago gives 2600 seconds left.
			var result = nextTimeInterval - secondsSinceLastGift;
			if (result < 0)
				result = 0;
			m_TimeRemaining = result;
			return result;
		}
		// Without a save-data read, this is the live countdown truncated to whole seconds.
		return (int)m_TimeRemaining;
	}

	public bool IsFreeGiftReady()
	{
		return m_TimeRemaining <= 0;
	}

	private int GetNextTimeInterval(int lastIndexGiven)
	{
		int indexToAccess = -1;
		// Indices past the end reuse the last interval, so the final wait repeats for every later
		// gift.
		if (lastIndexGiven < 0)
		{
			//hard set the last index to 0
			indexToAccess = 0;
		}
		else if (lastIndexGiven >= m_FreeGiftTimeIntervals.Length)
		{
			indexToAccess = m_FreeGiftTimeIntervals.Length - 1;
		}
		else // their in the array so we can just access the lastIndexGiven
		{
			indexToAccess = lastIndexGiven;
		}

		return m_FreeGiftTimeIntervals[indexToAccess];
	}

	private void CollectedFreeGift()
	{
		int numberGiftCollected = -1;
		int lastIndexGiven = -1;
		int timeStampWhenLastWasGiven = -1;
		cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetLastFreeGiftData(out numberGiftCollected, out timeStampWhenLastWasGiven, out lastIndexGiven);
		if(lastIndexGiven < 0) 
		{
			numberGiftCollected = 0; // we have msissed some indexes so we need to wipe all current numbers given combo and start back at zero
		}

		// A first collection turns -1 into 0; with three intervals, index 2 stays at 2.
		lastIndexGiven += 1; // increase the last number given
		if (lastIndexGiven >= m_FreeGiftTimeIntervals.Length)
			lastIndexGiven = m_FreeGiftTimeIntervals.Length - 1;

		//this is the total number of free gifts ever recieved, not important for the current state but it is good to capture for year stats!
		cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IncreaseFreeGiftReceived();

		// This must be saved before the countdown is recomputed, because that call reads the new
		// index back from save data.
		cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().SetLastFreeGiftData(lastIndexGiven);
		GetTimeTillNextFreeGift(true);

		cMasterManager.GetInstance().m_NotificationManager.GetLocalNotificationRules().SetFreeGiftGiven();
	}

	public void GetAndAwardFreeGift(out string soomlaID, out int amount, bool giveGift)
	{
		int giftNumber = -1;
		int lastIndexGiven = -1;
		int lastGivenTimeStamp = -1;
		cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetLastFreeGiftData(out giftNumber, out lastGivenTimeStamp, out lastIndexGiven);

		int freeGiftCount = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetFreeGiftReceivedCount();

		int indexToGive = 0;

		// The first gift ever tops coins up toward 100, e.g. a balance of 40 gives 60 plus 0 to 5.
		// At 100 or more, up to five weighted draws look for a coin item, then the amount is at
		// least 10 plus 0 to 5.
		if (freeGiftCount == 0)
		{
			soomlaID = "currency_coins";
			amount = 100 - cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.GetActualValue();
			if (amount <= 0)
			{
				//fairly specific so doing it this way for now, could be better done
				for(int i = 0; i < 5; ++i)
				{
					indexToGive = GetDefaultIndexToGive();
					if(m_FreeGiftItems[indexToGive].m_SoomlaID.Equals(soomlaID))
					{
						amount = m_FreeGiftItems[indexToGive].GetRandomAmount();
						break;
					}
				}
				amount = Mathf.Max(10, amount);
				amount = amount + UnityEngine.Random.Range(0, 6);
				
			}else
			{
				amount = Mathf.Max(15, amount);
				amount = amount + UnityEngine.Random.Range(0, 6);
			}

		}else if (freeGiftCount == 1)
		{
			soomlaID = "currency_locker_keys";
			// The second gift is enough keys to fill the key meter.
			amount = cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.GetStarsRequiredToFillCompletely();
		}
		else
		{
			indexToGive = GetDefaultIndexToGive();
			soomlaID = m_FreeGiftItems[indexToGive].m_SoomlaID;
			amount = m_FreeGiftItems[indexToGive].GetRandomAmount();
		}

		//OVERWRITE IN CASE MAX has been exceeded
		cGlobalData.eSoomlaID eSoomlaID = cGlobalData.eSoomlaID.NOT_SET;
		cGlobalData.StringToSoomlaID.TryGetValue(soomlaID, out eSoomlaID);
		// Keys are capped at the maximum, e.g. balance 8, max 10 and amount 5 gives 2; a balance
		// already at the maximum still gives 1.
		if (eSoomlaID == cGlobalData.eSoomlaID.LOCKER_KEYS_CURRENCY_ITEM_ID)
		{
			var currentBalance = cMasterManager.GetInstance().m_StoreManager.GetItemBalance(soomlaID);
			var maxKeysAllowed = cMasterManager.GetInstance().m_TweakablesManager.m_nMaxStarCount;
			if (currentBalance + amount > maxKeysAllowed)
				amount = UnityEngine.Mathf.Max(1, maxKeysAllowed - currentBalance);
		}

		// With giveGift false only the choice is returned; a later call rolls new random values.
		if (giveGift)
		{
			if (soomlaID.Equals("currency_locker_keys"))
			{
				// Keys are granted through cTapesDisplay, not the store manager.
				cTapesDisplay.IncreaseLockerKeysCollected("Free Gift Reward", amount, false);
			}
			else
			{
				cMasterManager.GetInstance().m_StoreManager.GiveItemForFree( soomlaID , amount, "Free Gift Reward",  false );
			}
			CollectedFreeGift();
		}

	}

	private int GetDefaultIndexToGive()
	{
		int length = m_FreeGiftItems.Length;
		float totalweight = 0f;
		for (int index = 0; index < length; ++index)
		{
			totalweight += m_FreeGiftItems[index].m_Weighting;
		}
		// Weighted pick: with weights 1 and 3 the total is 4; a roll of 2.5 passes 1 and falls
		// under 4, so index 1.
		float rnd = UnityEngine.Random.Range(0, totalweight); ;
		float accum = 0f;
		for (int index = 0; index < length; ++index)
		{
			accum += m_FreeGiftItems[index].m_Weighting;
			// The last-index test returns the final item if float rounding leaves the roll at or
			// above the running sum.
			if (rnd < accum || index == length - 1)
				return index;
		}
		return 0;
	}

	public void MarkGiftAsCollected()
	{
		CollectedFreeGift();
	}

	public void SetTimeRemainingToZero()
	{
		// Only the live countdown changes; the next read from save data overwrites it.
		m_TimeRemaining = 0;
	}
}
