/*
 * Owns the player's on-screen character and bat. It spawns the equipped character prefab under
 * this object's first child, attaches the equipped bat to the character's bat holder, and gives
 * each one an instance of the on-fire particle prefab that stays inactive until needed. Gameplay
 * code drives it in two ways: through animator triggers, with random picks for sad, celebrate and
 * title-fidget moments, and through SetOnFire and SetNearlyOnFire. Those two record the current
 * shader value and start a timer, and Update then blends the "_OnFire" float on both renderers
 * toward the target. UpdateCharacterModel, called from Start, must run before any animation or
 * fire call because it fills the animator and renderer fields.
 */
using UnityEngine;

public class cPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Replaced on every UpdateCharacterModel call; the previous instance is destroyed first.
    /// </summary>
    GameObject      m_CharacterInstance     = null;
    /// <summary>
    /// The on-fire float is written to both renderers. The bat renderer is reassigned on every bat
    /// rebuild, so fire blending always targets the current bat.
    /// </summary>
    Renderer        m_CharacterRenderer     = null;
    Renderer        m_BatRenderer           = null;

    [Header("-PLAYER ANIMATOR-")]
    public Animator m_Animator              = null;

    GameObject      m_BatInstance           = null;
    Transform       m_BatHolder             = null;
    /// <summary>
    /// Index of the bat last built, -1 before the first build; UpdateBat compares against it to
    /// skip rebuilding the same bat.
    /// </summary>
    int             m_nBatType              = -1;

    [Header("On Fire")]
    public GameObject m_OnFireEffectPrefab;
    ParticleSystem m_OnFireEffectCharacter;
    ParticleSystem m_OnFireEffectBat;
    /// <summary>
    /// Path searched under the character root; if it is not found, no character fire effect is
    /// spawned.
    /// </summary>
    const string m_OnFireCharacterHolderName = "rootbone/character_dummy/body_dummy/lower_body_bone";
    Transform m_OnFireCharacterHolder;
    Transform m_OnFireBatHolder;
    public float m_fOnFireFadeDuration = 0.5f;
    /// <summary>
    /// Counts down from m_fOnFireFadeDuration to 0, and Update only blends while it is above zero.
    /// </summary>
    float m_fOnFireFadeTimer;
    /// <summary>
    /// Cached id for the "_OnFire" shader property, filled in Awake so the lookup by name happens
    /// once.
    /// </summary>
    int m_nOnFirePropertyID = -1;
    /// <summary>
    /// Full-strength shader value; the NEARLY state aims at half of it, e.g. 0.35 with the default
    /// 0.7.
    /// </summary>
    public float m_fOnFireShaderFloatMax = 0.7f;
    eOnFireState m_FireState;

    /// <summary>
    /// GetIsOnFire treats FADE_IN and FIRE as burning. While in NONE or FADE_OUT, SetOnFire(false)
    /// does nothing.
    /// </summary>
    public enum eOnFireState
    {
        NONE,
        FADE_IN,
        FIRE,
        FADE_OUT,
        NEARLY
    }

    /// <summary>
    /// Shader value read from the character material when a blend starts, used as the lerp's start
    /// point. A new blend that interrupts another therefore continues from the current strength
    /// instead of jumping.
    /// </summary>
    float m_fPreviousFire;

    [Header("Level Up")]
    public Transform m_LevelUpEffectsHolder;
    ParticleSystem[] m_LevelUpEffects;

    /// <summary>
    /// Trigger hashes are computed once so SetTrigger avoids string hashing per call; the Play*Anim
    /// methods pick an entry at random.
    /// </summary>
    readonly int[] ANIMS_SAD                = { Animator.StringToHash( "Disappointed_Bat_Whack" ),  Animator.StringToHash( "Disappointed_Sit_Down" ),    Animator.StringToHash( "Disappointed_fallover" ) };
    readonly int[] ANIMS_CELEBRATE          = { Animator.StringToHash( "Celebrate_Jump_Airpunch" ), Animator.StringToHash( "Celebrate_Throw_Bat" ),     Animator.StringToHash( "Celebrate_Guitar_Dance" ),   Animator.StringToHash( "Celebrate_flip" ),  Animator.StringToHash( "Celebrate_runaround" ) };
    readonly int[] ANIMS_TITLE_SCREEN_FIDGET = { Animator.StringToHash( "Intro_Fidget_Robot" ),     Animator.StringToHash( "Intro_Fidget_Pogoing" ),     Animator.StringToHash( "Intro_Fidget_Hammer_Time" ), Animator.StringToHash( "Intro_Fidget_Exercise" ) };
    readonly int ANIM_MISS                  = Animator.StringToHash( "Miss_1" );
    readonly int ANIM_GAME_TO_TITLE_IDLE    = Animator.StringToHash( "Intro_Idle" );

    void Awake()
    {
        // Registers with the master manager so other managers can reach this component.
        cMasterManager.GetInstance().m_PlayerManager = this;

        m_nOnFirePropertyID = Shader.PropertyToID("_OnFire");

        // Passing true also collects particle systems on inactive children; each is stopped so
        // none plays until PlayPlayerJoyAnim.
        m_LevelUpEffects = m_LevelUpEffectsHolder.GetComponentsInChildren<ParticleSystem>(true);
        int nLevelEffectsCount = m_LevelUpEffects.Length;
        for (int n = 0; n < nLevelEffectsCount; ++n)
        {
            m_LevelUpEffects[n].Stop();
        }
    }

    // Use this for initialization
    void Start()
    {
        UpdateCharacterModel();
    }
	
	// Update is called once per frame
	void Update()
    {
        if (m_fOnFireFadeTimer > 0.0f)
        {
            m_fOnFireFadeTimer = Mathf.Max(0.0f, m_fOnFireFadeTimer - Time.deltaTime);

            // Example: duration 0.5 and 0.2 s left gives fLERP = 1 - 0.4 = 0.6. Because the timer
            // is clamped at 0, fLERP reaches exactly 1 on the last frame, so the value lands on
            // the target.
            float fLERP = 1.0f - (m_fOnFireFadeTimer / m_fOnFireFadeDuration);

            if (m_FireState == eOnFireState.FADE_IN)
            {
                float fValue = Mathf.Lerp(m_fPreviousFire, m_fOnFireShaderFloatMax, fLERP);
                m_CharacterRenderer.material.SetFloat(m_nOnFirePropertyID, fValue);
                m_BatRenderer.material.SetFloat(m_nOnFirePropertyID, fValue);

                // Particles appear only after the shader has fully faded in.
                if( m_fOnFireFadeTimer <= 0.0f )
                {
                    m_OnFireEffectCharacter.gameObject.SetActive(true);
                    m_OnFireEffectBat.gameObject.SetActive(true);
                }
            }
            else if (m_FireState == eOnFireState.FADE_OUT)
            {
                float fValue = Mathf.Lerp(m_fPreviousFire, 0.0f, fLERP);
                m_CharacterRenderer.material.SetFloat(m_nOnFirePropertyID, fValue);
                m_BatRenderer.material.SetFloat(m_nOnFirePropertyID, fValue);

                // SetOnFire(false) already hides the particles at the start of the fade, so this
                // turns them off again once it ends.
                if( m_fOnFireFadeTimer <= 0.0f )
                {
                    m_OnFireEffectCharacter.gameObject.SetActive(false);
                    m_OnFireEffectBat.gameObject.SetActive(false);
                }
            }
            else if (m_FireState == eOnFireState.NEARLY)
            {
                // Blends toward half strength without touching the particles or audio.
                float fValue = Mathf.Lerp(m_fPreviousFire, m_fOnFireShaderFloatMax / 2.0f, fLERP);
                m_CharacterRenderer.material.SetFloat(m_nOnFirePropertyID, fValue);
                m_BatRenderer.material.SetFloat(m_nOnFirePropertyID, fValue);
            }
        }
    }

    // UPDATES

    public void UpdateCharacterModel()
    {
        // destroy previous model
        if( m_CharacterInstance != null )
        {
            // Unity destroys the old model at the end of the frame; the new one is spawned right
            // away.
            Destroy(m_CharacterInstance);
        }

        // create new model
        cCharacterManager.cCharacterItem item = cMasterManager.GetInstance().m_CharacterManager.GetEquippedCharacterItem();

        m_CharacterInstance             = Instantiate( item.m_CharacterPrefab );
        Transform characterTransform    = m_CharacterInstance.transform;
        // The model is parented to this object's first child, and its local transform is reset so
        // it sits exactly on that child.
        characterTransform.SetParent( transform.GetChild(0) );
        characterTransform.localPosition = Vector3.zero;
        characterTransform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );
        characterTransform.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );

        cCharacterSetup characterSetup  = m_CharacterInstance.GetComponent<cCharacterSetup>();
        m_Animator                      = characterSetup.m_Animator;
        m_CharacterRenderer             = characterSetup.m_Renderer;
        // Only the shared material is set here; the fire code later reads and writes
        // renderer.material, which gives this renderer its own material copy.
        characterSetup.m_Renderer.sharedMaterial         = item.m_Material;

        m_OnFireCharacterHolder = characterTransform.Find( m_OnFireCharacterHolderName );
        if( m_OnFireCharacterHolder != null )
        {
            GameObject goOnFireEffect = Instantiate( m_OnFireEffectPrefab, m_OnFireCharacterHolder );
            // Passing true finds a particle system even on an inactive child. The spawned effect's
            // transform is reset only when one is found.
            m_OnFireEffectCharacter = goOnFireEffect.GetComponentInChildren<ParticleSystem>(true);
            if( m_OnFireEffectCharacter != null )
            {
                goOnFireEffect.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
                goOnFireEffect.transform.localEulerAngles = new Vector3(0.0f,0.0f,0.0f);
                goOnFireEffect.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

                m_OnFireEffectCharacter.gameObject.SetActive(false);
            }
        }

        m_BatHolder = characterSetup.m_BatHolder.transform;

        // Forced so the bat is rebuilt on the new character even when the bat type has not
        // changed.
        UpdateBat( true );
    }

    /// <summary>
    /// Rebuilds the bat from the saved equipped index. With bForce false, it returns early when
    /// that bat is already built.
    /// </summary>
    public void UpdateBat( bool bForce = false )
    {
        int nEquipped = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedBat();
        // An out-of-range saved index, e.g. -1 or a value equal to the bat count, is reset to 0
        // and written back to the save data.
        if( nEquipped < 0 || nEquipped >= cMasterManager.GetInstance().m_CollectionSetManager.m_Bats.Length )
        {
            nEquipped = 0;
            cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().EquipBat( nEquipped );
        }

        if( !bForce && m_BatInstance != null && nEquipped == m_nBatType )
        {
            return;
        }

        // Recovers the holder from the character's setup component when it has not been set yet.
        if( m_BatHolder == null )
        {
            cCharacterSetup characterSetup = m_CharacterInstance.GetComponent<cCharacterSetup>();
            m_BatHolder = characterSetup.m_BatHolder.transform;
        }

        Destroy( m_BatInstance );

        // create new bat model
        m_BatInstance = Instantiate( cMasterManager.GetInstance().m_CollectionSetManager.GetEquippedBatPrefab() );
        Transform batTransform   = m_BatInstance.transform;
        batTransform.SetParent( m_BatHolder );
        batTransform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
        batTransform.localEulerAngles = new Vector3(0.0f,0.0f,0.0f);
        batTransform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
        // The renderer is taken from the bat's root object and used by the fire blending in
        // Update.
        m_BatRenderer           = batTransform.GetComponent<Renderer>();

        m_OnFireBatHolder = batTransform;
        if( m_OnFireBatHolder != null )
        {
            GameObject goOnFireEffect               = Instantiate( m_OnFireEffectPrefab, m_OnFireBatHolder );
            m_OnFireEffectBat                       = goOnFireEffect.GetComponentInChildren<ParticleSystem>(true);
            if ( m_OnFireEffectBat != null)
            {
                goOnFireEffect.transform.localPosition      = new Vector3(0.0f, 0.0f, 0.0f);
                goOnFireEffect.transform.localEulerAngles   = new Vector3(0.0f, 0.0f, 0.0f);
                goOnFireEffect.transform.localScale         = new Vector3(1.0f, 1.0f, 1.0f);

                m_OnFireEffectBat.gameObject.SetActive(false);
            }
        }
        // Copies the equipped bat's coin and star doubler flags to the game manager so those perks
        // follow the current bat.
        cMasterManager.GetInstance().m_GameManager.m_bCoinDoubler = cMasterManager.GetInstance().m_CollectionSetManager.m_Bats[nEquipped].m_bCoinDoubler;
        cMasterManager.GetInstance().m_GameManager.m_bStarDoubler = cMasterManager.GetInstance().m_CollectionSetManager.m_Bats[nEquipped].m_bStarDoubler;
        // Recorded last so the skip check at the top only matches a bat that finished building.
        m_nBatType = nEquipped;
    }

    public void SetTrigger( string trigger )
    {
        m_Animator.SetTrigger(trigger);
    }

    public void SetTrigger( int triggerHash )
    {
        m_Animator.SetTrigger(triggerHash);
    }

    public void PlayPlayerSadAnim()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // picked.
        m_Animator.SetTrigger( ANIMS_SAD[ Random.Range(0, ANIMS_SAD.Length) ] );
    }

    public void PlayPlayerJoyAnim()
    {
        m_Animator.SetTrigger( ANIMS_CELEBRATE[ Random.Range(0, ANIMS_CELEBRATE.Length) ] );

        // Also plays the level-up particles that Awake stopped.
        int nCount = m_LevelUpEffects.Length;
        for( int n = 0; n < nCount; ++n )
        {
            m_LevelUpEffects[n].Play();
        }
    }

    public void PlayTitleScreenFidgetAnim()
    {
        m_Animator.SetTrigger( ANIMS_TITLE_SCREEN_FIDGET[ Random.Range(0, ANIMS_TITLE_SCREEN_FIDGET.Length) ] );
    }

    public void PlayMissAnim()
    {
        m_Animator.SetTrigger( ANIM_MISS );
    }

    /// <summary>
    /// Finds the clip named "Miss_1" in the controller and adds the tweakable delay adjustment;
    /// with the default -0.20, a 1.0 s clip returns 0.8. If no clip matches, it logs an error and
    /// returns 1.0.
    /// </summary>
    public float MissAnimLength()
    {
        AnimationClip[] animsClips = m_Animator.runtimeAnimatorController.animationClips;
        int nCount = animsClips.Length;
        for( int n = 0; n < nCount; ++n )
        {
            if (animsClips[n].name == "Miss_1")
            {
                return animsClips[n].length + cMasterManager.GetInstance().m_TweakablesManager.m_fMissInputDelayAdjustment;
            }
        }

        Debug.LogError("Miss_1 animation not found on player animator");
        return 1.0f;
    }

    public void PlayGameToTitleIdle()
    {
        m_Animator.SetTrigger( ANIM_GAME_TO_TITLE_IDLE );
    }

    public void SetOnFire( bool bOnFire )
    {
        // Turning fire off is ignored while already off or fading out; turning it on is ignored
        // while FADE_IN or FIRE. From NEARLY, either direction proceeds.
        if( !bOnFire )
        {
            if( m_FireState == eOnFireState.FADE_OUT || m_FireState == eOnFireState.NONE )
                return;
        }

        if( bOnFire && GetIsOnFire() )
            return;

        // Restarts the timer and starts the blend from the character material's current value;
        // both renderers use that same start value.
        m_FireState = !bOnFire ? eOnFireState.FADE_OUT : eOnFireState.FADE_IN;
        m_fOnFireFadeTimer = m_fOnFireFadeDuration;
        m_fPreviousFire = m_CharacterRenderer.material.GetFloat(m_nOnFirePropertyID);

        // When turning off, the particles are hidden at once while the shader value fades out over
        // time.
        if (m_OnFireEffectCharacter != null && m_OnFireEffectBat != null && !bOnFire)
        {
            m_OnFireEffectCharacter.gameObject.SetActive(false);
            m_OnFireEffectBat.gameObject.SetActive(false);
        }

        // The looping fire sound starts and stops together with the state change.
        if( bOnFire )
            cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.ON_FIRE_LOOP, null, true, true );
        else
            cAudioManager.GetInstance().StopSound( cAudioManager.eSound.ON_FIRE_LOOP, true );
    }

    /// <summary>
    /// Unguarded: each call restarts a blend toward half strength from the current value, with no
    /// audio or particle change.
    /// </summary>
    public void SetNearlyOnFire()
    {
        m_FireState = eOnFireState.NEARLY;
        m_fPreviousFire = m_CharacterRenderer.material.GetFloat(m_nOnFirePropertyID);
        m_fOnFireFadeTimer = m_fOnFireFadeDuration;
    }

    public bool IsNearlyOnFire()
    {
        return m_FireState == eOnFireState.NEARLY;
    }

    public bool GetIsOnFire()
    {
        // Counts FADE_IN, so callers see the player as on fire as soon as the fade-in begins.
        return m_FireState == eOnFireState.FADE_IN || m_FireState == eOnFireState.FIRE;
    }
}
