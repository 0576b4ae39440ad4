/*
 * Runs a six-locker matching game as a state machine driven both from Update and from callbacks.
 * Reset deals three lockers to each of two randomly picked characters. The lockers then fly in,
 * open one after another, close and shuffle, and the player opens lockers by tapping until the
 * attempts are spent or one team has three opened lockers. Each pick lowers the locker key meter
 * in proportion to the attempts left and saves it to the store, and a rewarded video adds one
 * attempt. ShowResults then grants the character after a short delay, reports a duplicate if the
 * character is already owned, or shows a failure panel, and updates the locker stats and
 * analytics.
 */
using I2.Loc;
using ElneRex.SaveData;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class cLockerManager : MonoBehaviour
{
    /// <summary>
    /// Outcome shown on the result panels; NONE hides them all and restores the pick prompt.
    /// </summary>
    public enum eResultsState
    {
        NONE,
        SUCCESS,
        FAILED,
        FAILED_AFTER_WATCHING,
        DUPLICATE
    };

    /// <summary>
    /// Order of play: START resets, FLY_IN waits for OnCardsDealt, FACE_UP and FACE_DOWN run on
    /// timers, SHUFFLE waits for OnShuffleFinished, CHOICE polls taps, OPENING_LOCKER waits for
    /// OpenedLocker, and RESULT shows the outcome.
    /// </summary>
    public enum eState
    {
        START,
        FLY_IN,
        FACE_UP,
        FACE_DOWN,
        SHUFFLE,
        CHOICE,
        OPENING_LOCKER,
        RESULT
    };

    public static readonly int LOCKERS_COUNT = 6;
    public static readonly int TOTAL_TEAMS = 2;
    /// <summary>
    /// Also the number of matching lockers that wins: a team needs three opened lockers.
    /// </summary>
    public static readonly int TOTAL_ATTEMPTS = 3;
    
    /// <summary>
    /// Set only by StartState, which also runs each state's entry work.
    /// </summary>
    eState m_State;

    [Header("Lockers")]
    public LayoutGroup m_LayoutGroup;
    public Transform m_LockerHolder;
    public cLocker[] m_Lockers;

    [Header("Fly-in Animation")]
    public cLockerDealingAnimation m_DealingAnimation;

    [Header("Shuffle Animation")]
    public cLockerShuffleAnimation m_ShuffleAnimation;

    [Header("State Timers")]
    [SerializeField] float m_fFaceUpTime = 1.0f;
    [SerializeField] float m_fFaceDownTime = 0.1f;

    [Header("UI Text")]
    public TextMeshProUGUI m_HeaderText;
    public TextMeshProUGUI m_DuplicateText;

    [Header("Result Panels")]
    public GameObject m_ResultSuccessDuplicate;
    public GameObject m_ResultFailFirstTime;
    public GameObject m_ResultFailSecondTime;

    bool m_bGivenVideoReward = false;

    /// <summary>
    /// Starts at three; each rewarded video in AdvertSeen raises it by one.
    /// </summary>
    int m_nAttemptsLeft = TOTAL_ATTEMPTS;

    float m_fTimer;
    /// <summary>
    /// Time since FACE_UP or FACE_DOWN began; it drives the staggered flips.
    /// </summary>
    float m_fElapsedTime;
    [SerializeField] float m_fCardFlipDelay = 0.2f;

    cCharacterManager.cCharacterItem m_TeamOne;
    cCharacterManager.cCharacterItem m_TeamTwo;

    /// <summary>
    /// Opened lockers per team in this game; OpenedLocker increments them and ClosedLockerByPlayer
    /// decrements them, never below 0.
    /// </summary>
    int m_nTeamOneTotalCollected = 0;
    int m_nTeamTwoTotalCollected = 0;

    /// <summary>
    /// -1 means no locker was tapped this frame.
    /// </summary>
    int m_nLockerToOpenIndex = -1;

    [HideInInspector]
    public Vector3[] m_LockerPositions;

    /// <summary>
    /// Filled in Start with three 1s and three 2s, the team numbers that ShuffleContent draws.
    /// </summary>
    cShuffleBag<int> m_TeamNumberShuffleBag = new cShuffleBag<int>();

    [Header("Win pop-up delay")]
    [SerializeField] float m_fWinDelay = 0.5f;
    /// <summary>
    /// Counts down in RESULT; the won character is granted when it reaches 0.
    /// </summary>
    float m_fWinDelayTimer = 0.0f;

    eResultsState m_ResultState = eResultsState.NONE;

    /// <summary>
    /// Store ID of the won character, kept from ShowResults until the grant or the duplicate
    /// message, then cleared.
    /// </summary>
    string m_WinSoomlaID = string.Empty;

    cShuffleBag<cAudioManager.eSound> m_VO_Fails;
    cShuffleBag<cAudioManager.eSound> m_VO_Successes;

    void Awake()
    {
        // Only the first instance registers; a later one leaves the existing reference in place.
        if (cMasterManager.GetInstance().m_LockerManager == null)
        {
            cMasterManager.GetInstance().m_LockerManager = this;
        }

        m_VO_Fails = new cShuffleBag<cAudioManager.eSound>();
        m_VO_Fails.Add(cAudioManager.eSound.VO_CARDFAIL_1);
        m_VO_Fails.Add(cAudioManager.eSound.VO_CARDFAIL_2);
        m_VO_Fails.Add(cAudioManager.eSound.VO_CARDFAIL_3);
        m_VO_Fails.Add(cAudioManager.eSound.VO_CARDFAIL_4);

        m_VO_Successes = new cShuffleBag<cAudioManager.eSound>();
        m_VO_Successes.Add(cAudioManager.eSound.VO_CARDMATCH_1);
        m_VO_Successes.Add(cAudioManager.eSound.VO_CARDMATCH_2);
        m_VO_Successes.Add(cAudioManager.eSound.VO_CARDMATCH_3);
    }

    void Start()
    {
        for (int i = 0; i < LOCKERS_COUNT; ++i)
        {
            // i % 2 + 1 alternates 1, 2, 1, 2, 1, 2 across the six lockers.
            m_TeamNumberShuffleBag.Add((i % 2) + 1);     // 1 and 2
        }
    }
    
    void OnEnable()
    {
        StartState(eState.START);
        cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.LOCKER_SCREEN).SetButtonsInteractable(true);

        cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);

        // Counted as a temp stat on every enable; ShouldCheat expects a first game to show a temp
        // value of 1.
        cMasterManager.GetInstance().m_SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_PLAYED, 1);
        cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.LOCKERS);
    }

    void OnDisable()
    {
        // Undoes the target change made in CHOICE, so the meter's collectable animation flies to
        // its usual end again.
        cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.m_CollectableAnimation.RestoreOriginalTargetTransforms();
        cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.LOCKER_SCREEN).SetButtonsInteractable(false);
        cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.CHARACTER_UNLOCK_GAME_PROGRESS_BAR_SCREEN);
    }

    private void SetupOriginalPositions()
    {
        // Positions are captured once; later resets keep the first set.
        if (m_LockerPositions == null || m_LockerPositions.Length < LOCKERS_COUNT)
        {
            m_LockerPositions = new Vector3[LOCKERS_COUNT];

            for (int i = 0; i < LOCKERS_COUNT; ++i)
            {
                m_LockerPositions[i] = m_Lockers[i].transform.position;
            }
        }
    }

    void Update()
    {
        switch (m_State)
        {
            case eState.START:
                // START lasts one frame: Reset already ran in StartState, and the deal begins on
                // the next Update.
                StartState(eState.FLY_IN);
                break;

            case eState.FLY_IN:
                break;

            case eState.FACE_UP:
                m_fTimer = Mathf.Max(0.0f, m_fTimer - Time.deltaTime);
                m_fElapsedTime += Time.deltaTime;

                // Locker i opens once the elapsed time passes i × m_fCardFlipDelay; with 0.2 s,
                // locker 5 opens at 1.0 s. The open check stops repeated ShowContents calls.
                for(int i = 0; i < LOCKERS_COUNT; ++i)
                {
                    // show sequentially after time has passed
                    if(m_fElapsedTime >= i * m_fCardFlipDelay && m_Lockers[i].IsLockerOpen() == false)
                    {
                        m_Lockers[i].ShowContents();
                    }
                }

                // The timer set in StartState covers the last locker's delay plus the open clip,
                // so every locker has finished opening before FACE_DOWN.
                if (m_fTimer <= 0.0f)
                {
                    StartState(eState.FACE_DOWN);
                }
                break;

            case eState.FACE_DOWN:
                m_fTimer = Mathf.Max(0.0f, m_fTimer - Time.deltaTime);
                m_fElapsedTime += Time.deltaTime;

                // Closing is staggered the same way; the open check closes each locker only once.
                for (int i = 0; i < LOCKERS_COUNT; ++i)
                {
                    // close sequentially after time has passed
                    if (m_fElapsedTime >= i * m_fCardFlipDelay && m_Lockers[i].IsLockerOpen() == true)
                    {
                        m_Lockers[i].CloseLocker(true, false);
                    }
                }

                if (m_fTimer <= 0.0f)
                {
                    StartState(eState.SHUFFLE);
                }
                break;

            case eState.SHUFFLE:
                break;

            case eState.CHOICE:
                // Recomputed every frame; only a touch that ends on a locker gives an index.
                CalculateLockerToOpenWithInput();

                // Taps are ignored when no attempts are left, when they miss every locker, or when
                // they land on a locker that is already open.
                if(m_nAttemptsLeft > 0 && m_nLockerToOpenIndex >= 0 && m_Lockers[m_nLockerToOpenIndex].IsLockerOpen() == false)
                {
                    --m_nAttemptsLeft;

                    // Leaving CHOICE first means further taps are ignored until OpenedLocker
                    // returns to CHOICE.
                    StartState(eState.OPENING_LOCKER);

                    cCollectableUiObjectAnimation collectableAnim = cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.m_CollectableAnimation;
                    // The star now flies from the meter's own end point to the picked locker
                    // instead of its usual target.
                    collectableAnim.SetTargetTransforms(collectableAnim.m_OriginalEndTransform, m_Lockers[m_nLockerToOpenIndex].m_StarTarget);
                    collectableAnim.PlayAnimation();

                    // The meter shows the share of attempts left: with a maximum of 9 stars, 2 of
                    // 3 left gives 6, 1 gives 3 and 0 gives 0.
                    int newStarCount = Mathf.RoundToInt(((float)m_nAttemptsLeft / (float)TOTAL_ATTEMPTS)
                            * cMasterManager.GetInstance().m_TweakablesManager.m_nMaxStarCount);

                    cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.SetProgress(newStarCount);
                    cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.SaveToSoomla(string.Empty);

                    // The opening waits for the whole star flight, so the locker opens as the star
                    // arrives.
                    m_Lockers[m_nLockerToOpenIndex].OpenLockerDelayed(collectableAnim.GetTotalDuration());
                    cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HOMERUN_METER_FILL);
                }
                break;

            case eState.OPENING_LOCKER:
                break;

            case eState.RESULT:
                // Only a new-character win waits here; duplicates and failures are finished in
                // ShowResults.
                if(m_ResultState == eResultsState.SUCCESS && m_fWinDelayTimer > 0.0f)
                {
                    m_fWinDelayTimer -= Time.deltaTime;
                    if(m_fWinDelayTimer <= 0.0f)
                    {
                        HideLockerOpenEffects();
                    
                        cMasterManager.GetInstance().m_CharacterManager.GiveCharacterForFree(m_WinSoomlaID, "Won in Locker Game");
                        // Cleared so the character is granted once; the timer is also at or below
                        // 0 by now.
                        m_WinSoomlaID = string.Empty;
                    }
                }
                break;
        }
    }

    public void StartState(eState newState)
    {
        m_State = newState;

        switch (m_State)
        {
            case eState.START:
                Reset();
                break;

            case eState.FLY_IN:
                m_DealingAnimation.Deal();
                break;
            
            case eState.FACE_UP:
                // With the default values this is 1.0 + 0.2 × 5 plus the open clip's length, i.e.
                // 2.0 s plus the clip; locker 0's clip stands for all six.
                m_fTimer = m_fFaceUpTime + m_fCardFlipDelay * (LOCKERS_COUNT - 1) + m_Lockers[0].m_LockerAnimator.GetClip(cLocker.m_OpenTrigger).length;
                m_fElapsedTime = 0.0f;
                break;

            case eState.FACE_DOWN:
                // Same shape as FACE_UP: with the default values, 0.1 + 1.0 plus the close clip's
                // length.
                m_fTimer = m_fFaceDownTime + m_fCardFlipDelay * (LOCKERS_COUNT - 1) + m_Lockers[0].m_LockerAnimator.GetClip(cLocker.m_CloseTrigger).length;
                m_fElapsedTime = 0.0f;
                break;

            case eState.SHUFFLE:
                if (m_ShuffleAnimation != null)
                {
                    m_ShuffleAnimation.StartShuffleAnimation();
                }
                break;

            case eState.CHOICE:
                m_nLockerToOpenIndex = -1;
                break;

            case eState.RESULT:
                ShowResults();
                break;
        }
    }

    private void Reset()
    {
        // Positions are captured before the lockers move to the dealer, so they still hold the
        // laid-out places.
        SetupOriginalPositions();

        if (m_LayoutGroup != null && m_LayoutGroup.enabled == true)
        {
            // Turned off so the layout group no longer sets the lockers' positions while they are
            // moved by hand.
            m_LayoutGroup.enabled = false;
        }

        m_bGivenVideoReward = false;

        m_fTimer = 0.0f;

        m_nTeamOneTotalCollected = 0;
        m_nTeamTwoTotalCollected = 0;

        m_nAttemptsLeft = TOTAL_ATTEMPTS;

        m_nLockerToOpenIndex = -1;

        SetupResults(eResultsState.NONE);
        SetupRandomTeams();

        bool useAltBackground = GetUseAltBackgroundColour();

        // Even indices hold team one and odd indices hold team two, three each, until
        // ShuffleContent rearranges them.
        for (int i = 0; i < LOCKERS_COUNT; ++i)
        {
            if(i % 2 == 0)
            {
                m_Lockers[i].SetLockerContents(m_TeamOne, false);
            }
            else
            {
                m_Lockers[i].SetLockerContents(m_TeamTwo, useAltBackground);
            }

            // Every locker starts stacked at the dealer and closed, ready for the fly-in.
            m_Lockers[i].transform.position = m_DealingAnimation.m_DealerTransfrom.position;
            m_Lockers[i].CloseLocker(true, true);
        }
        
    }

    /// <summary>
    /// True on the first game, after the tweakable number of games without a win, or on the first
    /// game with a rewarded video.
    /// </summary>
    public bool ShouldCheat()
    {
        // Always cheat on the very first game
        int gamesPlayedFromSaveData = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_PLAYED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
        int gamesPlayedFromTempData = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_PLAYED, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
        // OnEnable has already added one to the temp count, so a first game reads save 0 and temp
        // 1.
        if (gamesPlayedFromSaveData <= 0 && gamesPlayedFromTempData <= 1)
        {
            return true;
        }

        int threshold = cMasterManager.GetInstance().m_TweakablesManager.m_NumberOfLockerLossesToCheat;

        int gamesSinceWinFromSaveData = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_SINCE_WIN, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
        int gamesSinceWinFromTempData = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_SINCE_WIN, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
        // The committed count and this session's uncommitted count are added together; e.g. save 2
        // plus temp 1 meets a threshold of 3.
        int gamesSinceWinCombined = gamesSinceWinFromSaveData + gamesSinceWinFromTempData;

        if (gamesSinceWinCombined >= threshold)
        {
            return true;
        }

        if(m_bGivenVideoReward)
        {
            int videosLockerFromSaveData = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.VIDEO_LOCKER, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
            int videosLockerFromTempData = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.VIDEO_LOCKER, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
            // AdvertSeen has already added this video to the temp count, so the first rewarded
            // video reads save 0 and temp 1.
            if(videosLockerFromSaveData <= 0 && videosLockerFromTempData <= 1)
            {
                return true;
            }
        }

        return false;
    }

    private void SetupRandomTeams()
    {
        m_TeamOne = cMasterManager.GetInstance().m_CharacterManager.GetRandomLockersCharacter(null);
        // The first team is passed to the second pick.
        m_TeamTwo = cMasterManager.GetInstance().m_CharacterManager.GetRandomLockersCharacter(m_TeamOne);
    }

    /// <summary>
    /// Returns the team that has collected more so far, team one on a tie.
    /// </summary>
    /// <returns></returns>
    public cCharacterManager.cCharacterItem CheatTeam()
    {
        if (m_nTeamTwoTotalCollected > m_nTeamOneTotalCollected)
            return m_TeamTwo;

        return m_TeamOne;
    }

    private void CloseAllLockers()
    {
        for(int i = 0; i < LOCKERS_COUNT; ++i)
        {
            m_Lockers[i].CloseLocker(false, false);
        }
    }

    /// <summary>
    /// Reassigns contents by drawing one team number per locker from the bag; any other number
    /// leaves that locker as it was.
    /// </summary>
    public void ShuffleContent()
    {
        bool useAltBackground = GetUseAltBackgroundColour();

        for(int i = 0; i < LOCKERS_COUNT; ++i)
        {
            int teamNumber = m_TeamNumberShuffleBag.GetNext();
            switch(teamNumber)
            {
                case 1:
                    m_Lockers[i].SetLockerContents(m_TeamOne, false);
                    break;

                case 2:
                    m_Lockers[i].SetLockerContents(m_TeamTwo, useAltBackground);
                    break;

                default:
                    break;
            }
        }
    }

    void CalculateLockerToOpenWithInput()
    {
        m_nLockerToOpenIndex = -1;
        // Only the first touch is read, and only on the frame it lifts, so each tap gives at most
        // one pick.
        if(Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            if(t.phase == TouchPhase.Ended)
            {
                m_nLockerToOpenIndex = GetIndexOfLocker(t.position);
            }
        }
    }

    /// <summary>
    /// Credits the given team with one opened locker, then either ends the game or returns to
    /// picking.
    /// </summary>
    public void OpenedLocker(cCharacterManager.cCharacterItem team)
    {
        if (team == m_TeamOne)
        {
            ++m_nTeamOneTotalCollected;
        }
        else
        {
            ++m_nTeamTwoTotalCollected;
        }

        int numberOpened = 0;
        for (int i = 0; i < LOCKERS_COUNT; ++i)
        {
            if (m_Lockers[i].IsLockerOpen())
            {
                ++numberOpened;
            }
        }

        // Ends once at least three lockers are open and either no attempts remain or a team has
        // three. E.g. team one 2, team two 1 and 0 attempts ends with no winner, while team one
        // reaching 3 ends the game even with attempts left.
        if (numberOpened >= TOTAL_ATTEMPTS && (m_nAttemptsLeft == 0 || m_nTeamOneTotalCollected >= TOTAL_ATTEMPTS || m_nTeamTwoTotalCollected >= TOTAL_ATTEMPTS))
        {
            StartState(eState.RESULT);
        }
        else
        {
            // Shows the attempts left before the next pick.
            UpdateHeaderText(m_nAttemptsLeft);
            StartState(eState.CHOICE);
        }
    }

    private int GetIndexOfLocker(Vector3 screenPos)
    {
        // Casts from the UI camera; only a hit whose transform is a locker's own transform counts,
        // and anything else gives -1.
        Ray ray = cMasterManager.GetInstance().m_UIManager.m_UICamera.ScreenPointToRay(screenPos);

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo))
        {
            Transform transHit = hitInfo.transform;

            for (int i = 0; i < LOCKERS_COUNT; ++i)
            {
                if (transHit == m_Lockers[i].transform)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    public void ClosedLockerByPlayer(cCharacterManager.cCharacterItem team)
    {
        if (team == m_TeamOne)
        {
            // Clamped so a close without a matching open never drives a count negative.
            m_nTeamOneTotalCollected = Mathf.Max(0, m_nTeamOneTotalCollected - 1);
        }
        else
        {
            m_nTeamTwoTotalCollected = Mathf.Max(0, m_nTeamTwoTotalCollected - 1);
        }
    }

    /// <summary>
    /// Shows at most one result panel to match the state; SUCCESS and NONE show none.
    /// </summary>
    private void SetupResults(eResultsState state)
    {
        if(m_ResultSuccessDuplicate != null)
            m_ResultSuccessDuplicate.SetActive(state == eResultsState.DUPLICATE);

        if(m_ResultFailFirstTime != null)
            m_ResultFailFirstTime.SetActive(state == eResultsState.FAILED);

        if(m_ResultFailSecondTime != null)
            m_ResultFailSecondTime.SetActive(state == eResultsState.FAILED_AFTER_WATCHING);

        m_ResultState = state;

        switch(state)
        {
            case eResultsState.NONE:
                if(m_HeaderText != null)
                    UpdateHeaderText(ScriptLocalization.UI_LockerScreen.MatchThree);
                break;

            case eResultsState.SUCCESS:
                if(m_HeaderText != null)
                    UpdateHeaderText(ScriptLocalization.UI_LockerScreen.TitleCongratulations);
                // A win marks the rate-me rules as passed; a failure below clears them.
                cMasterManager.GetInstance().m_RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);
                break;

            case eResultsState.DUPLICATE:
                UpdateHeaderText(ScriptLocalization.UI_LockerScreen.TitleDuplicate);
                if(m_DuplicateText != null)
                {
                    string message = ScriptLocalization.UI_LockerScreen.WonDuplicate;

                    // [character] is replaced with the name looked up from m_WinSoomlaID, which
                    // ShowResults sets just before this call.
                    message = message.Replace("[character]", 
                        cMasterManager.GetInstance().m_CharacterManager.GetCharacterName(m_WinSoomlaID));

                    m_DuplicateText.SetText(message);
                }
                // A duplicate grants nothing, so the ID is cleared here rather than in Update.
                m_WinSoomlaID = string.Empty;
                cMasterManager.GetInstance().m_Achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.SWAP, 1.0f, false);
                break;

            case eResultsState.FAILED:
            case eResultsState.FAILED_AFTER_WATCHING:
                if(m_HeaderText != null)
                    UpdateHeaderText(ScriptLocalization.UI_LockerScreen.TitleUnlucky);
                cMasterManager.GetInstance().m_RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(false);
                break;
        }
    }

    private void ShowResults()
    {
        cCharacterManager.cCharacterItem itemWon = null;
        // Team one is checked first, so if both teams reach three, team one wins.
        if (m_nTeamOneTotalCollected >= TOTAL_ATTEMPTS)
        {
            itemWon = m_TeamOne;
        }
        else if (m_nTeamTwoTotalCollected >= TOTAL_ATTEMPTS)
        {
            itemWon = m_TeamTwo;
        }

        if (itemWon == null)
        {
            cAudioManager.GetInstance().TryPlaySound(m_VO_Fails.GetNext());

            // A failure after a rewarded video doesn't count toward games since a win; only a
            // failure without a video does.
            if (m_bGivenVideoReward == true)
            {
                SetupResults(eResultsState.FAILED_AFTER_WATCHING);
            }
            else
            {
                SetupResults(eResultsState.FAILED);
                cMasterManager.GetInstance().m_SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_SINCE_WIN, 1);
            }
        }
        else
        {
            // Owned means a store balance above 0.
            bool characterAlreadyHas = cMasterManager.GetInstance().m_StoreManager.GetItemBalance(itemWon.m_SoomlaID) > 0;

            if (characterAlreadyHas == false)
            {
                cAudioManager.GetInstance().TryPlaySound(m_VO_Successes.GetNext());
                m_fWinDelayTimer = m_fWinDelay;
                m_WinSoomlaID = itemWon.m_SoomlaID;
                SetupResults(eResultsState.SUCCESS);
            }
            else
            {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.VO_CARDFAIL_2);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.CHARACTER_UNLOCK_DUPLICATE);
                m_WinSoomlaID = itemWon.m_SoomlaID;
                SetupResults(eResultsState.DUPLICATE);
            }

            // Any win, new or duplicate, resets the games-since-win count.
            cMasterManager.GetInstance().m_SaveDataStats.SetTempStat(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_SINCE_WIN, 0, true);
        }

        // Committed before the read, so the logged games-played count includes this game.
        cMasterManager.GetInstance().m_SaveDataStats.CommitStatsToSaveData();
        int gamesPlayedFromSaveData = cMasterManager.GetInstance().m_SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_PLAYED, cSaveDataComponent_Stats.eStatType.SAVE_STAT);
        cAnalyticsManager.GetInstance().LogLockerScreen(gamesPlayedFromSaveData);
    }

    private void UpdateHeaderText(int attemptsLeft)
    {
        // TextMeshPro fills {0} with the count, e.g. 2 gives "Select 2 more".
        m_HeaderText.SetText("Select {0} more", attemptsLeft);
    }

    private void UpdateHeaderText(string s)
    {
        m_HeaderText.SetText(s);
    }

    /// <summary>
    /// Called from cLockerShuffleAnimation either immediately if NOT shuffling,
    /// OR from the animation event at the END of the last shuffle animation
    /// </summary>
    public void OnShuffleFinished()
    {
        // Contents are redrawn while the lockers are closed, so the teams behind the doors change
        // after the shuffle.
        ShuffleContent();
        StartState(eState.CHOICE);
    }

    public void AttemptToWatchVideo()
    {
        // Hides the failure panels and disables the buttons until AdvertSeen turns them back on.
        SetupResults(eResultsState.NONE);
        cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.LOCKER_SCREEN).SetButtonsInteractable(false);
        cMasterManager.GetInstance().m_VideoAdsManager.AttemptToWatchVideo(cVideoAdsManager.eAdType.LOCKERS, cGameManager.eState.NONE, cPage.ePage.NOT_SET);
    }

    public void AdvertSeen(bool bRewarded)
    {
        // Set to false again when there is no reward, so ShouldCheat and ShowResults only see
        // rewarded videos.
        m_bGivenVideoReward = bRewarded;
        cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.LOCKER_SCREEN).SetButtonsInteractable(true);

        if (bRewarded)
        {
            m_bGivenVideoReward = true;
            cMasterManager.GetInstance().m_SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.VIDEO_LOCKER, 1);

            // One extra attempt: from 0 left it becomes 1, and with a maximum of 9 stars the meter
            // goes back to 3.
            ++m_nAttemptsLeft;
            UpdateHeaderText(m_nAttemptsLeft);

            int newStarCount = Mathf.RoundToInt(((float)m_nAttemptsLeft / (float)TOTAL_ATTEMPTS)
                     * cMasterManager.GetInstance().m_TweakablesManager.m_nMaxStarCount);

            cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.SetProgress(newStarCount);
            cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.SaveToSoomla(string.Empty);

            // Picking resumes with the opened lockers still open; the CHOICE guard stops them
            // being picked again.
            StartState(eState.CHOICE);
        }
        else
        {
            // With no reward, the failure panel without a video is shown again.
            SetupResults(eResultsState.FAILED);
        }
    }

    public void HideLockerOpenEffects()
    {
        for (int i = 0; i < LOCKERS_COUNT; ++i)
        {
            m_Lockers[i].SetEffectActive(false);
        }
    }

    public void OnCardsDealt()
    {
        StartState(eState.FACE_UP);
    }

    private bool GetUseAltBackgroundColour()
    {
        // Team two's lockers get the alternate background only when both teams use the DEFAULT
        // theme.
        return m_TeamOne.m_Theme == cCollectionSetManager.eCollectionSet.DEFAULT && m_TeamTwo.m_Theme == cCollectionSetManager.eCollectionSet.DEFAULT;
    }
}
