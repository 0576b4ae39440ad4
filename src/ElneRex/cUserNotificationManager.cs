#region Includes

using System;

using I2.Loc;

using UnityEngine;

#endregion

namespace ElneRex
{
/// <summary>
/// Asks the player, on the in-game page, whether local notifications are allowed, and schedules
/// them through LocalNotificationAgent once they are. When to ask is left to the rules object.
/// Pending notifications are cancelled whenever the game is back in front.
/// </summary>
public class cUserNotificationManager : MonoBehaviour
{
	#region classConstants

	private const string PREFS_NOTIFICATIONS_ALLOWED = "prefs_notifications_allowed";

	private const string PREFS_NOTIFICATIONS_REQUESTED = "prefs_notifications_requested";

	private const string PREFS_NOTIFICATIONS_SCHEDULED = "prefs_notifications_scheduled";

	#endregion

	private static cUserNotificationManager m_Instance = null;

	/// <summary>
	/// Taken from this object when not set.
	/// </summary>
	public cLocalNotificationRules m_LocalNotificationRules;

	#region Unity messages

	private void Awake()
	{
		m_Instance = this;
		DontDestroyOnLoad(gameObject);

		if (m_LocalNotificationRules == null)
		{
			m_LocalNotificationRules = GetComponent<cLocalNotificationRules>();
		}
		m_LocalNotificationRules.SetupRules();
	}

	private void Start()
	{
		CancelScheduledNotifications();
	}

	private void OnApplicationPause(bool paused)
	{
		// Notifications are only for while the game is away.
		if (!paused)
		{
			CancelScheduledNotifications();
		}
	}

	private void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	#endregion

	#region Methods

	public static cUserNotificationManager GetInstance()
	{
		return m_Instance;
	}

	public cLocalNotificationRules GetLocalNotificationRules()
	{
		return m_LocalNotificationRules;
	}

	/// <summary>
	/// True when the allow-notifications page should open now: the player has not allowed them
	/// yet, and the rules pass for a first request or, after a "later", for a new one.
	/// </summary>
	public bool ShowLocalNotificationRequestPopup()
	{
		if (CanScheduleNotifications())
		{
			return false;
		}

		if (PlayerPrefs.GetInt(PREFS_NOTIFICATIONS_REQUESTED, 0) == 0)
		{
			return m_LocalNotificationRules.PassRulesForFirstRequest();
		}
		return m_LocalNotificationRules.PassRulesForReRequest();
	}

	public void PlayerResponse_AllowNotifications()
	{
		PlayerPrefs.SetInt(PREFS_NOTIFICATIONS_REQUESTED, 1);
		PlayerPrefs.SetInt(PREFS_NOTIFICATIONS_ALLOWED, 1);
		PlayerPrefs.Save();
	}

	public void PlayerResponse_DenyNotifications()
	{
		PlayerPrefs.SetInt(PREFS_NOTIFICATIONS_REQUESTED, 1);
		PlayerPrefs.Save();
	}

	public bool CanScheduleNotifications()
	{
		return PlayerPrefs.GetInt(PREFS_NOTIFICATIONS_ALLOWED, 0) == 1;
	}

	public string GetTranslatedMessage(string term)
	{
		return ScriptLocalization.Get(term);
	}

	/// <summary>
	/// Fires delaySeconds from now. The Android agent shows the app's name as the title, so the
	/// title given here is not shown there.
	/// </summary>
	public void ScheduleNotification(string title, string message, int delaySeconds, bool bShowBadge)
	{
		LocalNotification notification = new LocalNotification();
		notification.alertBody = message;
		notification.fireDate = DateTime.Now.AddSeconds(delaySeconds);
		notification.applicationIconBadgeNumber = bShowBadge ? 1 : 0;

		if (Application.platform == RuntimePlatform.Android)
		{
			LocalNotificationAgent.Schedule(notification);
		}
		else
		{
			Debug.Log("Notification in " + delaySeconds + "s: " + title + " - " + message);
		}

		PlayerPrefs.SetInt(PREFS_NOTIFICATIONS_SCHEDULED, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only reaches the device when something was scheduled since the last cancel.
	/// </summary>
	private void CancelScheduledNotifications()
	{
		if (PlayerPrefs.GetInt(PREFS_NOTIFICATIONS_SCHEDULED, 0) == 0)
		{
			return;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			LocalNotificationAgent.CancelAll();
		}

		PlayerPrefs.SetInt(PREFS_NOTIFICATIONS_SCHEDULED, 0);
		PlayerPrefs.Save();
	}

	#endregion
}
}
