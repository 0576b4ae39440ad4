/*
 * Runs the game's top-level flow as a state machine. StartState sets m_State and runs one-off
 * entry actions for each eState, such as showing or hiding UI pages, setting the jumbotron screen,
 * saving prefs and changing audio. Update polls the few states that wait on something: an
 * interstitial closing, a timed transition with resource cleanup, or an FF message. Other objects
 * drive the flow through StartStateAfterAds, TransitionToState, CountdownEnded and the
 * page-transition callbacks. Awake publishes the instance on cMasterManager, and Start creates the
 * shared run and level data.
 */
using System;
using ElneRex;
using ElneRex.Store;
using UnityEngine;

public class cGameManager : MonoBehaviour, ITweakable {
    /// <summary>
    /// Cleanup steps walked by Update during TRANSITION: Cleanup sets UNLOAD_RESOURCES, a finished
    /// unload plus GC.Collect moves it to GC_CLEANUP, and the next frame reaches DONE. DONE is the
    /// default value, so a transition with no Cleanup call ends on its timer alone.
    /// </summary>
    private enum eCleanup {
        DONE,
        UNLOAD_RESOURCES,
        GC_CLEANUP
    }

    /// <summary>
    /// NONE marks an unset return target for transitions and the remove-ads popup. It has no case
    /// in StartState, and neither do some other states, such as PLAYING and TRANSITION, which only
    /// change m_State.
    /// </summary>
    public enum eState {
        LOADING,
        CHARACTER_SELECT_DISPLAY,
        RATE_ME_SCREEN_TITLE,
        RATE_ME_SCREEN_RESULTS,
        FFMESSAGE_SCREEN,
        ALLOW_NOTIFICATIONS_SCREEN,
        SHOWING_ADS,
        ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON,
        ADS_FOLLOW_ON_STATE,
        TRANSITION,
        REMOVE_ADS_POPUP,
        REMOVE_ADS_LEAVE,
        FREE_GIFT_ENTER,
        TITLE_SCREEN,
        RUN_STARTING,
        PLAYING,
        LEVEL_COMPLETE,
        LEVEL_STARTING_MID_RUN,
        GAMEOVER,
        COLLECTION_SETS,
        CONTINUE_SCREEN,
        BASEBALL_TUTORIAL_COMPLETE,
        MID_RUN_COUNTDOWN,
        NONE
    }

    public cGameManager.eState m_State;
    /// <summary>
    /// Ad placement name stored by StartStateAfterAds so the DISABLE_ADS_SCREEN close callback can
    /// show the interstitial for the same placement.
    /// </summary>
    private string m_AdsLocation;
    /// <summary>
    /// State entered once the ad flow ends, read by Update in ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON
    /// and by the ADS_FOLLOW_ON_STATE entry.
    /// </summary>
    private cGameManager.eState m_AdsFollowOnState;
    /// <summary>
    /// Set whenever StartStateAfterAds takes the adverts branch and read through HasShownAds;
    /// nothing in this class clears it.
    /// </summary>
    private bool m_bShowedAds;
    /// <summary>
    /// True from entering FFMESSAGE_SCREEN until Update has asked the message manager to show its
    /// interstitial; after that Update waits for the manager to be idle.
    /// </summary>
    private bool m_bWaitingToTriggerFFMessage;
    /// <summary>
    /// Starts at year 1970, far in the past, so the first time check in StartStateAfterAds treats
    /// the popup as long unseen.
    /// </summary>
    private DateTime m_BlockAdsPopupShownTime = new DateTime(1970, 1, 1);
    /// <summary>
    /// Return target for REMOVE_ADS_LEAVE, captured when REMOVE_ADS_POPUP is entered.
    /// </summary>
    private cGameManager.eState m_RemoveAdsPreviousState = cGameManager.eState.NONE;
    /// <summary>
    /// Seconds the transition screen stays up, counted in unscaled time so it still runs while
    /// Time.timeScale is 0.
    /// </summary>
    public float m_TransitionTime = 1f;
    [HideInInspector]
    public cGameManager.eState m_TransitionToState = cGameManager.eState.NONE;
    [HideInInspector]
    public cGameManager.eState m_TransitionFromState = cGameManager.eState.NONE;
    /// <summary>
    /// Counts down from m_TransitionTime to 0; IsTransitioning reports true only while it is above
    /// 0.
    /// </summary>
    private float m_TransitionTimer;
    private cGameManager.eCleanup m_Cleanup;
    /// <summary>
    /// Time scale restored when the resume countdown ends in PLAYING; starting at 1 means a resume
    /// with no recorded pause plays at normal speed.
    /// </summary>
    private float m_fTimeScaleOnPause = 1f;
    /// <summary>
    /// Handle from Resources.UnloadUnusedAssets, polled by Update; it is only assigned once Cleanup
    /// has been called.
    /// </summary>
    private AsyncOperation m_AsyncUnloadResources;
    public cRunData m_RunData;
    public cLevelData m_LevelData;
    [HideInInspector]
    public cLockerKeyMeter m_LockerKeyMeterDisplay;
    [HideInInspector]
    public cCoinsDisplay m_CoinsDisplay;
    [HideInInspector]
    public cUIGameEffectsScreen m_GameEffectsScreen;
    [HideInInspector]
    public cCharacterSelectScreen m_CharacterSelectScreen;
    [HideInInspector]
    public cCoinsVideoButton m_FreeCoinsVideoAdsButton;
    [HideInInspector]
    public bool m_bCoinDoubler;
    [HideInInspector]
    public bool m_bStarDoubler;
    [HideInInspector]
    public cResultsScreen m_ResultScreen;
    /// <summary>
    /// An int despite its prefix: Start sets it to 1 while the batting tutorial pref is unset or
    /// zero and 0 once it is non-zero, and LEVEL_COMPLETE treats any value above 0 as tutorial
    /// mode.
    /// </summary>
    public int m_bBattingTutorial;
    [HideInInspector]
    public bool m_bBattingTutorialJustFinished;

    private void Awake() {
        // The runs-per-session counter restarts at 0 on every launch; RUN_STARTING increments it.
        PlayerPrefs.SetInt("prefs_key_runs_per_session", 0);
        // Registering in Awake lets other objects reach this manager through cMasterManager before
        // any Start runs.
        cMasterManager.GetInstance().m_GameManager = this;
        this.RegisterForTweakablesUpdate();
    }

    private void Start() {
        this.m_RunData = new cRunData();
        this.m_LevelData = new cLevelData();
        // An override level of 1 or more wins; otherwise the saved current level is used. For
        // example, override 0 and saved level 5 gives 5, while override 3 gives 3 whatever the
        // save holds.
        int runLevel = cMasterManager.GetInstance().m_DifficultyManager.m_nOverrideLevel >= 1 ? cMasterManager.GetInstance().m_DifficultyManager.m_nOverrideLevel : cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetCurrentLevel();
        // Both data objects are created before either Init, so each can be handed the other.
        this.m_RunData.Init(this.m_LevelData, runLevel);
        this.m_LevelData.Init(this.m_RunData);
        // Grants the configured initial coins here if the save data has no record of them yet.
        this.UpdateTweakables();

        cGlobalData.InitTutorialPrefs();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install gets 1 and a
        // completed tutorial gets 0.
        m_bBattingTutorial = PlayerPrefs.GetInt("prefs_tutorial_batting") != 0 ? 0 : 1;

        cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.FINISHED_LOADING);
        this.StartState(cGameManager.eState.TITLE_SCREEN, false);
        cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.VO_GAMETITLE, 1f, true, true);

        // Overwritten with the same fixed value on every launch.
        PlayerPrefs.SetInt("prefs_runs_between_free_coins", 777);
    }

    /// <summary>
    /// Reacts only during RUN_STARTING and PLAYING. On pause it records the time scale and pauses
    /// in-game sounds; on resume it freezes game time and starts the jumbotron resume countdown,
    /// whose end is handled by CountdownEnded.
    /// </summary>
    private void OnApplicationPause(bool bPause) {
        switch (m_State) {
            case eState.RUN_STARTING:
            case eState.PLAYING:
                if (bPause) {
                    if (cMasterManager.GetInstance().m_JumbotronManager.IsCountdownShowing() == false) //don't save time scale if this is coming from jumbotron countdown
                        m_fTimeScaleOnPause = Time.timeScale;

                    cAudioManager.GetInstance().PauseIngameSounds(true);
                } else {
                    // Keeps the game frozen until the countdown finishes; CountdownEnded restores
                    // the speed.
                    Time.timeScale = 0;

                    if (cMasterManager.GetInstance().m_JumbotronManager.IsCountdownShowing()) {
                        cMasterManager.GetInstance().m_JumbotronManager.OnAppResumeCountdown();
                    } else {
                        cMasterManager.GetInstance().m_JumbotronManager.OnAppResumeCountdown();
                    }
                }

                break;
        }
    }

    /// <summary>
    /// m_State is set before the entry actions run. Some cases call StartState again, so m_State
    /// ends as the innermost state entered while the outer case keeps running its remaining lines.
    /// </summary>
    public void StartState(cGameManager.eState newState, bool bAfterAds = false) {
        // Kept so TITLE_SCREEN and REMOVE_ADS_POPUP can branch on the state being left.
        cGameManager.eState previousState = this.m_State;
        this.m_State = newState;
        switch (newState) {
            case cGameManager.eState.TITLE_SCREEN:
                if (cMasterManager.GetInstance().m_CollectionSetManager != null) {
                    cMasterManager.GetInstance().m_CollectionSetManager.ProcessCollectionSetUnlocks();
                }

                bool showTitleScreen = true;
                // Called on every title entry before the branch below, so its clearing of
                // conditions happens even when an earlier branch wins.
                bool bShowedRateUsPopup = cMasterManager.GetInstance().m_RateMeManager.TryShowRateMePopupAndClearConditions();
                // Priority order: tutorial prompt, then the notification request (only when
                // arriving from the free gift), then rate-me, then the FF message. Only the first
                // match fires, and the title and coin pages below are still shown afterwards.
                if (PlayerPrefs.GetInt("prefs_tutorial_collection_sets") == 1 ||
                    PlayerPrefs.GetInt("prefs_tutorial_purchase_equipment") == 1) {
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.TITLE_TUTORIAL_SCREEN);
                } else if (previousState == cGameManager.eState.FREE_GIFT_ENTER && cMasterManager.GetInstance().m_NotificationManager.ShowLocalNotificationRequestPopup()) {
                    StartState(cGameManager.eState.ALLOW_NOTIFICATIONS_SCREEN);
                } else if (bShowedRateUsPopup) {
                    StartState(cGameManager.eState.RATE_ME_SCREEN_TITLE);
                } else if (FFMessageManager.GetInstance().CanShowInterstitial(false)) {
                    StartState(cGameManager.eState.FFMESSAGE_SCREEN);
                }

                if (previousState == cGameManager.eState.GAMEOVER) {
                    // Coming back from game over resets the player to the intro idle animation.
                    cMasterManager.GetInstance().m_PlayerManager.SetTrigger("Intro_Idle");
                }

                cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.TITLE_SCREEN);

                if (showTitleScreen) {
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.TITLE_SCREEN);
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
                } else {
                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
                }

                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.GAME_EFFECTS_SCREEN);

                cAudioManager.GetInstance().PlayMusic(cAudioManager.eMusic.MAIN_MENU);
                break;
            case cGameManager.eState.RUN_STARTING:

                PlayerPrefs.SetInt("prefs_key_runs_per_session", PlayerPrefs.GetInt("prefs_key_runs_per_session") + 1);

                // Purchase-equipment nudge: each run started with the tutorial flag at 0 and at
                // least 100 coins adds one to a counter, and exactly the third such run sets the
                // flag to 1. For example, counter 2 becomes 3 and the flag is set. Runs below 100
                // coins leave the counter unchanged.
                if (PlayerPrefs.GetInt("prefs_tutorial_purchase_equipment") == 0 &&
                    cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.GetActualValue() >= 100) {
                    int runsWithoutPurchasing = PlayerPrefs.GetInt("prefs_runs_without_purchasing_equipment") + 1;
                    PlayerPrefs.SetInt("prefs_runs_without_purchasing_equipment", runsWithoutPurchasing);
                    if (runsWithoutPurchasing == 3) {
                        PlayerPrefs.SetInt("prefs_tutorial_purchase_equipment", 1);
                    }
                }

                // Flushes the run counters and tutorial flag changed above.
                PlayerPrefs.Save();
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
                // Right after the tutorial, the coin page and player pose are left as they are.
                if (this.m_bBattingTutorialJustFinished) {
                    this.m_bBattingTutorialJustFinished = false;
                } else {
                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
                    cMasterManager.GetInstance().m_PlayerManager.SetTrigger("Batting_Idle");
                }
                cAudioManager.GetInstance().StopMusic(true, 2f, false);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.GAME_START, null, true, true);
                cMasterManager.GetInstance().m_PitchManager.InitForNewRun();
                // Play does not start here; CountdownEnded in RUN_STARTING calls StartNewLevel
                // when this countdown finishes.
                cMasterManager.GetInstance().m_JumbotronManager.StartCountdown();
                cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.STATS);
                cMasterManager.GetInstance().m_CameraManager.LerpTo(cCameraManager.eCameraAnchor.FAR);

                // Starts screen recording if the player enabled it; GAMEOVER stops it.
                TryToggleReplayKitRecording(true);

                break;
            case cGameManager.eState.PLAYING:
                break;
            case cGameManager.eState.LEVEL_COMPLETE:
                // Tutorial levels do not record a level completion in the run data.
                if (m_bBattingTutorial == 0) {
                    this.m_RunData.LevelComplete(true);
                }
                cMasterManager.GetInstance().m_PitchManager.LevelFinished(true);
                cMasterManager.GetInstance().m_PlayerManager.PlayPlayerJoyAnim();

                // The key meter and coins are persisted at level end, as they are at game over.
                this.m_LockerKeyMeterDisplay.SaveToSoomla(string.Empty);
                this.m_CoinsDisplay.SaveToSoomla();

                if (m_bBattingTutorial > 0) {
                    cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.TUTORIAL_LEVEL_UP);
                } else {
                    cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.LEVEL_UP);
                }
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
                break;
            case cGameManager.eState.LEVEL_STARTING_MID_RUN:
                // Only the exact tutorial value 10 shows the tutorial page. Every other value,
                // including non-zero tutorial values, goes straight into the next level.
                if (m_bBattingTutorial == 10) {
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                } else {
                    this.StartNewLevel();
                }
                break;
            case cGameManager.eState.CONTINUE_SCREEN:
                // The level is closed as failed and the continue page is shown. A continue through
                // ContinueForAds restarts the countdown, and CountdownEnded's CONTINUE_SCREEN case
                // resumes play.
                cMasterManager.GetInstance().m_PitchManager.LevelFinished(false);
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CONTINUE_SCREEN);
                cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.CONTINUE);
                break;
            case cGameManager.eState.GAMEOVER:
                // Records the level as failed and bumps the play count that the rate-me logic
                // reads.
                this.m_RunData.LevelComplete(false);
                int timesPlayed = PlayerPrefs.GetInt("prefs_rate_me_times_played") + 1;
                PlayerPrefs.SetInt("prefs_rate_me_times_played", timesPlayed);
                cMasterManager.GetInstance().m_PitchManager.LevelFinished(false);
                cMasterManager.GetInstance().m_PlayerManager.SetOnFire(false);
                cMasterManager.GetInstance().m_PlayerManager.PlayPlayerSadAnim();
                cAnalyticsManager.GetInstance().LogResults();
                cMasterManager.GetInstance().m_SaveDataStats.GetSaveData().CommitStatsToSaveDataWithAchievements();

                // The score posted to the "Main" board is the current level number from
                // m_LevelData.
                cMasterManager.GetInstance().m_SocialManager.UpdateMyScore(m_LevelData.m_nLevel, "Main");

                this.m_LockerKeyMeterDisplay.SaveToSoomla(string.Empty);
                this.m_CoinsDisplay.SaveToSoomla();

                cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.GAME_OVER);
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.COIN_SCREEN);
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);

                TryToggleReplayKitRecording(false);
                break;
            case cGameManager.eState.FREE_GIFT_ENTER:
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.FREE_GIFT_SCREEN);
                break;
            case cGameManager.eState.CHARACTER_SELECT_DISPLAY:
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_SELECT_SCREEN);
                // During the purchase-equipment tutorial, the title tutorial overlay is swapped
                // for the character-select one.
                if (PlayerPrefs.GetInt("prefs_tutorial_purchase_equipment") == 1) {
                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_TUTORIAL_SCREEN);
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_SELECT_TUTORIAL_SCREEN);
                }
                break;
            case cGameManager.eState.RATE_ME_SCREEN_TITLE:
            case cGameManager.eState.RATE_ME_SCREEN_RESULTS:
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.RATE_ME_SCREEN);
                break;
            case cGameManager.eState.ALLOW_NOTIFICATIONS_SCREEN:
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN);
                break;
            case cGameManager.eState.FFMESSAGE_SCREEN:
                // Only sets the flag; Update shows the message once the UI has stopped
                // transitioning.
                this.m_bWaitingToTriggerFFMessage = true;
                break;
            case cGameManager.eState.SHOWING_ADS:
                cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.ENABLE_ADS);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.DISABLE_ADS_SCREEN);
                // HasKey makes the write and save happen only the first time the popup appears.
                if (!PlayerPrefs.HasKey("prefs_disable_ads_popup_seen")) {
                    PlayerPrefs.SetInt("prefs_disable_ads_popup_seen", 1);
                    PlayerPrefs.Save();
                }
                break;
            case cGameManager.eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON:
                // Only hides the popup; Update waits until the ad framework is inactive and the UI
                // has stopped transitioning before entering m_AdsFollowOnState.
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.DISABLE_ADS_SCREEN);
                break;
            case cGameManager.eState.ADS_FOLLOW_ON_STATE:
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.DISABLE_ADS_SCREEN);
                // Chains straight into the stored state, so m_State does not stay
                // ADS_FOLLOW_ON_STATE.
                this.StartState(this.m_AdsFollowOnState);
                break;
            case cGameManager.eState.TRANSITION:
                break;
            case cGameManager.eState.REMOVE_ADS_POPUP:
                // REMOVE_ADS_LEAVE re-enters this state and reruns its entry actions. Entered
                // without a popup first, the target is NONE and only m_State changes.
                m_RemoveAdsPreviousState = previousState;
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.REMOVE_ADS_SCREEN);
                break;
            case cGameManager.eState.REMOVE_ADS_LEAVE:
                StartState(m_RemoveAdsPreviousState);
                break;
            case cGameManager.eState.COLLECTION_SETS:
                if (PlayerPrefs.GetInt("prefs_tutorial_collection_sets") == 1) {
                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TITLE_TUTORIAL_SCREEN);
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COLLECTION_SET_TUTORIAL_SCREEN);
                    // The scroll target is read from prefs as an int, defaulting to 0, and cast to
                    // eCollectionSet.
                    cCollectionSetManager.eCollectionSet collectionSet = (cCollectionSetManager.eCollectionSet)PlayerPrefs.GetInt("prefs_tutorial_collection_sets_scroll_target", 0);
                    cMasterManager.GetInstance().m_CollectionSetManager.m_CollectionsAutoScroll.EnableScrolling(collectionSet, true);
                }
                break;
            case cGameManager.eState.BASEBALL_TUTORIAL_COMPLETE:
                cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                // Closes the tutorial page and starts a normal run through RUN_STARTING.
                cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.RUN_STARTING);
                break;
            case cGameManager.eState.MID_RUN_COUNTDOWN:
                // CountdownEnded turns the end of this countdown into LEVEL_STARTING_MID_RUN.
                cMasterManager.GetInstance().m_JumbotronManager.StartCountdown();
                break;
        }
    }

    // Update is called once per frame
    private void Update() {
        switch (this.m_State) {
            case cGameManager.eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON:
                if (!AdFrameworkManager.GetInstance().IsActive() && !cMasterManager.GetInstance().m_UIManager.IsTransitioning()) {
                    // Enters the follow-on state only once the interstitial is gone and no page
                    // animation is running.
                    StartState(this.m_AdsFollowOnState, true);
                }
                break;
            case cGameManager.eState.TRANSITION:
                // Cleanup moves at most one step per frame: the unload finishes, GC.Collect runs,
                // and DONE follows on the next frame.
                if (m_Cleanup == eCleanup.UNLOAD_RESOURCES) {
                    if (m_AsyncUnloadResources.isDone) {
                        GC.Collect();
                        m_Cleanup = eCleanup.GC_CLEANUP;
                    }
                }
                else if (m_Cleanup == eCleanup.GC_CLEANUP) {
                    m_Cleanup = eCleanup.DONE;
                }

                // Unscaled delta keeps the timer running while game time is frozen; the value is
                // clamped at 0.
                this.m_TransitionTimer = Mathf.Max(0f, this.m_TransitionTimer - Time.unscaledDeltaTime);
                // Both conditions must hold. For example, with a 1 s transition and an unload
                // lasting 3 s, the transition screen stays up until cleanup reaches DONE.
                if (this.m_TransitionTimer <= 0f && this.m_Cleanup == eCleanup.DONE) {
                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.TRANSITION_SCREEN);
                    this.StartState(this.m_TransitionToState);
                }
                break;
            case cGameManager.eState.FFMESSAGE_SCREEN:
                // Two phases: first request the message once the UI is still, then wait until the
                // manager is no longer busy.
                if (this.m_bWaitingToTriggerFFMessage) {
                    if (!cMasterManager.GetInstance().m_UIManager.IsTransitioning()) {
                        FFMessageManager.GetInstance().ShowInterstitial(false);
                        this.m_bWaitingToTriggerFFMessage = false;
                    }
                } else if (!FFMessageManager.GetInstance().IsBusy(false)) {
                    // Returning to the title reruns its priority chain, where CanShowInterstitial
                    // decides whether the message shows again.
                    this.StartState(cGameManager.eState.TITLE_SCREEN);
                }
                break;
        }
    }

    /// <summary>
    /// Reads only the timer, so it returns false while a transition is still waiting on cleanup
    /// after the timer reached 0.
    /// </summary>
    public bool IsTransitioning() {
        return this.m_TransitionTimer > 0f;
    }

    public void PageTransitionInEnded(cPage.ePage page) {
        switch (page) {
            case cPage.ePage.COLLECTIONS_SCREEN:
                cMasterManager.GetInstance().m_CollectionSetManager.LockCollectionSetContainerButtons(false);
                break;
            case cPage.ePage.TITLE_SCREEN:
                // The free-coins video button is usable only once the title page has fully
                // appeared; PageTransitionOutStarted disables it as the title begins leaving.
                if (m_FreeCoinsVideoAdsButton != null) {
                    m_FreeCoinsVideoAdsButton.SetButtonAvailable(true);
                }
                break;
            default:
                break;
        }
    }

    public void PageTransitionOutStarted(cPage.ePage page) {
        switch (page) {
            case cPage.ePage.TITLE_SCREEN:
                if (m_FreeCoinsVideoAdsButton != null) {
                    m_FreeCoinsVideoAdsButton.SetButtonAvailable(false);
                }
                break;
            default:
                break;
        }
    }

    public void PageTransitionOutEnded(cPage.ePage page) {
        switch (page) {
            case cPage.ePage.RATE_ME_SCREEN:
                // The rate reward is granted when the rate-me page closes, if the rate-me manager
                // reports a rating.
                if (cMasterManager.GetInstance().m_RateMeManager.HasRatingBeenGiven()) {
                    m_CoinsDisplay.CollectRateGameReward();
                }
                break;
            case cPage.ePage.DISABLE_ADS_SCREEN:
                // With no ad playing, closing the popup shows the interstitial when the ad flow is
                // waiting on it. In both cases it stamps the close time, which restarts the popup
                // cooldown.
                if (!AdFrameworkManager.GetInstance().IsActive()) {
                    if (this.m_State == cGameManager.eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON) {
                        AdFrameworkManager.GetInstance().ShowInterstitial(m_AdsLocation);
                    }
                    this.SetAdsPageClosedTime();
                }
                break;
        }
    }

    /// <summary>
    /// Stores the placement and follow-on state, then picks a path. With adverts enabled, it goes
    /// to the disable-ads popup, or else shows the interstitial at once. With adverts off, it goes
    /// straight to the next state.
    /// </summary>
    public void StartStateAfterAds(string adsLocation, cGameManager.eState followOnState) {
        this.m_AdsFollowOnState = followOnState;
        this.m_AdsLocation = adsLocation;

        if (cMasterManager.GetInstance().ShouldShowAdverts()) {
            DateTime now = DateTime.Now;
            int disableAdsPopupSeconds = cMasterManager.GetInstance().m_TweakablesManager.m_DisableAdsPopupTime;
            this.m_bShowedAds = true;
            // The popup shows if it has not been shown this session or was last closed longer ago
            // than the tweakable cooldown, and only when the placement's skip count is 0. For
            // example, with a 600 s cooldown and a close 300 s ago, the close time is not before
            // now minus 600 s, so the interstitial path is taken.
            if (cMasterManager.GetInstance().m_UIManager.GetPageShownCount(cPage.ePage.DISABLE_ADS_SCREEN) == 0 || this.m_BlockAdsPopupShownTime < now.AddSeconds(-(double)disableAdsPopupSeconds)) {
                if (AdFrameworkInterface.GetInstance().GetInterstitialSkipCount(this.m_AdsLocation) == 0) {
                    this.StartState(cGameManager.eState.SHOWING_ADS);
                    return;
                }
            }
            // Shows the interstitial immediately and waits in ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON,
            // which Update leaves once the ad is gone.
            AdFrameworkManager.GetInstance().ShowInterstitial(m_AdsLocation);
            this.StartState(cGameManager.eState.ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON);
        }
        else if (string.Compare(adsLocation, "LevelComplete") == 0) {
            StartState(cGameManager.eState.LEVEL_STARTING_MID_RUN);
        }
        else {
            this.StartState(followOnState, true);
        }
    }

    public void SetAdsPageClosedTime() {
        // Public so other screens can restart the popup cooldown that StartStateAfterAds checks.
        this.m_BlockAdsPopupShownTime = DateTime.Now;
    }

    private void TryToggleReplayKitRecording(bool bEnabled) {
        // Acts only when the player enabled recording, recording is available, and its current
        // state differs from the request, so repeated calls with the same value do nothing.
        if (cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT)) {
            RalsaTro fat = RalsaTro.GetInstance();
            if (fat.IsReplayKitAvailable() && fat.IsReplayKitRecording() != bEnabled)
            {
                if (bEnabled)
                {
                    fat.ReplayKitStartRecording(true);
                }
                else
                {
                    fat.ReplayKitStopRecording();
                }
            }
        }
    }

    /// <summary>
    /// Starts an async asset unload. Update steps m_Cleanup only in TRANSITION, so a transition in
    /// progress cannot finish until the unload is done and the GC step has run.
    /// </summary>
    public void Cleanup() {
        m_Cleanup = eCleanup.UNLOAD_RESOURCES;
        m_AsyncUnloadResources = Resources.UnloadUnusedAssets();
    }

    public void TransitionToState(eState nextState) {
        // The source state is captured before StartState overwrites m_State.
        this.m_TransitionFromState = this.m_State;
        this.m_TransitionToState = nextState;
        this.StartState(eState.TRANSITION);
        this.m_TransitionTimer = this.m_TransitionTime;
        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.TRANSITION_SCREEN);
    }

    /// <summary>
    /// Called when a jumbotron countdown finishes, and what happens depends on the state that
    /// started it. RUN_STARTING starts the first level at normal speed, PLAYING resumes after an
    /// app pause, CONTINUE_SCREEN resumes after a continue, and MID_RUN_COUNTDOWN advances to the
    /// next level.
    /// </summary>
    public void CountdownEnded() {
        cAudioManager.GetInstance().PauseIngameSounds(false);
        switch (m_State) {
            case eState.RUN_STARTING:
                // and now starts the race
                StartNewLevel();

                // Set after StartNewLevel, which has already switched the state to PLAYING.
                Time.timeScale = 1;
                break;
            case cGameManager.eState.PLAYING:
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.GAME_EFFECTS_SCREEN);

                cAudioManager.GetInstance().PauseIngameSounds(false);
                // Restores the speed recorded by OnApplicationPause, which the resume set to 0.
                Time.timeScale = m_fTimeScaleOnPause;

                break;
            case cGameManager.eState.CONTINUE_SCREEN:
                cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.STATS);

                // A continue starts the pitch manager's level directly, so m_RunData.StartNewLevel
                // is not called on this path.
                cMasterManager.GetInstance().m_PitchManager.StartNewLevel();
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
                
                StartState(cGameManager.eState.PLAYING);

                break;
            case cGameManager.eState.MID_RUN_COUNTDOWN:
                StartState(cGameManager.eState.LEVEL_STARTING_MID_RUN);
                break;
            case cGameManager.eState.BASEBALL_TUTORIAL_COMPLETE:
                break;
        }
    }

    /// <summary>
    /// Advances the run data, starts the pitch manager's level, shows the in-game pages and enters
    /// PLAYING. It is reached from the RUN_STARTING countdown and from LEVEL_STARTING_MID_RUN.
    /// </summary>
    public void StartNewLevel() {
        m_RunData.StartNewLevel();

        cMasterManager.GetInstance().m_PitchManager.StartNewLevel();
        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.GAME_EFFECTS_SCREEN);

        StartState(cGameManager.eState.PLAYING);
    }

    //continue then start new strike
    public void ContinueForAds() {
        // The run data is updated first because the camera zoom below reads m_nLives.
        m_RunData.ContinueForAds();

        //set the camera zoom to where the player just started from
        cMasterManager.GetInstance().m_CameraManager.ZoomByLivesLeft(m_RunData.m_nLives, true);

        //start the strikes with countdown
        cMasterManager.GetInstance().m_JumbotronManager.StartCountdown();
    }

    public void ApplyPaintSplat(int i, bool applyInstantly) {
        // The index and instant flag are passed through unchanged to the effects screen.
        m_GameEffectsScreen.ApplyNewPaintSplat(i, applyInstantly);
    }

    public void RegisterForTweakablesUpdate() {
        cMasterManager.GetInstance().m_TweakablesManager.RegisterForTweakablesUpdate(this);
    }

    /// <summary>
    /// Runs from Start and from the tweakables manager after registration. The save-data flag
    /// limits the grant to a single time across calls, and nothing is granted when the configured
    /// amount is 0 or less.
    /// </summary>
    public void UpdateTweakables() {
        if (cMasterManager.GetInstance().m_TweakablesManager.m_nInitialCoins > 0) {
            if (!cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_RECEIVED_INITIAL_GEMS)) {
                int nInitialCoins = cMasterManager.GetInstance().m_TweakablesManager.m_nInitialCoins;

                cMasterManager.GetInstance().m_StoreManager.GiveItemForFree(FatStore.COINS_CURRENCY, nInitialCoins, "Initial coins", false);

                cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_RECEIVED_INITIAL_GEMS, true);
                cMasterManager.GetInstance().m_UIManager.RefreshGemsDisplayAfterPurchase();
            }
        }
    }

    public bool HasShownAds() {
        return m_bShowedAds;
    }

    public void SetBaseballTutorialCompleteState() {
        // Entry point for other objects to close the batting tutorial and start a run.
        this.StartState(cGameManager.eState.BASEBALL_TUTORIAL_COMPLETE);
    }
}
