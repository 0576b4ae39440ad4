/*
 * A scene-persistent MonoBehaviour serves as the global access point to the game's managers and
 * owns display quality. Inspector-assigned references sit beside lazily fetched singletons, each
 * cached on the first read of its property through that type's GetInstance. Awake seeds the random
 * generator, records the startup resolution, restores or defaults the saved quality level, creates
 * the rate-me manager and publishes itself as the static instance. Start then initialises that
 * manager. Quality changes go through SetQualityLevel, which applies the Unity quality tier,
 * rescales the resolution from the recorded original, sets the frame rate and persists the level.
 */
using UnityEngine;
using ElneRex;
using ElneRex.FFSocial;
using ElneRex.Store;
using ElneRex.RemoteData;
using ElneRex.SaveData;
using ElneRex.UI;

public class cMasterManager : MonoBehaviour {

	/// <summary>
	/// Assigned at the end of Awake, so GetInstance returns null before then; a later instance's
	/// Awake would overwrite it.
	/// </summary>
	private static cMasterManager	m_Instance;

	//  Manager References
	public cUIManager 		m_UIManager;
	public cGameManager 		m_GameManager;
	public cInputManager 		m_InputManager;
	public cPitchManager 		m_PitchManager;
	public cLockerManager 		m_LockerManager;
	public cPlayerManager 		m_PlayerManager;
	public cCameraManager		m_CameraManager;
	public cVideoAdsManager		m_VideoAdsManager;
	public cFreeGiftManager		m_FreeGiftManager;
	public cCharacterManager	m_CharacterManager;
	public cJumbotronManager	m_JumbotronManager;
	public cTweakablesManager	m_TweakablesManager;
	public cDifficultyManager	m_DifficultyManager;
	public cCollectionSetManager m_CollectionSetManager;

	private cAnalyticsManager	m_PrivateAnalyticsManager;
	/// <summary>
	/// The cached field is filled on first read; if GetInstance returns null, each later read calls
	/// it again until a value arrives. The other lazy properties below follow the same pattern.
	/// </summary>
	public cAnalyticsManager m_AnalyticsManager 
	{
		get
		{
			if( m_PrivateAnalyticsManager == null )
			{
				m_PrivateAnalyticsManager = cAnalyticsManager.GetInstance();
			}
			return m_PrivateAnalyticsManager;
		}
	}

	private cSaveDataComponent_Stats	m_PrivateStatsSave;
	public cSaveDataComponent_Stats m_SaveDataStats 
	{
		get 
		{
			if( m_PrivateStatsSave == null )
				m_PrivateStatsSave = cSaveDataComponent_Stats.GetInstance();

			return m_PrivateStatsSave;
		}
	}

	private cSaveDataComponent_Player	m_PrivatePlayerSave;
	public cSaveDataComponent_Player m_SaveDataPlayer 
	{
		get { if( m_PrivatePlayerSave == null ) m_PrivatePlayerSave = cSaveDataComponent_Player.GetInstance(); return m_PrivatePlayerSave; }
	}

	private cFatStoreManager				m_PrivateStoreManager;
	public cFatStoreManager m_StoreManager 
	{
		get 
		{
			if( m_PrivateStoreManager == null )
				m_PrivateStoreManager = cFatStoreManager.GetInstance();
			
			return m_PrivateStoreManager;
		}
	}

	private cUIBackButtonManager			m_PrivateBackButtonManager;
	public cUIBackButtonManager m_BackButtonManager 
	{
		get 
		{
			if( m_PrivateBackButtonManager == null )
				m_PrivateBackButtonManager = cUIBackButtonManager.GetInstance();
			
			return m_PrivateBackButtonManager;
		}
	}

	private cSocialPlayerManager			m_PrivateSocialManager;
	public cSocialPlayerManager m_SocialManager 
	{
		get 
		{
			if( m_PrivateSocialManager == null )
				m_PrivateSocialManager = cSocialPlayerManager.GetInstance();
			
			return m_PrivateSocialManager;
		}
	}

	private cGameCenterManager				m_PrivateGameCenterManager;
	public cGameCenterManager m_GameCenterManager 
	{
		get 
		{
			if( m_PrivateGameCenterManager == null )
				m_PrivateGameCenterManager = cGameCenterManager.GetInstance();
			
			return m_PrivateGameCenterManager;
		}
	}

	private cRemoteDataManager				m_PrivateRemoteDataManager;
	private cUserNotificationManager		m_PrivateNotificationManager;

	private cGoogleServicesManager			m_PrivateGoogleServicesManager;
	public cGoogleServicesManager m_GoogleServicesManager 
	{
		get 
		{
			if( m_PrivateGoogleServicesManager == null )
				m_PrivateGoogleServicesManager = cGoogleServicesManager.GetInstance();
			
			return m_PrivateGoogleServicesManager;
		}
	}

	private cSaveDataComponent_Achievements	m_PrivateAchievements;
	public cSaveDataComponent_Achievements m_Achievements 
	{
		get 
		{
			if( m_PrivateAchievements == null )
				m_PrivateAchievements = cSaveDataComponent_Achievements.GetInstance();
			
			return m_PrivateAchievements;
		}
	}

	public cRateMeManager m_RateMeManager;

	public cRemoteDataManager m_RemoteDataManager 
	{
		get 
		{
			if( m_PrivateRemoteDataManager == null )
				m_PrivateRemoteDataManager = cRemoteDataManager.GetInstance();
			
			return m_PrivateRemoteDataManager;
		}
	}

	public cUserNotificationManager m_NotificationManager 
	{
		get 
		{
			if( m_PrivateNotificationManager == null )
				m_PrivateNotificationManager = cUserNotificationManager.GetInstance();

			return m_PrivateNotificationManager;
		}
	}

	public enum eQuality
	{
		LOW,
		MEDIUM,
		HIGH
	}

	/// <summary>
	/// Both branches in Awake call SetQualityLevel, so this initial HIGH is replaced before any
	/// other code can read it.
	/// </summary>
	private eQuality m_CurrentQuality = eQuality.HIGH;

	private enum eQualitySettings
	{
		// iOS
		IOS_LOW,
		IOS_MEDIUM,
		IOS_HIGH,

		// Android
		ANDROID_LOW,
		ANDROID_MEDIUM,
		ANDROID_HIGH,
	}

	/// <summary>
	/// Captured once in Awake, before any quality change, so every rescale starts from the native
	/// resolution instead of compounding on an already reduced one.
	/// </summary>
	private Resolution m_OriginalResolution;

	void Awake() 
	{
		// Only the millisecond part of the clock is used, so there are at most 1000 distinct
		// seeds.
		Random.InitState( System.DateTime.Now.Millisecond );
		m_OriginalResolution = Screen.currentResolution;

		if( PlayerPrefs.HasKey( "prefs_key_quality_level" ) == false )
		{
			SetupDefaultQuality();
		}
		else
		{
			// The clamp maps any stored integer outside 0..2 onto a valid eQuality value, so a
			// corrupted pref cannot yield an undefined enum.
			SetQualityLevel( (cMasterManager.eQuality)Mathf.Clamp(
				PlayerPrefs.GetInt( "prefs_key_quality_level" ), 0, (int)eQuality.HIGH ) );
		}

		//	Create RateMeManager
		m_RateMeManager = new cRateMeManager();

		DontDestroyOnLoad(this.gameObject);
		m_Instance = this;
	}

	void Start( ) 
	{
		// Start runs after Awake, so m_RateMeManager has already been created here.
		m_RateMeManager.InitialiseOnStart();
		Input.multiTouchEnabled = false;
	}

	public static cMasterManager GetInstance( )
	{
		return m_Instance;
	}

	/// <summary>
	/// Returns true only when the player has completed at least the configured number of runs, has
	/// not disabled adverts in settings, holds a "remove_adverts_01" balance of exactly 0, and the
	/// ad framework reports a block time of 0 or less. For example, with 5 runs, a threshold of 3,
	/// no setting, a balance of 0 and a block time of 0, it returns true.
	/// </summary>
	public bool ShouldShowAdverts()
	{
		int completedRunCount = GetInstance().m_SaveDataStats.GetNumberOfCompletedRuns();
		int minimumNumberOfRuns = GetInstance().m_TweakablesManager.m_nNumberOfRunsBeforeFirstInterstitial;

		if( completedRunCount < minimumNumberOfRuns )
			return false;

		bool playerOwnsNoAdverts  = m_SaveDataPlayer.GetSaveData().GetPlayerSetting( cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS );
		int playerOwnsNoAdverts2 = -1;

		if ( playerOwnsNoAdverts == false ) 
		{
			playerOwnsNoAdverts2 = m_StoreManager.GetItemBalance( "remove_adverts_01" );
			if( playerOwnsNoAdverts2 == 0 )
			{
				int blockTime = AdFrameworkInterface.GetInstance().GetInterstitialBlockTime();
				return blockTime <= 0;
			}
		}

		return false;
	}

	private void SetupDefaultQuality()
	{
		SetQualityLevel( eQuality.MEDIUM );
	}

	public eQuality GetQualityLevel()
	{
		return m_CurrentQuality;
	}

	public void SetQualityLevel( eQuality newQuality )
	{
		m_CurrentQuality = newQuality;
		// The enum value is used directly as Unity's quality index, so the project's quality tiers
		// must be ordered LOW, MEDIUM, HIGH at indices 0 to 2.
		QualitySettings.SetQualityLevel( (int)newQuality );
		ChangeResolutionBasedOnQuality();

		// LOW targets 30 fps, and MEDIUM and HIGH target 60.
		if( newQuality != eQuality.LOW )
		{
			Application.targetFrameRate = 60;
		}
		else
		{
			Application.targetFrameRate = 30;
		}

		// Saved immediately so that the next Awake restores this level.
		PlayerPrefs.SetInt( "prefs_key_quality_level", (int)newQuality );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Widths from 1081 to 2159 are scaled by 0.75, widths of 2160 or more are halved, and quality
	/// then applies a further factor. For example, 1440x2560 becomes 1080x1920, and at MEDIUM it
	/// becomes 810x1440. Likewise, 2160x3840 is halved to 1080x1920, and at LOW it becomes 540x960.
	/// </summary>
	private void ChangeResolutionBasedOnQuality()
	{
		Resolution newResolution = m_OriginalResolution;

		if( newResolution.width > 1080 )
		{
			int resolutionFactor = newResolution.width / 1080;
			if( resolutionFactor == 1 )
			{
				// Change to 0.75 scale
				newResolution.width = (int)(newResolution.width * 0.75f);
				newResolution.height = (int)(newResolution.height * 0.75f);
			}
			else
			{
				// Tried creating a loop, but because Screen resolution must be an integer, 
				// this breaks the chain
				newResolution.width /= 2;
				newResolution.height /= 2;
			}
		}

		// HIGH keeps the size from the step above, with no further reduction.
		if( m_CurrentQuality == eQuality.MEDIUM )
		{
			// Reduce by 0.75 again
			newResolution.width = (int)(newResolution.width * 0.75f);
			newResolution.height = (int)(newResolution.height * 0.75f);
		}
		else if( m_CurrentQuality == eQuality.LOW )
		{
			// Halve the resolution
			newResolution.width /= 2;
			newResolution.height /= 2;
		}
		
		// The third argument requests fullscreen.
		Screen.SetResolution( newResolution.width, newResolution.height, true );
	}
}
