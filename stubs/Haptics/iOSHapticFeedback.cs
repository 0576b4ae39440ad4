// Stands in for the "iOS Haptic Feedback" plug-in (iOSHapticFeedback): it vibrates only on iOS, and this is the Android build, so Trigger does nothing.
public class iOSHapticFeedback
{
	public enum iOSFeedbackType
	{
		SelectionChange,
		ImpactMedium,
		Success,
	}

	public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

	public void Trigger(iOSFeedbackType type)
	{
	}
}
