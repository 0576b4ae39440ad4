/*
 * Decides when the request rules may pass: each gift given counts toward a threshold taken from
 * m_GiftsBetweenRequests, and reaching it sets a one-time flag that the rule checks consume. The
 * threshold position and the running count are kept in PlayerPrefs.
 */
using ElneRex;

using UnityEngine;

public sealed class cLocalNotificationRules : cLocalNotificationManagerRules
{
	public int[] m_GiftsBetweenRequests;

	#region keys
	private const string m_FreeGiftIndexKey = "pref_notif_Index";
	private const string m_FreeGiftCounterKey = "pref_free_gift_counter";
	#endregion

	private bool m_QueuePopup;

	#region base overrides

	public override void SetupRules()
	{
		if (!PlayerPrefs.HasKey(m_FreeGiftIndexKey))
		{
			PlayerPrefs.SetInt(m_FreeGiftIndexKey, 0);
			PlayerPrefs.SetInt(m_FreeGiftCounterKey, 0);
		}
	}

    public override bool PassRulesForFirstRequest()
	{
		// The check consumes the flag, so only one call passes per threshold reached; the
		// re-request check shares this flag.
		if (m_QueuePopup == true)
		{
			m_QueuePopup = false; // Make false because we no longer need it

			return true;
		}
		return false;
	}

    public override bool PassRulesForReRequest()
	{
		return PassRulesForFirstRequest();
	}

	#endregion

	#region methods

	public void SetFreeGiftGiven()
	{
		int currentIndex = PlayerPrefs.GetInt(m_FreeGiftIndexKey, 0);
		int counter = PlayerPrefs.GetInt(m_FreeGiftCounterKey, 0);
		++ counter;

		// Past the end the last threshold repeats; e.g. with {1, 3} the first gift passes, then
		// every third gift after it.
		if (currentIndex >= m_GiftsBetweenRequests.Length)
		{
			currentIndex = m_GiftsBetweenRequests.Length - 1;	// set last element to do not go out of Range
		}
		int request = m_GiftsBetweenRequests[currentIndex];

		if (counter >= request)
		{
			m_QueuePopup = true;
			counter = 0;
			++ currentIndex;
		}
		else
		{
			m_QueuePopup = false;
		}

		PlayerPrefs.SetInt(m_FreeGiftCounterKey, counter);
		PlayerPrefs.SetInt(m_FreeGiftIndexKey, currentIndex);
		PlayerPrefs.Save();
	}
	#endregion
}
