using UnityEngine;

/// <summary>
/// Decides when the in-game "rate me" page may open and handles the player's answer. Created by
/// cMasterManager; the counts it needs are kept in PlayerPrefs.
/// </summary>
public class cRateMeManager
{
	/// <summary>
	/// The rules for asking: enough app launches, enough runs since the last ask, enough runs this
	/// session, and a good moment (a level completed, a new best, a locker won) since the last
	/// chance to ask.
	/// </summary>
	public class cRateMeRules
	{
		private bool m_bHasPassedAdditionalConditions = false;

		/// <summary>
		/// True marks a good moment to ask; false (e.g. a lost locker game) takes it back.
		/// </summary>
		public void SetHasPassedAdditionalConditions( bool bPassed )
		{
			m_bHasPassedAdditionalConditions = bPassed;
		}

		public void ClearConditions()
		{
			m_bHasPassedAdditionalConditions = false;
		}

		public bool PassRules()
		{
			cTweakablesManager tweakables = cMasterManager.GetInstance().m_TweakablesManager;

			if( PlayerPrefs.GetInt( PREFS_RATE_ME_BOOT_COUNT, 0 ) < tweakables.m_RateMeBootAppTimes )
				return false;

			if( PlayerPrefs.GetInt( cGlobalData.PREFS_RATE_ME_TIMES_PLAYED, 0 ) < tweakables.m_NumberOfRunsForRateMe )
				return false;

			if( PlayerPrefs.GetInt( cGlobalData.PREFS_KEY_RUNS_PER_SESSION, 0 ) < tweakables.m_RateMeGamesWithinSession )
				return false;

			return m_bHasPassedAdditionalConditions;
		}
	}

	private const string PREFS_RATE_ME_BOOT_COUNT = "prefs_rate_me_boot_count";
	private const string PREFS_RATE_ME_RATING_GIVEN = "prefs_rate_me_rating_given";

	private cRateMeRules m_RateMeRules = new cRateMeRules();

	/// <summary>
	/// Counts this launch of the app.
	/// </summary>
	public void InitialiseOnStart()
	{
		PlayerPrefs.SetInt( PREFS_RATE_ME_BOOT_COUNT, PlayerPrefs.GetInt( PREFS_RATE_ME_BOOT_COUNT, 0 ) + 1 );
		PlayerPrefs.Save();
	}

	public cRateMeRules GetRateMeRules()
	{
		return m_RateMeRules;
	}

	/// <summary>
	/// Only asks; the conditions are kept.
	/// </summary>
	public bool CanShowRateMePopup()
	{
		return !HasRatingBeenGiven() && m_RateMeRules.PassRules();
	}

	/// <summary>
	/// The good moment is used up either way, so the next ask needs a new one.
	/// </summary>
	public bool TryShowRateMePopupAndClearConditions()
	{
		bool bShow = CanShowRateMePopup();
		m_RateMeRules.ClearConditions();
		return bShow;
	}

	/// <summary>
	/// The player is never asked again and is sent to the game's store page.
	/// </summary>
	public void PlayerResponse_DoRateMe()
	{
		PlayerPrefs.SetInt( PREFS_RATE_ME_RATING_GIVEN, 1 );
		PlayerPrefs.Save();

		Application.OpenURL( "market://details?id=" + Application.identifier );
	}

	/// <summary>
	/// "Later": the runs are counted again from zero before the next ask.
	/// </summary>
	public void PlayerResponse_DontRateMe()
	{
		PlayerPrefs.SetInt( cGlobalData.PREFS_RATE_ME_TIMES_PLAYED, 0 );
		PlayerPrefs.Save();
	}

	public bool HasRatingBeenGiven()
	{
		return PlayerPrefs.GetInt( PREFS_RATE_ME_RATING_GIVEN, 0 ) == 1;
	}
}
