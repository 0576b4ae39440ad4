/*
 * Turns a Unity UI Button into an identified game action: each instance carries an eButton id, and
 * every click is routed through ButtonPressed, which switches on that id. While the object is
 * enabled, a button can also register with the back-button manager, so a hardware back press runs
 * the same handler. ButtonPressed first drops the press if ads, the message manager or a game
 * transition are busy. Only then does it give feedback, reset input and dispatch. The branches
 * drive shared singletons reached through cMasterManager: page show and hide, game state changes,
 * save data settings, PlayerPrefs tutorial keys, video ads, the store and analytics.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ElneRex;
using ElneRex.UI;
using ElneRex.SaveData;
using ElneRex.RemoteData;
using ElneRex.FFSocial;
using ElneRex.Store;


/// <summary>
/// The back-button contract is BackButtonPressed, which reports whether this button consumed the
/// press.
/// </summary>
public class cButton : MonoBehaviour, IUIBackButtonListener
{
	/// <summary>
	/// Unity stores enum fields by numeric value, so inserting a member ahead of existing ones
	/// would shift what every serialized m_Button points at. New members belong just before COUNT.
	/// </summary>
	public enum eButton {NOT_SET, GAME_RESULT_SHARE, SHARE_CHARACTER_SHARE, FB_INVITE, FB_LIKE_BUTTON, FF_MESSAGE_OK, FF_MESSAGE_CLOSE, RATE_ME_SCREEN_OK, RATE_ME_SCREEN_LATER,
						ALLOW_NOTIFICATIONS_OK, ALLOW_NOTIFICATIONS_LATER, TOGGLE_REPLAY_KIT, TOGGLE_MUSIC, TOGGLE_SFX, SETTINGS_SCREEN_ENTER, SETTINGS_SCREEN_LEAVE, 
						CREDITS_SCREEN_ENTER, CREDITS_SCREEN_LEAVE, NATIVE_SERVICE_LOGIN, SHOW_LEADERBOARDS, SHARE_CHARACTER_LEAVE, VIEW_ACHIEVEMENTS, QUALITY_SETTINGS_ENTER, QUALITY_SETTINGS_LEAVE,
						WATCH_ADS_NO_THANKS, WATCH_ADS_WATCH_AD, WATCH_ADS_REMOVE, REMOVE_ADS_BACK, TITLE_SCREEN_PLAY, FREE_GIFT_ENTER, FREE_GIFT_LEAVE, CHARACTER_SELECT_ENTER, CHARACTER_SELECT_LEAVE, 
						RESULTS_SCREEN_PLAY, LOCKERS_CONTINUE, LOCKERS_WATCH_AD, FREE_GIFT_DOUBLE_REWARD, COLLECTION_SETS_ENTER, COLLECTION_SETS_LEAVE, CONTINUE_WATCH_AD, CONTINUE_LEAVE, CHARACTER_SELECT_LEAVE_ACCEPT,
						CHARACTER_SELECT_LEAVE_CANCEL, CHARACTER_SELECT_PURCHASE_CHARACTER, CHARACTER_SELECT_PURCHASE_BAT, CHARACTER_SELECT_PURCHASE_BALL, TITLE_SCREEN_FREE_COINS,
						COIN_DISPLAY_WATCH_AD_FOR_COINS, RESOTRE_PURCHASES,  REMOVE_ADS_NO_THANKS, TITLE_REMOVE_ADS, BASEBALL_TUTORIAL_COMPLETE, BASEBALL_TUTORIAL_REPLAY, COLLECTIONS_SCREEN_TUTORIAL_CLOSE, 
						RESULT_SCREEN_BUY_CHARACTER, RESULT_SCREEN_BUY_GOLDEN_BAT, RESULT_SCREEN_BUY_REMOVE_ADS, CHARACTER_SELECT_PURCHASE_SPECIAL_BAT, CANCEL_PURCHASES, COUNT};

	/// <summary>
	/// Chooses the switch branch in ButtonPressed. Left at NOT_SET, a press only logs an error.
	/// </summary>
	public eButton m_Button;
	/// <summary>
	/// Gates both registration with the back-button manager and the handling in BackButtonPressed.
	/// </summary>
	public bool m_RespondToBackButton;
	public bool m_bAccessButtonGlobally;
	[Space]
	public bool m_bNegativePressSound;
	[Header( "TvOS only" )]
	public bool m_bSelectedOnScreenEnter;			// Should this button be selected when we enter the containing page? TvOS Specific.
	public bool m_EnableAutomaticNavigation;		// In conjunction with the Selectable component, should this button recieve focus and respond to buttons pressed events?


	/// <summary>
	/// Filled lazily by Awake or SetInteractable, whichever runs first. SetInteractable can be
	/// called on an object that has not woken yet, so it fetches the component too.
	/// </summary>
	UnityEngine.UI.Button m_ButtonComponent;

	// Use this for initialization
	private void Awake()
	{


		// Cache Components
		if (m_ButtonComponent == null)
			m_ButtonComponent = GetComponent<UnityEngine.UI.Button>();					// Don't bother caching the Rect Transform, this might not exist on every button.

		// Awake runs once per object, so the listener is added once. Adding it in OnEnable instead
		// would stack a duplicate on every re-enable.
		m_ButtonComponent.onClick.AddListener(ButtonPressed);
	}

	/// <summary>
	/// Registration follows the enabled state, so only enabled buttons are candidates for back
	/// presses.
	/// </summary>
	private void OnEnable()
	{
		RegisterBackButton();
	}

	private void OnDisable()
	{
		DeregisterBackButton();
	}

	public void RegisterBackButton()
	{
		// Both register and deregister skip quietly when the back-button manager is not assigned.
		if (m_RespondToBackButton && cMasterManager.GetInstance().m_BackButtonManager != null)
			cMasterManager.GetInstance().m_BackButtonManager.RegisterBackButton(this);
	}

	public void DeregisterBackButton()
	{
		if (m_RespondToBackButton && cMasterManager.GetInstance().m_BackButtonManager != null)
			cMasterManager.GetInstance().m_BackButtonManager.DeRegisterBackButton(this);
	}

	//Interface implementing the cBackButtonManager
	public bool BackButtonPressed()
	{
		// Returning false tells the caller the press was not handled here.
		if (m_RespondToBackButton)
		{
			// Inactive or non-interactable buttons ignore back presses, matching how a disabled
			// Button ignores clicks.
			if (gameObject.activeInHierarchy && m_ButtonComponent.IsInteractable())
			{
				ButtonPressed();
				return true;
			}
		}

		return false;
	}


	public void SetInteractable(bool bInteractable)
	{
		if (m_ButtonComponent == null)
			m_ButtonComponent = GetComponent<UnityEngine.UI.Button>();

		m_ButtonComponent.interactable = bInteractable;
	}

	public void ButtonPressed()
	{

		// Check if ads are active. If so, ignore all UI input
		if (AdFrameworkManager.GetInstance().IsActive())
		{
			return;
		}

		// If the RalsaTro is showing modal dialog boxes of it's own, such as the Rate Me or Allow notifications dialog, don't let any other UI interaction occur.
		if ( FFMessageManager.GetInstance().IsBusy(true) )
		{
			return;
		}

		// Check if game manager is transitioning (starting/ending a game)
		if (cMasterManager.GetInstance().m_GameManager.IsTransitioning())
			return;

		// Do a little satisfying bzzt!
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);

		if (m_bNegativePressSound)
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BUTTON_PRESS_NEGATIVE, null);
		else if(m_Button != eButton.CHARACTER_SELECT_PURCHASE_BALL && m_Button != eButton.CHARACTER_SELECT_PURCHASE_BAT)
			cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BUTTON_PRESS, null);

		// Input is reset before dispatch, so the tap that pressed the button is not also read as
		// game input.
		cMasterManager.GetInstance().m_InputManager.ResetInput();

		switch (m_Button)
		{
			case eButton.NOT_SET:

				// The object name is logged so the misconfigured button can be found in the scene.
				Debug.LogError("Button not set! " + gameObject.name);

				break;

				//START INGAME CASE STATEMENTS

			case eButton.TITLE_SCREEN_PLAY:

				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RUN_STARTING);

				break;

			case eButton.FREE_GIFT_ENTER:

				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_SCREEN);

				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.FREE_GIFT_ENTER);

				break;
			
			case eButton.FREE_GIFT_LEAVE:

				// The gift amount is logged before the key check. Example: with 3 keys and a max
				// of 3, the coin screen is hidden and the locker screen shown while the game state
				// stays as is. With 2 keys, the title state starts instead.
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.FREE_GIFT_SCREEN);

				// Log
				cAnalyticsManager.GetInstance().LogFreeGift(cMasterManager.GetInstance().m_FreeGiftManager.m_nLastRewardAmount);

				//Check if the player has enough keys to open a locker now
				int nCurrentKeyCount = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_locker_keys");
				int nMaxKeyCount = cMasterManager.GetInstance().m_TweakablesManager.m_nMaxStarCount;
				if (nCurrentKeyCount >= nMaxKeyCount)
				{
					cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
					cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.LOCKER_SCREEN);
				}
				else
				{
					cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				}

				break;

			case eButton.CHARACTER_SELECT_ENTER:

				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.CHARACTER_SELECT_DISPLAY);

				break;

			// After hiding results, this uses the same key check as FREE_GIFT_LEAVE. Below the
			// threshold, the player is returned to idle. If a rate-me popup or an interstitial
			// message can show, the title state starts directly; otherwise the title state is
			// reached through StartStateAfterAds with the "Retry" placement.
			case eButton.RESULTS_SCREEN_PLAY:
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);

				cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.GAME_START, null);

				//Check if the player has enough keys to open a locker now
				int nKeyCount = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_locker_keys");
				int nMaxKeys = cMasterManager.GetInstance().m_TweakablesManager.m_nMaxStarCount;
				if (nKeyCount >= nMaxKeys)
				{
					cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
					cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.LOCKER_SCREEN);
				}
				else
				{
					cMasterManager.GetInstance().m_PlayerManager.PlayGameToTitleIdle();

					if (cMasterManager.GetInstance().m_RateMeManager.CanShowRateMePopup() || FFMessageManager.GetInstance().CanShowInterstitial(false))
					{
						cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
					}
					else
					{
						cMasterManager.GetInstance().m_GameManager.StartStateAfterAds("Retry",
															cGameManager.eState.TITLE_SCREEN);
					}
				}
				break;


			//START SETTINGS CASE STATEMENTS
			case eButton.SETTINGS_SCREEN_ENTER:
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.GOOGLE_SETTINGS);

				break;

			case eButton.SETTINGS_SCREEN_LEAVE:
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);

				// Do graphics setting check
				int nCurrentQualitySetting = (int)cMasterManager.GetInstance().GetQualityLevel();
				// The slider value is cast to int and -1 is skipped as no value. Example: current
				// 2 and slider 1 calls SetQualityLevel(1); slider 2 or -1 changes nothing.
				int	nNewQualitySetting = (int)cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.GOOGLE_SETTINGS).TryGetSlider(cSlider.eSlider.GRAPHICS_QUALITY).GetSliderValue();

				if (nNewQualitySetting != -1 && nCurrentQualitySetting != nNewQualitySetting)
				{
					cMasterManager.GetInstance().SetQualityLevel((cMasterManager.eQuality)nNewQualitySetting);
				}


				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.GOOGLE_SETTINGS);

				break;

			case eButton.TOGGLE_REPLAY_KIT:
				// Does nothing when ReplayKit is unavailable. Otherwise it stops a running
				// recording only if the feature was enabled, then flips the saved setting.
				if(RalsaTro.GetInstance().IsReplayKitAvailable())
				{
					bool bReplayKitState = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT);

					if(bReplayKitState && RalsaTro.GetInstance().IsReplayKitRecording())
					{
						RalsaTro.GetInstance().ReplayKitStopRecording();
					}

					cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT, !bReplayKitState);
				}

				break;

			case eButton.TOGGLE_MUSIC:
				// The setting stores "disabled", so the value read before flipping equals the new
				// enabled state. Example: read true, save false, ToggleMusicGlobal(true).
				bool bMusicState = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO);

				cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO, !bMusicState);

				cAudioManager.GetInstance().ToggleMusicGlobal(bMusicState);

				break;

			case eButton.TOGGLE_SFX:
				// Same flip as music: the pre-flip "disabled" value is passed as the new enabled
				// state.
				bool bAudioState = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX);

				cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX, !bAudioState);

				cAudioManager.GetInstance().ToggleSoundsGlobal(bAudioState);

				break;
			//END SETTINGS CASE STATEMENTS


			//START CREDITS CASE STATEMENTS
			case eButton.CREDITS_SCREEN_ENTER:
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.GOOGLE_SETTINGS);
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CREDITS_SCREEN);
				break;

			case eButton.CREDITS_SCREEN_LEAVE:
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CREDITS_SCREEN);
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.GOOGLE_SETTINGS);
				break;
			//END CREDITS CASE STATEMENTS

			//START SOCIAL BUTTONS
			case eButton.NATIVE_SERVICE_LOGIN:
                // Acts as a toggle, using the agent's current login state to choose log out or log
                // in.
                if (cNativeSocial.Agent.IsLoggedIn())
                {
                    cNativeSocial.Agent.DoLogOutButtonAction();
                }
                else
                {
                    cNativeSocial.Agent.DoLogInButtonAction();
                }
				break;

			case eButton.VIEW_ACHIEVEMENTS:

                cNativeSocial.Agent.ShowAchievements();
                
				break;

			case eButton.SHOW_LEADERBOARDS:

                // "Main" is the leaderboard identifier passed to the agent.
                cNativeSocial.Agent.ShowLeaderboard("Main");

				break;

			case eButton.ALLOW_NOTIFICATIONS_LATER:
				cMasterManager.GetInstance().m_NotificationManager.PlayerResponse_DenyNotifications();

				// Both notification answers record the response, return to the title state and
				// hide the prompt.
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN);
					
				break;

			case eButton.ALLOW_NOTIFICATIONS_OK:
				cMasterManager.GetInstance().m_NotificationManager.PlayerResponse_AllowNotifications();

				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);

				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN);

				break;
			
			case eButton.RATE_ME_SCREEN_OK:
			case eButton.RATE_ME_SCREEN_LATER:
				// The two rate-me answers share a case and differ only in the response call. Both
				// then restore title screen interactivity and hide the popup.
				if (m_Button == eButton.RATE_ME_SCREEN_OK)
					cMasterManager.GetInstance().m_RateMeManager.PlayerResponse_DoRateMe();
				else
					cMasterManager.GetInstance().m_RateMeManager.PlayerResponse_DontRateMe();

				
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.TITLE_SCREEN).SetButtonsInteractable(true);
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.RATE_ME_SCREEN);
				break;

			case eButton.FF_MESSAGE_CLOSE:
				FFMessageManager.GetInstance().MessageClosed();
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
				break;

			case eButton.FF_MESSAGE_OK:
				// The message is marked closed before its contents are read. The link is opened
				// only when the URL is non-empty.
				FFMessageManager.GetInstance().MessageClosed();

				string szTitle = String.Empty;
				string szMessage = String.Empty;
				string szURL = String.Empty;

				cRemoteDataManager.GetInstance().GetFFMessageContents(out szTitle, out szMessage, out szURL);

				if (!String.IsNullOrEmpty(szURL))
				{
					Application.OpenURL(szURL);
				}

				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
				break;

			case eButton.FB_LIKE_BUTTON:
				// The liked flag is saved as soon as the button is pressed, before the page opens.
				cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_LIKED_FB_PAGE, true);

				Application.OpenURL("https://www.facebook.com/elnerexgames");
				break;

			case eButton.GAME_RESULT_SHARE:
				// The button id is passed so the screenshot helper on the UI camera knows which
				// share produced the capture.
				cMasterManager.GetInstance().m_UIManager.m_UICamera.GetComponent<cScreenShotHelper>().TakeScreenshot(eButton.GAME_RESULT_SHARE);

				break;

			case eButton.SHARE_CHARACTER_SHARE:
				cMasterManager.GetInstance().m_UIManager.m_UICamera.GetComponent<cScreenShotHelper>().TakeScreenshot(eButton.SHARE_CHARACTER_SHARE);

				break;

			case eButton.SHARE_CHARACTER_LEAVE:

				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_WON_SCREEN);

				// Returns to the character select page if the game is in that state; any other
				// state goes to the title.
				if (cMasterManager.GetInstance().m_GameManager.m_State == cGameManager.eState.CHARACTER_SELECT_DISPLAY)
					cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_SELECT_SCREEN);
				else
					cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);

				break;
			//END SOCIAL BUTTONS

			//START WATCH_ADS_SCREEN BUTTONS
			case eButton.WATCH_ADS_WATCH_AD:
				// Requests the ad that disables ads, naming the follow-on state and the page it
				// was launched from.
				cMasterManager.GetInstance().m_VideoAdsManager.AttemptToWatchVideo(cVideoAdsManager.eAdType.DISABLE_ADS, cGameManager.eState.ADS_FOLLOW_ON_STATE, cPage.ePage.DISABLE_ADS_SCREEN);
				break;

			case eButton.WATCH_ADS_NO_THANKS:
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON);
				cAnalyticsManager.GetInstance().LogAdvertRemovalScreen(cAnalyticsManager.eAdvertRemoval.Enable);
				break;

            case eButton.FREE_GIFT_DOUBLE_REWARD:
                cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.FREE_GIFT_SCREEN).SetButtonsInteractable(false);
                // Making the page's buttons non-interactable stops a second click or back press
                // from starting another attempt. The current state is passed as the follow-on, so
                // the state is unchanged.
                cMasterManager.GetInstance().m_VideoAdsManager.AttemptToWatchVideo( cVideoAdsManager.eAdType.FREE_GIFT_DOUBLE_REWARD, cMasterManager.GetInstance().m_GameManager.m_State, cPage.ePage.NOT_SET);
                break;

			case eButton.WATCH_ADS_REMOVE:
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.DISABLE_ADS_SCREEN);
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.REMOVE_ADS_POPUP);
				break;
			//END WATCH_ADS_SCREEN BUTTONS

			//START REMOVE_ADS_SCREEN BUTTONS
			case eButton.REMOVE_ADS_BACK:
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.REMOVE_ADS_SCREEN);
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.REMOVE_ADS_LEAVE);
				break;
			//END REMOVE_ADS_SCREEN BUTTONS

			//START LOCKER_OPEN_SCREEN BUTTONS
			case eButton.LOCKERS_WATCH_AD:
				// Locker ad handling is delegated entirely to the locker manager.
				cMasterManager.GetInstance().m_LockerManager.AttemptToWatchVideo();

				break;

			case eButton.LOCKERS_CONTINUE:
				

				// Locker effects are hidden before the page closes and the title state starts.
				cMasterManager.GetInstance().m_LockerManager.HideLockerOpenEffects();
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.LOCKER_SCREEN);
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
				break;

			case eButton.COLLECTION_SETS_ENTER:
				cAnalyticsManager.eExtendedFTUE nExtendedFtue = cAnalyticsManager.eExtendedFTUE.MANUAL;

				// GetInt returns 0 when the key is missing. Only 1 counts as the tutorial path; 0,
				// or the 2 written when the tutorial is closed, logs MANUAL.
				if(PlayerPrefs.GetInt("prefs_tutorial_collection_sets") == 1)
				{
					nExtendedFtue = cAnalyticsManager.eExtendedFTUE.TUTORIAL;
				}

				cMasterManager.GetInstance().m_AnalyticsManager.LogExtendedFTUE(cAnalyticsManager.eFTUE.COLLECTION_SETS_ENTER, nExtendedFtue);
				cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.COLLECTION_SETS_ENTER);
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COLLECTIONS_SCREEN);

                // Container buttons are locked on both entering and leaving the collections
                // screen.
                cMasterManager.GetInstance().m_CollectionSetManager.LockCollectionSetContainerButtons((true));
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.COLLECTION_SETS);
				break;

			case eButton.COLLECTION_SETS_LEAVE:
                cMasterManager.GetInstance().m_CollectionSetManager.LockCollectionSetContainerButtons((true));
				// Scrolling is stopped and disabled before the page hides, so it does not keep
				// moving once hidden.
				cMasterManager.GetInstance().m_CollectionSetManager.m_CollectionsAutoScroll.SetScrollVelocityZero();
				cMasterManager.GetInstance().m_CollectionSetManager.m_CollectionsAutoScroll.EnableScrolling(cCollectionSetManager.eCollectionSet.DEFAULT, false);
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COLLECTIONS_SCREEN);

				cMasterManager.GetInstance().m_GameManager.StartStateAfterAds("EnvironmentSelect", cGameManager.eState.TITLE_SCREEN);
				break;

			case eButton.CONTINUE_WATCH_AD:
				cAnalyticsManager.GetInstance().LogContinueRunScreen(cAnalyticsManager.eContinueRun.Watch_Video);

				cVideoAdsManager.eAdType nAdType = cVideoAdsManager.eAdType.CONTINUE_GAME;

				cMasterManager.GetInstance().m_VideoAdsManager.AttemptToWatchVideo(nAdType, cGameManager.eState.NONE, cPage.ePage.CONTINUE_SCREEN);
				break;

			case eButton.CONTINUE_LEAVE:
				cAnalyticsManager.GetInstance().LogContinueRunScreen(cAnalyticsManager.eContinueRun.Game_Over);

				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CONTINUE_SCREEN);
				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.GAMEOVER);
				break;

			case eButton.CHARACTER_SELECT_LEAVE:
			case eButton.CHARACTER_SELECT_LEAVE_ACCEPT:
			case eButton.CHARACTER_SELECT_LEAVE_CANCEL:
				// All three leave variants bail out while a purchase is in progress; feedback has
				// already played by this point.
				if (cFatStoreManager.GetInstance().IsAnyPurchaseInProgress())
					return;

				if(m_Button == eButton.CHARACTER_SELECT_LEAVE_ACCEPT)
				{
					// The game is saved and the screen left only when the customization is
					// accepted. On refusal, the screen stays open with the denied handling.
					bool bSuccessfulAccept = cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.OnAcceptCustomization();

					if (bSuccessfulAccept)
					{
						cSaveDataManager.GetInstance().SaveGame();

						cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_SELECT_SCREEN);
						cMasterManager.GetInstance().m_GameManager.StartStateAfterAds("CharacterSelect",
																					  cGameManager.eState.TITLE_SCREEN);
					}
					else
					{
						cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.OnCustomizationDenied();
					}
				}
				else
				{
					// Leave and cancel both discard the customization and go to the title through
					// the ad placement.
					cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.OnDiscardCustomization();

					cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_SELECT_SCREEN);
					cMasterManager.GetInstance().m_GameManager.StartStateAfterAds("CharacterSelect",
																				  cGameManager.eState.TITLE_SCREEN);
				}


				break;

			case eButton.CHARACTER_SELECT_PURCHASE_CHARACTER:
				cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.PurchaseCurrentShownCharacter();
				break;

			case eButton.CHARACTER_SELECT_PURCHASE_BAT:
				cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.PurchaseCurrentShownBat(false);
				break;

			case eButton.CHARACTER_SELECT_PURCHASE_BALL:
				cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.PurchaseCurrentShownBall(false);
				break;


            case eButton.TITLE_SCREEN_FREE_COINS:
            {
                // Free coins come from a rewarded video launched from the title screen and
                // returning to its state.
                cVideoAdsManager.eAdType nFreeCoinType = cVideoAdsManager.eAdType.FREE_COINS;
                cMasterManager.GetInstance().m_VideoAdsManager.AttemptToWatchVideo(nFreeCoinType, cGameManager.eState.TITLE_SCREEN, cPage.ePage.TITLE_SCREEN);
            }
	        break;

			case eButton.COIN_DISPLAY_WATCH_AD_FOR_COINS:
				// Placement of functionality for this button is handled within the cCoinsDisplay code.
				break;

			case eButton.TITLE_REMOVE_ADS:
				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_SCREEN);

				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.REMOVE_ADS_PURCHASE_SCREEN);
				break;

			case eButton.REMOVE_ADS_NO_THANKS:

				cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.REMOVE_ADS_PURCHASE_SCREEN);

				cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.TITLE_SCREEN);

				break;

			case eButton.BASEBALL_TUTORIAL_COMPLETE:
                {



                    // Disabling the tutorial page's buttons first blocks repeat completion presses
                    // while the reward is collected.
                    cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN).SetButtonsInteractable(false);
                    cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.TUTORIAL_COMPLETE);

                    // The just-finished flag is set only when the configured reward is positive.
                    // For example, 50 coins gives true and 0 gives false.
                    cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial = 0;
                    // Is zero, if we have already claimed the reward previously.
                    cMasterManager.GetInstance().m_GameManager.m_bBattingTutorialJustFinished = cMasterManager.GetInstance().m_TweakablesManager.m_nTutorialCompleteCoins > 0 ? true : false;

                    // Saving right away keeps completion recorded even if the app is closed before
                    // the next save.
                    PlayerPrefs.SetInt("prefs_tutorial_batting", 1);
                    PlayerPrefs.Save();

                    cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.CollectTutorialCompleteReward(transform);
                }
                break;

            case eButton.BASEBALL_TUTORIAL_REPLAY:
                {
                    cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.TUTORIAL_REPLAY);

                    // Setting the tutorial value to 1 before RUN_STARTING makes the next run the
                    // batting tutorial again.
                    cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial = 1;

                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                    cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RUN_STARTING);
                }
                break;
            case eButton.COLLECTIONS_SCREEN_TUTORIAL_CLOSE:
                {
                    // Writing 2 marks the collections tutorial closed. That value no longer counts
                    // as the tutorial path when entering collection sets.
                    PlayerPrefs.SetInt("prefs_tutorial_collection_sets", 2);
                    PlayerPrefs.Save();

                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COLLECTION_SET_TUTORIAL_SCREEN);
                    cMasterManager.GetInstance().m_CollectionSetManager.m_CollectionsAutoScroll.SetTutorialFinished();
                }
                break;

			case eButton.RESULT_SCREEN_BUY_CHARACTER:
				// The three result screen purchases are handled entirely by the result screen.
				cMasterManager.GetInstance().m_GameManager.m_ResultScreen.BuyCharacter();
				break;

			case eButton.RESULT_SCREEN_BUY_GOLDEN_BAT:
				cMasterManager.GetInstance().m_GameManager.m_ResultScreen.BuySpecialBat();
				break;

			case eButton.RESULT_SCREEN_BUY_REMOVE_ADS:
				cMasterManager.GetInstance().m_GameManager.m_ResultScreen.BuyRemoveAds();
				break;

			case eButton.CHARACTER_SELECT_PURCHASE_SPECIAL_BAT:
				cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.PurchaseSpecialBat();
				break;

			case eButton.CANCEL_PURCHASES:
				// Delegates to the store manager to cancel pending purchases.
				cFatStoreManager.GetInstance().CancelPurchases();

				break;

			// Ids without a case end here, having already played feedback and reset input.
			default:

				break;
		}
	}


}
