// Stands in for ElneRex's FFSocial plug-in (cNativeSocial, cNativeSocialManager): picks the platform agent; this is the Android build, so it is Google Play.
using System;

namespace ElneRex.FFSocial
{
	public static class cNativeSocial
	{
		public static bool AgentSet { get { return Agent != null; } }

		public static NativeSocialAgent Agent { get { return cGoogleServicesManager.GetInstance(); } }
	}

	public static class cNativeSocialManager
	{
		public static event Action OnFirstEverAuthenticatedSuccess;

		internal static void FirstEverAuthenticatedSuccess()
		{
			if (OnFirstEverAuthenticatedSuccess != null)
				OnFirstEverAuthenticatedSuccess();
		}
	}
}
