namespace ElneRex
{
using UnityEngine;

/// <summary>
/// Game-specific rules that decide when a notification prompt may be shown.
/// </summary>
public abstract class cLocalNotificationManagerRules : MonoBehaviour
{
	// Need to Create this script if there are notifications to show
    public abstract void SetupRules();

	// Source for Action time is first schedule for any none parent action
	public abstract bool PassRulesForFirstRequest();

	// Source for request is for re-schedule actions, something gone wrong by setting the first one, if it exist
	public abstract bool PassRulesForReRequest();
}
}
