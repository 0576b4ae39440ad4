/*
 * When the app is paused, schedules up to two free-gift reminders with randomly picked messages
 * from m_NotificationOptions: one for when the next gift becomes ready and a follow-up
 * m_SecondRequestTime later. It relies on cUserNotificationManager and on the free-gift manager
 * reached through cMasterManager, and does nothing if either is missing, scheduling is not allowed
 * or there are no options.
 */
using ElneRex;

using I2.Loc;

using UnityEngine;

public class cLocalNotificationFreeGift : MonoBehaviour
{
	public string[] m_NotificationOptions;

	public int m_SecondRequestTime = 10800; // 3 hours after first one
    
	void OnApplicationPause(bool paused)
	{

		if (paused && cUserNotificationManager.GetInstance() != null &&
			cMasterManager.GetInstance() && cMasterManager.GetInstance().m_FreeGiftManager)
		{
			bool isReady = cMasterManager.GetInstance().m_FreeGiftManager.IsFreeGiftReady();

			if (cUserNotificationManager.GetInstance().CanScheduleNotifications() && m_NotificationOptions.Length > 0)
			{
				int time = cMasterManager.GetInstance().m_FreeGiftManager.GetTimeTillNextFreeGift(true);

				if (isReady)
				{
					time = 0;
				}

                // Very short waits are raised to 180, e.g. 20 becomes 180; a ready gift gives 0,
                // which skips the first reminder below.
                if (time < 30 && time > 0)
                {
                    time = 3 * 60; // Not waiting for Ready
                }

				int firstMessageIndex = -1;
				if (!isReady && time != 0)
				{
					{
						int index = UnityEngine.Random.Range(0, m_NotificationOptions.Length);
						string description = cUserNotificationManager.GetInstance().GetTranslatedMessage(m_NotificationOptions[index]);
						string notificationTitle = ScriptLocalization.Notification.FreeGift;

						firstMessageIndex = index;

						// Try to Schedule notification about Free Gift ready
						cUserNotificationManager.GetInstance().ScheduleNotification(notificationTitle, description, time, true);
					}
				}

				// The follow-up is offset from the first reminder, e.g. a ready gift gives 10800
				// and a wait of 200 gives 11000.
				time += m_SecondRequestTime;

				//  After three hours another by default!
				if (cUserNotificationManager.GetInstance().CanScheduleNotifications())
				{
					int index = UnityEngine.Random.Range(0, m_NotificationOptions.Length);

					// Shifting the index avoids repeating the first message; with a single option
					// the wrap sends it back to 0, so that message repeats.
					if (index == firstMessageIndex)
					{
						++index;
					}

					if (index >= m_NotificationOptions.Length)
					{
						index = 0;
					}
					string notificationTitle = ScriptLocalization.Notification.FreeGift;
					string description = cUserNotificationManager.GetInstance().GetTranslatedMessage(m_NotificationOptions[index]);

					// Try to Schedule notification about Free Gift is Ready
					cUserNotificationManager.GetInstance().ScheduleNotification(notificationTitle, description, time, true);
				}
			}
		}
	}
}
