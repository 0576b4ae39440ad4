/*
 * Schedules and cancels Android alarms that deliver notifications through a Java broadcast
 * receiver, calling the Android APIs through Unity's Java bridge. The static constructor caches
 * the Java classes and the receiver's extra-key names before any method runs. Schedule builds an
 * intent aimed at the receiver and tags it with a data URI built from a running id. It packs the
 * id, the product name and the body as extras, wraps the intent in a PendingIntent and hands it to
 * the alarm service with an absolute epoch time. CancelAll rebuilds the same URI for every id up
 * to the cap, cancels any alarm still pending for it, clears shown notifications and restarts the
 * id counter at zero.
 */
#region Includes

using System;

using UnityEngine;

#endregion

namespace ElneRex
{
public sealed class LocalNotificationAgent
{
	#region classConstants

    /// <summary>
    /// Runs once before the first use of the class; if a Java lookup here throws, every later use
    /// of the class fails with a type initialization error.
    /// </summary>
    static LocalNotificationAgent()
    {
        systemClass = new AndroidJavaClass("java.lang.System");
        pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
        uriClass = new AndroidJavaClass("android.net.Uri");
        receiverClass = RalsaTro_AndroidJava.NewAndroidJavaClass("com.elnerex.notifications.Receiver");

        // The key names come from the receiver's static fields, so the extras written by Schedule
        // use the Java side's keys rather than copies kept here.
        ID_EXTRA = receiverClass.GetStatic<string>("ID_EXTRA");
        TITLE_EXTRA = receiverClass.GetStatic<string>("TITLE_EXTRA");
        TEXT_EXTRA = receiverClass.GetStatic<string>("TEXT_EXTRA");
    }

	#region flags

	private static readonly int FLAG_CANCEL_CURRENT = 0x10000000;

	private static readonly int FLAG_NO_CREATE = 0x20000000;

	private static readonly int FLAG_ONE_SHOT = 0x40000000;

	#endregion

	#region classConstants

	/// <summary>
	/// Ids run from 0 to 255: Schedule throws on the 257th successful request unless CancelAll runs
	/// first, and CancelAll scans exactly this range.
	/// </summary>
	private static readonly int maxNotifications = 256;

	/// <summary>
	/// Held only in memory, so it starts at 0 whenever the class is loaded; it counts only
	/// schedules that reached the alarm service.
	/// </summary>
	private static int nextNotificationId = 0;

	#endregion

	#region Cached java objects.

	private static readonly AndroidJavaClass systemClass;

	private static readonly AndroidJavaClass pendingIntentClass;

	private static readonly AndroidJavaClass uriClass;

	private static readonly AndroidJavaClass receiverClass;

	#endregion

	#region Cached reflection strings.

	private static string ID_EXTRA;

	private static string TITLE_EXTRA;

	private static string TEXT_EXTRA;

	#endregion

	#endregion

	#region Methods.

	public static void CancelAll()
	{
        AndroidJavaObject context = RalsaTro_AndroidJava.GetCurrentActivity();

		AndroidJavaObject alarmManager;
        AndroidJavaObject notificationManager;
        getServices(context, out alarmManager, out notificationManager);

		if (alarmManager != null)
		{
            AndroidJavaObject modelIntent = makeModelIntent(context);

			for (int notificationId = 0; notificationId < maxNotifications; ++notificationId)
			{
				// One intent is reused and only its URI is swapped, since the URI is what tells
				// the pending intents apart.
				setIntentUri(modelIntent, notificationId);

                // With the no-create flag this only looks up an existing pending intent and
                // returns null for an id that has none.
                AndroidJavaObject broadcast = getBroadcast(context, modelIntent, true);
				
				if (broadcast != null)
				{
					alarmManager.Call("cancel", broadcast);
				}
			}
		}

		if (notificationManager != null)
		{
			// Removes notifications already posted, which cancelling the alarms alone does not do.
			notificationManager.Call("cancelAll");
		}

		nextNotificationId = 0;
	}

	public static void Schedule(LocalNotification notification)
	{
        AndroidJavaObject context = RalsaTro_AndroidJava.GetCurrentActivity();

        AndroidJavaObject alarmManager;
        AndroidJavaObject notificationManager;
        getServices(context, out alarmManager, out notificationManager);

        // The cap is checked before the service null test, so reaching it throws even when the
        // services are unavailable.
        if (nextNotificationId == maxNotifications)
        {
            throw new System.Exception("More local notifications set up than anticipated");
        }

		// If either service is missing, nothing is scheduled and the id is not consumed.
		if (alarmManager != null && notificationManager != null)
		{
			// We make one intent for this Notification and set its data URI to something unique

            AndroidJavaObject intent = makeModelIntent(context);

			setIntentUri(intent, nextNotificationId);

			// The id travels both in the data URI and as an extra.
			intent.Call<AndroidJavaObject>("putExtra", ID_EXTRA, nextNotificationId);
			intent.Call<AndroidJavaObject>("putExtra", TITLE_EXTRA, Application.productName);
			intent.Call<AndroidJavaObject>("putExtra", TEXT_EXTRA, notification.alertBody);

			// Convert our C# DateTime fireDate into a Java epoch and
			// get back a PendingIntent which our alarmManager will give the C# pointer to

            long fireDate = convertFireDate(notification.fireDate);
            // The cancel-current flag replaces any pending intent already held for the same URI
            // instead of keeping its old extras.
            AndroidJavaObject broadcast = getBroadcast(context, intent, false);
			
            alarmManager.Call("set", 1, fireDate, broadcast);

			nextNotificationId++;
		}
	}
	
	/// <summary>
	/// Both outputs are whatever getSystemService returns for these names and may be null, which
	/// both callers check.
	/// </summary>
	private static void getServices(AndroidJavaObject context, out AndroidJavaObject alarmManager, out AndroidJavaObject notificationManager)
	{
        alarmManager = context.Call<AndroidJavaObject>("getSystemService", "alarm");
        notificationManager = context.Call<AndroidJavaObject>("getSystemService", "notification");
	}
	
	private static AndroidJavaObject makeModelIntent(AndroidJavaObject context)
	{
		return new AndroidJavaObject("android.content.Intent", context, receiverClass);
	}

	/// <summary>
	/// Builds a URI of the form notify:&lt;id&gt;, e.g. notify:7; Android compares intents by data
	/// but not by extras, so this keeps each id's pending intent separate while the request code
	/// stays 0.
	/// </summary>
	private static void setIntentUri(AndroidJavaObject intent, int notificationId)
	{
        AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromParts", "notify", notificationId.ToString(), null);

		intent.Call<AndroidJavaObject>("setData", uri);
	}
	
	private static AndroidJavaObject getBroadcast(AndroidJavaObject context, AndroidJavaObject intent, bool cancelling)
	{
		// Cancelling gives one-shot plus no-create; scheduling gives one-shot plus cancel-current.
		int flags = FLAG_ONE_SHOT | (cancelling ? FLAG_NO_CREATE : FLAG_CANCEL_CURRENT);

        AndroidJavaObject broadcast = null;

        // A Java-side exception propagates; any other exception is swallowed and the method
        // returns null.
        try
        {
            broadcast = pendingIntentClass.CallStatic<AndroidJavaObject>("getBroadcast", context, 0, intent, flags);
        }
        catch (Exception e)
        {
            if (e is AndroidJavaException)
            {
                throw;
            }
        }

		return broadcast;
	}
	
	/// <summary>
	/// Adds the time left until the local fireDate to the device's epoch clock; e.g. a fireDate 10
	/// minutes away adds 600000 ms to currentTimeMillis, while a past fireDate yields a time before
	/// now.
	/// </summary>
	private static long convertFireDate(DateTime fireDate)
	{
		TimeSpan epochTimeLeft = (fireDate - DateTime.Now.ToLocalTime());

         long currentAbsoluteUTCAndroidEpoch = systemClass.CallStatic<long>("currentTimeMillis");

        long milliSecondsUntilLocalFireDate = (long) epochTimeLeft.TotalMilliseconds;

		return currentAbsoluteUTCAndroidEpoch + milliSecondsUntilLocalFireDate;
	}
	
	#endregion
}
}
