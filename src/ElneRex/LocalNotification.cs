/*
 * Holds one notification's data; LocalNotificationAgent.Schedule reads only alertBody and
 * fireDate.
 */
namespace ElneRex
{
public class LocalNotification
{
	public string alertAction;

	public string alertBody;

	public string alertLaunchImage;

	public int applicationIconBadgeNumber;

	public System.DateTime fireDate;

	public string soundName;
}
}
