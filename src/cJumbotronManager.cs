/*
 * Drives the stadium jumbotron. It maps each eScreenState to an Animator trigger or to the
 * countdown object, plays the matching sounds, fills in score, level and lives text, and shows the
 * frame for the active theme. SetState is the entry point: it passes the new state to
 * PlayStateAnim before recording it, and PlayStateAnim can drop HOME_RUN and MISS clips while an
 * earlier clip's delay window is open. The animation callbacks OnJumbotronAnimationEnter and
 * OnJumbotronAnimationExit act on m_LastPlayClipShown to show results, end a countdown or start
 * the next level. Update runs three timers: the clip delay window, one pending delayed state and
 * the next-level delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cJumbotronManager : MonoBehaviour
{
	public enum eScreenState
	{
		BLANK,
		STATS,
		HOME_RUN,
        LEVEL_UP,
		MISS,
		TITLE_SCREEN,
		GAME_OVER,
		FAST_BALL,
		ON_FIRE,
		LOOK_UP,
		COUNTDOWN,
		CONTINUE,
        CORKSCREW,
        BOUNCE_BALL,
        CURVE_BALL,
        LIFE_LOST,
        TUTORIAL_LEVEL_UP,
        RANDOM_BALL,
        JUMBOTRON_BALL
	}

    /// <summary>
    /// PlayStateAnim reads this as the previous state, because SetState assigns it afterwards. The
    /// animation callbacks also overwrite it with BLANK or STATS.
    /// </summary>
    eScreenState m_State = eScreenState.BLANK;
    /// <summary>
    /// The enter and exit callbacks act on this clip. BLANK, STATS, TITLE_SCREEN and CONTINUE leave
    /// it unchanged, and TUTORIAL_LEVEL_UP records LEVEL_UP.
    /// </summary>
    eScreenState m_LastPlayClipShown = eScreenState.BLANK;

	[System.Serializable]
	public struct sThemedJumbotron
	{
		public cCollectionSetManager.eCollectionSet m_Set;
		public GameObject m_JumbotronFrame;
	}

	[Header( "Text References" )]
	public TMPro.TextMeshPro m_BallsRemainingText;
	/// <summary>
	/// Holds the last count passed to UpdateBallsRemainingText. The text it fills can later be
	/// overwritten with a level number in OnJumbotronAnimationEnter.
	/// </summary>
	int m_nBallsRemaining;
	public TMPro.TextMeshPro[] m_PreviousLevelNumberText;
    public TMPro.TextMeshPro[] m_NextLevelNumberText;

    [Space]
    public TMPro.TextMeshPro m_BallsHitBestValueText;
    public TMPro.TextMeshPro m_HomerunsBestValueText;
    public TMPro.TextMeshPro m_FireStreaksBestValueText;

	/// <summary>
	/// SetTheme shows every frame whose set matches the current theme and hides all the others.
	/// </summary>
	public List<sThemedJumbotron> m_Jumbotrons = new List<sThemedJumbotron>();

	[Header("Strikes (lives)")]
	public GameObject[] m_Lives = new GameObject[3];
	int m_nLivesLeft;

    [Header("Animator")]
    public Animator m_Animator;

    /// <summary>
    /// Trigger names are hashed once per instance, so SetTrigger takes an int instead of a string
    /// on each call.
    /// </summary>
    readonly int ANIM_BLANK = Animator.StringToHash("Jumbotron_blank");
    readonly int ANIM_STATS = Animator.StringToHash("StatsBoard");

    /// <summary>
    /// One entry is picked at random each time the clip plays. ON_FIRE also draws from this list.
    /// </summary>
    readonly int[] ANIMS_HOME_RUN = new int[]
   {
        Animator.StringToHash("Sequence01_HomeRun"),
        Animator.StringToHash("Sequence03_BigSwing"),
        Animator.StringToHash("Sequence04_Blast"),
        Animator.StringToHash("Sequence05_GrandSlam"),
        Animator.StringToHash("Sequence08_Moonshot")
    };

    /// <summary>
    /// GAME_OVER also draws from these miss clips.
    /// </summary>
    readonly int[] ANIMS_MISS = new int[]
   {
        Animator.StringToHash("Sequence07_Oops"),
        Animator.StringToHash("Sequence10_Strike"),
        Animator.StringToHash("Sequence11_Missed"),
        Animator.StringToHash("Sequence12_PunchOut"),
        Animator.StringToHash("Sequence13_Whiff")
   };

    readonly int[] ANIMS_LEVEL_UP = new int[]
   {
        Animator.StringToHash("Sequence02_LevelUp"),
        Animator.StringToHash("Sequence06_LevelUp_var01"),
        Animator.StringToHash("Sequence09_LevelUp_var02")
   };

   readonly int ANIM_TITLE_SCREEN = Animator.StringToHash( "Jumbotron_TitleScreen" );
    readonly int ANIM_CONTINUE = Animator.StringToHash( "ContinueScreen" );
    readonly int ANIM_LIFE_LOST = Animator.StringToHash( "Sequence_19_QuickStrike" );
    readonly int ANIM_TUTORIAL_LEVEL_UP = Animator.StringToHash( "Sequence_20_TutorialGreat" );
    readonly int ANIM_FAST_BALL = Animator.StringToHash( "Sequence14_Fastball" );
    readonly int ANIM_LOOK_UP = Animator.StringToHash( "Sequence15_LookUp" );
    readonly int ANIM_CORKSCREW = Animator.StringToHash( "Sequence_18_CorkscrewBall" );
    readonly int ANIM_BOUNCE_BALL = Animator.StringToHash( "Sequence_16_BounceBall" );
    readonly int ANIM_CURVE_BALL = Animator.StringToHash( "Sequence_17_CurveBall" );
    readonly int ANIM_RANDOM_BALL = Animator.StringToHash( "Sequence_21_RandomBall" );
    readonly int ANIM_JUMBOTRON_BALL = Animator.StringToHash( "Sequence_22_SmashBall" );

    /// <summary>
    /// Reset to m_fAnimDelayTime each time a clip actually plays, then counted down to zero in
    /// Update. While it is above zero and the state is STATS, HOME_RUN and MISS are dropped.
    /// </summary>
    private float m_fAnimDelayCounter = 0f;
    public float m_fAnimDelayTime = 3f;

    [Header("Countdown")]
    public GameObject m_CountdownHolder;

    /// <summary>
    /// Seconds between the LEVEL_UP exit callback and the start of the next level.
    /// </summary>
    public float m_fDelayedNextLevelTime = 0.5f;

    private float m_fDelayedNextLevelCounter = 0.0f;

    /// <summary>
    /// These fields hold the state queued by SetStateDelayed. Only one can be pending, since a new
    /// call with a positive delay overwrites all three. An interruptible one is dropped if
    /// PlayStateAnim plays any clip before it fires.
    /// </summary>
    private bool m_bDelayedStateInterruptible = false;
    private eScreenState m_DelayedState = eScreenState.BLANK;
    private float m_fDelayedStateTimer = 0f;

	void Awake()
	{
		cMasterManager.GetInstance().m_JumbotronManager = this;

        // The title screen, with its best-value stats, is shown from the start.
        SetState(eScreenState.TITLE_SCREEN);
	}

    void Update()
    {
        if (m_fAnimDelayCounter > 0.0f)
        {
            m_fAnimDelayCounter = Mathf.Max(0f, m_fAnimDelayCounter - Time.deltaTime);
        }

        if (m_fDelayedStateTimer > 0f)
        {
            m_fDelayedStateTimer -= Time.deltaTime;

            // The timer is already at or below zero when SetState runs here, so the interruptible
            // check at the end of PlayStateAnim does not cancel this transition. The pending slot
            // is cleared afterwards.
            if (m_fDelayedStateTimer <= 0f)
            {
                SetState(m_DelayedState);
                m_fDelayedStateTimer = 0f;
                m_DelayedState = eScreenState.BLANK;
            }
        }

        if (m_fDelayedNextLevelCounter > 0f)
        {
            m_fDelayedNextLevelCounter -= Time.deltaTime;
            // This fires only once: the counter is not reset, so it stays at or below zero and the
            // outer test fails on later frames.
            if (m_fDelayedNextLevelCounter <= 0)
            {
                // Levels up to the threshold start the next level directly, and later ones go
                // through StartStateAfterAds. Example: with m_nLevelsBeforeAds at 3, level 3
                // starts directly and level 4 goes through StartStateAfterAds.
                if( cMasterManager.GetInstance().m_GameManager.m_LevelData.m_nLevel <=
                        cMasterManager.GetInstance().m_TweakablesManager.m_nLevelsBeforeAds)
                {
                    cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.LEVEL_STARTING_MID_RUN, false);
                }
                else
                {
                    cMasterManager.GetInstance().m_GameManager.StartStateAfterAds("LevelComplete", cGameManager.eState.MID_RUN_COUNTDOWN);

                }
            }
        }
    }

    public void UpdateBallsRemainingText( int ballsRemaining )
	{
        m_nBallsRemaining = ballsRemaining;
		m_BallsRemainingText.SetText( m_nBallsRemaining.ToString() );
	}

    public void ShowLives(int livesLeft)
    {
		m_nLivesLeft = livesLeft;

		// Lives are shown as strikes. With 1 life left, strikes is 2, so slots 0 and 1 are on and
		// slot 2 is off. More than 3 lives gives a negative count, and no strikes are shown.
		int	strikes = 3 - m_nLivesLeft;

		for ( int i = 0; i < 3; i++ )
		{
			m_Lives[ i ].SetActive( i < strikes );
		}
	}

    public void StartCountdown()
    {
        SetState(eScreenState.COUNTDOWN);
    }

    public void OnAppResumeCountdown()
    {
        // The holder is switched off here and turned back on one frame later by the coroutine, so
        // its objects go through a fresh disable and enable.
        if(m_CountdownHolder.activeSelf)
        {
            m_CountdownHolder.SetActive(false);
        }

        // The state is set directly rather than through SetState, so no delay window starts and no
        // pending interruptible state is cancelled. Setting m_LastPlayClipShown to COUNTDOWN lets
        // the exit callback still end the countdown.
        m_State = eScreenState.COUNTDOWN;
        // The coroutine is started by its method name, so renaming it breaks this call without a
        // compile error.
        StartCoroutine("ActiveCountdownCoroutine");

        m_LastPlayClipShown = m_State;
    }

    private IEnumerator ActiveCountdownCoroutine()
    {
        yield return 0;
        m_CountdownHolder.SetActive(true);
    }

    public bool IsCountdownShowing()
    {
        // activeInHierarchy is false when any parent is inactive, even if the holder itself is
        // active.
        return m_CountdownHolder.activeInHierarchy;
    }

	public eScreenState    GetState()
	{
		return m_State;
	}

    public void SetState(eScreenState type)
    {
        // The state is stored after the animation is played, so PlayStateAnim sees the previous
        // state in m_State.
        switch ( type )
        {
            case eScreenState.BLANK:
            case eScreenState.STATS:
                PlayStateAnim( type );
                break;

            case eScreenState.HOME_RUN:
            case eScreenState.MISS:
                PlayStateAnim( type );
                break;

            case eScreenState.LEVEL_UP:
	        {
                // Example: at run level 5, every previous-level text shows 4 and every next-level
                // text shows 5. The loop follows the next-level array's length, so the
                // previous-level array must be at least as long.
                int currentLevel = cMasterManager.GetInstance().m_GameManager.m_RunData.m_nLevel;
                int len = m_NextLevelNumberText.Length;
                for(int i =0; i< len; ++i)
                {
                    m_PreviousLevelNumberText[i].SetText((currentLevel - 1).ToString());
                    m_NextLevelNumberText[i].SetText(currentLevel.ToString());
                }

                PlayStateAnim(type);
	        }
            break;
            case eScreenState.TITLE_SCREEN:
	        {
		        cSaveDataComponent_Player.cSaveDataPlayer data = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData();

                // The counts are cast to float to fit TextMeshPro's SetText(format, float)
                // overload.
                m_BallsHitBestValueText.SetText("{0}", (float)data.GetMostBallsHit());
                m_HomerunsBestValueText.SetText("{0}", (float)data.GetMostHomeruns());
                m_FireStreaksBestValueText.SetText("{0}", (float)data.GetMostFirestreaks());

                PlayStateAnim( type );
	        }
            break;
        case eScreenState.GAME_OVER:
        case eScreenState.FAST_BALL:
        case eScreenState.ON_FIRE:
        case eScreenState.LOOK_UP:
        case eScreenState.COUNTDOWN:
        case eScreenState.CONTINUE:
        case eScreenState.CORKSCREW:
        case eScreenState.BOUNCE_BALL:
        case eScreenState.CURVE_BALL:
        case eScreenState.LIFE_LOST:
        case eScreenState.TUTORIAL_LEVEL_UP:
        case eScreenState.RANDOM_BALL:
        case eScreenState.JUMBOTRON_BALL:
            PlayStateAnim(type);
            break;
        }

        // The state is assigned even when PlayStateAnim dropped the clip, so it can name a clip
        // that never played.
        m_State = type;
	}

    void PlayStateAnim( eScreenState type )
    {
        // While the last clip's delay window is open and the board is on STATS, a new HOME_RUN or
        // MISS is ignored. Nothing below runs, including the delay reset.
        if ( m_State == eScreenState.STATS && m_fAnimDelayCounter > 0f)
        {
            if (type == eScreenState.HOME_RUN || type == eScreenState.MISS )
            {
                return;
            }
        } 
        
        // brakers must kill launch results
        if( type == eScreenState.MISS && IsBrakerState( m_State ) )
        {
            // m_State still holds the previous state here, so a MISS right after a braker clip is
            // dropped without touching any timer.
            return;
        }

        // This point is reached only when a clip will play. Every case below then restarts the
        // delay window, including BLANK and TITLE_SCREEN.
        m_fAnimDelayCounter = m_fAnimDelayTime;
        switch (type)
        {
            case eScreenState.BLANK:
                m_Animator.SetTrigger(ANIM_BLANK);
                break;
            case eScreenState.STATS:
                m_Animator.SetTrigger(ANIM_STATS);
                break;

            case eScreenState.HOME_RUN:
                // Random.Range with int arguments excludes the upper bound, so a five-clip array
                // yields indices 0 to 4.
                m_Animator.SetTrigger(ANIMS_HOME_RUN[UnityEngine.Random.Range(0, ANIMS_HOME_RUN.Length)]);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_ASCEND, bIgnoreActiveCheck: true, bIgnoreMute: true );
                m_LastPlayClipShown = type;
                break;
            case eScreenState.MISS:
                m_Animator.SetTrigger(ANIMS_MISS[UnityEngine.Random.Range(0, ANIMS_MISS.Length)]);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true );
                m_LastPlayClipShown = type;
                break;

            case eScreenState.LEVEL_UP:
                m_Animator.SetTrigger(ANIMS_LEVEL_UP[UnityEngine.Random.Range(0, ANIMS_LEVEL_UP.Length)]);
                m_LastPlayClipShown = type;
                break;
            case eScreenState.GAME_OVER:
                m_Animator.SetTrigger(ANIMS_MISS[UnityEngine.Random.Range(0, ANIMS_MISS.Length)]);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_ASCEND, bIgnoreActiveCheck: true, bIgnoreMute: true );
                m_LastPlayClipShown = type;
                break;

            case eScreenState.FAST_BALL:
                m_Animator.SetTrigger(ANIM_FAST_BALL);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true);
                m_LastPlayClipShown = type;
                break;
            case eScreenState.ON_FIRE:
                m_Animator.SetTrigger(ANIMS_HOME_RUN[UnityEngine.Random.Range(0, ANIMS_HOME_RUN.Length)]);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_ASCEND, bIgnoreActiveCheck: true, bIgnoreMute: true );
                m_LastPlayClipShown = type;
                break;
            case eScreenState.TITLE_SCREEN:
                m_Animator.SetTrigger(ANIM_TITLE_SCREEN);
                break;

            case eScreenState.LOOK_UP:
                m_Animator.SetTrigger(ANIM_LOOK_UP);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true);
                m_LastPlayClipShown = type;
                break;
            case eScreenState.COUNTDOWN:
                // COUNTDOWN shows the countdown object instead of setting a trigger, and the exit
                // callback hides it again.
                m_CountdownHolder.SetActive(true);
                m_LastPlayClipShown = type;
                break;
            
            case eScreenState.CONTINUE:
                m_Animator.SetTrigger( ANIM_CONTINUE );
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_ASCEND, bIgnoreActiveCheck: true, bIgnoreMute: true );
                break;

            case eScreenState.CORKSCREW:
                m_Animator.SetTrigger( ANIM_CORKSCREW );
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true);
                m_LastPlayClipShown = type;
                break;
            case eScreenState.BOUNCE_BALL:
                m_Animator.SetTrigger(ANIM_BOUNCE_BALL);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true);
                m_LastPlayClipShown = type;
                break;
            case eScreenState.CURVE_BALL:
                m_Animator.SetTrigger(ANIM_CURVE_BALL);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true);
                m_LastPlayClipShown = type;
                break;
            case eScreenState.LIFE_LOST:
                m_Animator.SetTrigger( ANIM_LIFE_LOST );
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true);
                m_LastPlayClipShown = type;
                break; 
            case eScreenState.TUTORIAL_LEVEL_UP:
                m_Animator.SetTrigger( ANIM_TUTORIAL_LEVEL_UP );
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_ASCEND, bIgnoreActiveCheck: true, bIgnoreMute: true );
                m_LastPlayClipShown = eScreenState.LEVEL_UP; // so it searches for next level and therefore the right countdown at end of animation
                break;
            case eScreenState.RANDOM_BALL:
                m_Animator.SetTrigger( ANIM_RANDOM_BALL );
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true );
                m_LastPlayClipShown = type;
                break;
            case eScreenState.JUMBOTRON_BALL:
                m_Animator.SetTrigger( ANIM_JUMBOTRON_BALL );
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.JUMBOTRON_SIMPLE, bIgnoreActiveCheck: true, bIgnoreMute: true );
                m_LastPlayClipShown = type;
                break;
        }

        // Any clip that gets this far cancels a pending state that was queued as interruptible.
        // Non-interruptible states still fire from Update.
        if (m_fDelayedStateTimer > 0f && m_bDelayedStateInterruptible)
        {
            m_fDelayedStateTimer = 0f;
            m_DelayedState = eScreenState.BLANK;
        }
    }

    public void OnJumbotronAnimationEnter()
    {
         // While the countdown shows, the call is ignored, so m_State stays COUNTDOWN and neither
         // the results page nor the level text is touched.
         if (m_State == eScreenState.COUNTDOWN)
         {
             return;
         }

        m_State = eScreenState.BLANK;

        switch (m_LastPlayClipShown)
        {
	        case eScreenState.LEVEL_UP:
                {
                    // The balls-remaining text is reused to show the upcoming level: a level data
                    // value of 4 shows 5.
                    int nextLevel = cMasterManager.GetInstance().m_GameManager.m_LevelData.m_nLevel + 1;
                    m_BallsRemainingText.SetText(nextLevel.ToString());                    
                }
                break;
            case eScreenState.GAME_OVER:
                cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);
                break;
        }
    }

    public void OnJumbotronAnimationExit()
    {
        // Returning to STATS turns on the HOME_RUN and MISS suppression in PlayStateAnim for
        // whatever remains of the delay window. m_LastPlayClipShown keeps its value, so another
        // exit before a new clip is recorded repeats the same action.
        m_State = eScreenState.STATS;

        switch(m_LastPlayClipShown)
        {
	        case eScreenState.LEVEL_UP:
                // Update counts this down and then starts the next level.
                m_fDelayedNextLevelCounter = m_fDelayedNextLevelTime;
                break;
            case eScreenState.COUNTDOWN:
                cMasterManager.GetInstance().m_GameManager.CountdownEnded();
                m_CountdownHolder.SetActive(false);
                break;
        }
    }

    public void SetStateDelayed(eScreenState state, float fDelay, bool bCanBeInterruptedByGame = true)
    {
        // A zero or negative delay applies the state at once through SetState without replacing a
        // pending delayed state. Playing that clip can still cancel a pending interruptible state.
        if (fDelay > 0f)
        {
            m_bDelayedStateInterruptible = bCanBeInterruptedByGame;

            m_DelayedState      = state;
            m_fDelayedStateTimer = fDelay;
        }
        else
        {
            SetState(state);
        }
    }

	public void	SetTheme(cCollectionSetManager.eCollectionSet currentTheme)
    {
		for (int i = 0, iCount = m_Jumbotrons.Count; i < iCount; ++i)
		{
			// The struct is copied, but its frame is a GameObject reference, so SetActive acts on
			// the scene object. Several entries with the same set are all shown.
			sThemedJumbotron jumbotron = m_Jumbotrons[ i ];
			jumbotron.m_JumbotronFrame.SetActive( m_Jumbotrons[i].m_Set == currentTheme );
		}
	}

    bool IsBrakerState( eScreenState state )
    {
        // A clip of one of these states blocks a MISS that follows it in PlayStateAnim. HOME_RUN
        // is not blocked by them.
        switch( state )
        {
            case eScreenState.FAST_BALL:
            case eScreenState.LOOK_UP:
            case eScreenState.CORKSCREW:
            case eScreenState.BOUNCE_BALL:
            case eScreenState.CURVE_BALL:
            case eScreenState.RANDOM_BALL:
            case eScreenState.JUMBOTRON_BALL:
                return true;
            default:
                return false;
        }
    }
}
