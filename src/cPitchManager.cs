/*
 * Runs the pitching side of the batting game. Each frame, when the wave timer runs out, it pops a
 * pooled projectile from a per-type stack, gives it a curve pattern drawn from the shuffle bag for
 * the current wave's pattern type, and moves it along that pattern's three AnimationCurves. It
 * then projects every tracked projectile to screen space against the hit box and stores a position
 * state, which ProcessTap reads to choose a standard hit or a homerun. Hits and misses update the
 * streak counters, on-fire mode, lives, effects and audio, and finished projectiles go back to
 * their stack. Start must run its init steps in order, and StartNewLevel must run before pitching
 * because it sets the current wave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers itself on the master manager in Awake and as the input manager's receiver in Start, so
/// taps arrive through ProcessTap.
/// </summary>
public class cPitchManager : MonoBehaviour, IReceiveInput {

    /* ----- PUBLIC VARIABLES ----- */
    #region Public Variables
    [Header("-PROJECTILE PREFABS-")]
    public List<sProjectilePrefab> m_ProjectilePrefabsList = new List<sProjectilePrefab>();
    [Header("-PROJECTILE PATTERNS-")]
    public List<cProjectilePattern> m_PitchPatterns = new List<cProjectilePattern>();
    [Header("-HIT FX-")]
    public GameObject m_StandardHitPfxPrefab;
    public GameObject m_HomerunPfxPrefab;
    /// <summary>
    /// Standard hits play this one and homeruns play the other, both from ProcessTap.
    /// </summary>
    ParticleSystem m_StandardHitPfx;
    ParticleSystem m_HomerunPfx;
    /// <summary>
    /// Played by RemoveActiveProjectile at the projectile's last position. Bombs use the paint bomb
    /// pool with their own colour, and every other type uses the ball cloud pool.
    /// </summary>
    public cEffectsPooling m_BallCloudEffects;
    public cEffectsPooling m_PaintBombCloudEffects;
    [Header("-BASIC REFERENCES-")]
    public cHitBox m_HitBox;
    /// <summary>
    /// True from StartNewLevel until LevelFinished. It gates pitching, taps, miss handling and the
    /// screen-position checks.
    /// </summary>
    bool m_bPlayActive;
    [Header("-PITCH POSITIONS-")]
    public Vector3 m_PitchPosition = new Vector3(0.0f, 4f, 0.0f);
    /// <summary>
    /// Scales the Z curve. With the default 10 and a pitch z of 0, a Z curve value of 1 puts the
    /// ball at z = 10, the hit box depth.
    /// </summary>
    public float m_fPitchDistance = 10.0f;
    #endregion

    /* ----- COMPLEX DATA TYPES ----- */
    #region Complex Data Types

    public enum eProjectileTypes {
        BALL,
        BOMB,
        COIN,
        STAR,
        COUNT
    }

    /// <summary>
    /// COUNT bounds the bag-building loops. HIGH_ANGLED and ZIG_ZAG get no bag of their own, and
    /// their patterns are folded into the STANDARD_PITCH bag each level.
    /// </summary>
    public enum ePitchPatternType {
        NONE,
        STANDARD_PITCH,
        STANDARD_HIT,
        HOMERUN,
        FAST_BALL,
        CURVE_BALL,
        DROP_BALL,
        CORKSCREW_BALL,
        ON_FIRE,
        HIGH_ANGLED,
        ZIG_ZAG,
        BOUNCE_BALL_EXTREME,
        BOUNCE_BALL,
        ANGLED_FAST_BALL,
        RANDOM,
        JUMBOTRON_BALL,
        COUNT
    }

    [Serializable]
    public struct sProjectilePrefab {
        public eProjectileTypes m_ProjectileType;
        public GameObject m_Prefab;
        public int m_InitalInstantiationCount;
    }

    [Serializable]
    public struct sProjectileWeighting {
        public eProjectileTypes m_ProjectileType;
        public int m_nWeighting;
    }

    [Serializable]
    public class cProjectile {

        /// <summary>
        /// Written by CalculateProjectileScreenPositions through UpdatePositionState. NONE marks a
        /// projectile that is no longer tracked, such as one already hit, so ProcessTap skips it.
        /// </summary>
        public enum ePositionState {
            NONE,
            OUTSIDE_RETICULE,
            OVERLAPPING_RETICULE,
            ENCASED_IN_RETICULE,
            OVERLAPPING_CENTRE
        }

        public ePositionState m_PositionState;
        public eProjectileTypes m_ProjectileType;
        public Transform m_ProjectileTransform;
        public Transform m_MeshTransform;
        public Material m_MeshMaterial;
        public cTrail m_ProjectileTrail;
        /// <summary>
        /// Read from the root SphereCollider. It is used to find the edge of the projectile nearest
        /// the hit box centre on screen.
        /// </summary>
        public float m_fProjectileRadius;
        public Vector3 m_fPitchPosition;
        public float m_fPitchDistance;
        public cProjectilePattern m_PitchPattern;
        /// <summary>
        /// Seconds the projectile takes to reach curve time 1. It is multiplied by the curve length
        /// to get the real duration of the whole curve.
        /// </summary>
        public float m_fTimeToTarget;
        /// <summary>
        /// Example: a curve length of 1.2 and a time to target of 0.8 give 0.96 s. After 0.48 s of
        /// scaled time the inverse lerp is 0.5 and the curve timer is 0.6.
        /// </summary>
        public float m_fTotalCurveTime;
        public float m_fRealtimeTimer;
        public float m_fCurveInverseLerp;
        public float m_fCurveTimer;
        public Vector3 m_BallPosition = new Vector3();
        /// <summary>
        /// True while the projectile is pitched and can be hit or missed. SetPitchPattern clears it
        /// for the post-hit flight, and UpdatePositionState clears it once the projectile passes
        /// the reticule.
        /// </summary>
        public bool m_bTrackScreenPosition;
        /// <summary>
        /// Stays -1 until a tracked bomb is pitched and takes a colour from the effects screen.
        /// </summary>
        public int m_nColourIndex = -1;

        /* ----- MISC  ----- */
        private bool m_bCrackedScreen;
        
        /* ----- FUNCTIONS ----- */

        public cProjectile() {}

        /// <summary>
        /// Instantiates the prefab under the holder and reads the collider radius, so the prefab
        /// root needs a SphereCollider. Mesh and trail are found by child renderer names containing
        /// "Ball_Mesh" and "Ball_Trail". The instance is not deactivated here; PushProjectile or
        /// UpdateBallModel does that.
        /// </summary>
        public void Init(eProjectileTypes type, GameObject projectile, Transform holder, Vector3 pitchPosition, float distance) {
            m_ProjectileType = type;
            m_ProjectileTransform = Instantiate(projectile, holder).transform;
            m_fProjectileRadius = m_ProjectileTransform.GetComponent<SphereCollider>().radius;
            m_fPitchPosition = pitchPosition;
            m_fPitchDistance = distance;
            MeshRenderer[] renderers = m_ProjectileTransform.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; ++i) {
                if (renderers[i].name.Contains("Ball_Mesh")) {
                    m_MeshTransform = renderers[i].transform;
                } else if (renderers[i].name.Contains("Ball_Trail")) {
                    m_ProjectileTrail = renderers[i].GetComponent<cTrail>();
                }
            }

            // Only bombs change their tint per pitch, so only bombs keep a reference to the
            // renderer's material instance.
            if (m_ProjectileType == eProjectileTypes.BOMB) {
                m_MeshMaterial = m_MeshTransform.GetComponent<MeshRenderer>().material;
            }
        }

        /// <summary>
        /// Restarts the projectile at the start of the given pattern. It serves both to pitch and,
        /// with trackScreenPosition false and time to target 1, to send a hit projectile away.
        /// Untracked projectiles get state NONE, so taps ignore them.
        /// </summary>
        public void SetPitchPattern(cProjectilePattern pattern, float timeToTarget, bool trackScreenPosition) {
            m_PitchPattern = pattern;
            m_bTrackScreenPosition = trackScreenPosition;
            m_PositionState = m_bTrackScreenPosition ? ePositionState.OUTSIDE_RETICULE : ePositionState.NONE;
            m_fTimeToTarget = timeToTarget;
            // With time to target 1, as every hit path passes, the real duration equals the curve
            // length in seconds.
            m_fTotalCurveTime = pattern.m_CurveLength * m_fTimeToTarget;
            m_fRealtimeTimer = 0;
            m_fCurveInverseLerp = 0;
            m_fCurveTimer = 0;
            // Clearing the trail stops it from drawing a streak from wherever the pooled instance
            // was last shown.
            m_ProjectileTrail.Clear();
            m_ProjectileTrail.faceUpwards = m_PitchPattern.m_bBallTrailFaceUpwards;
            m_bCrackedScreen = false;
            // Bomb colour is picked only when a bomb is pitched, not when it is hit, so the splat
            // later uses the colour the player saw.
            if (trackScreenPosition && m_ProjectileType == eProjectileTypes.BOMB) {
                m_nColourIndex = cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.GetNextColour();
                Color col = cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.GetColourWithIndex(m_nColourIndex);
                m_MeshMaterial.SetColor(m_nBombShaderColourProperty, col);
                m_ProjectileTrail.startColor = col;
                m_ProjectileTrail.endColor = col;
            }
            // Activated only after every field and colour is set, so the first rendered frame is
            // already consistent.
            m_ProjectileTransform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Advances the curve by scaled time, so the reticule slow-motion also slows the ball. It
        /// returns true when the pattern's exit time is reached or the curve ends, and
        /// UpdateActiveProjectiles then removes the projectile.
        /// </summary>
        public bool ProjectileUpdate() {
            m_fRealtimeTimer += Time.deltaTime;
            // InverseLerp clamps to 0..1, which is why the end test below can compare for exactly
            // 1.
            m_fCurveInverseLerp = Mathf.InverseLerp(0, m_fTotalCurveTime, m_fRealtimeTimer);
            m_fCurveTimer = m_PitchPattern.m_CurveLength * m_fCurveInverseLerp;
            m_BallPosition.x = m_PitchPattern.m_PitchCurve_X.Evaluate(m_fCurveTimer) + m_fPitchPosition.x;
            m_BallPosition.y = m_PitchPattern.m_PitchCurve_Y.Evaluate(m_fCurveTimer) + m_fPitchPosition.y;
            // Only Z is scaled by the pitch distance. X and Y curves are world offsets from the
            // pitch position.
            m_BallPosition.z = m_PitchPattern.m_PitchCurve_Z.Evaluate(m_fCurveTimer) * m_fPitchDistance + m_fPitchPosition.z;

            m_ProjectileTransform.localPosition = m_BallPosition;

            if (m_ProjectileType == eProjectileTypes.BALL) {
                // Spin is in degrees per second. Bombs turn at one sixth of that rate, and coins
                // and stars do not spin.
                m_MeshTransform.Rotate(m_PitchPattern.m_ProjectileSpin * Time.deltaTime);
            } else if (m_ProjectileType == eProjectileTypes.BOMB) {
                m_MeshTransform.Rotate(m_PitchPattern.m_ProjectileSpin * (Time.deltaTime/6));
            }

            // A crack time of -1 disables cracking. Otherwise the camera shakes and the crack
            // applies once, when the curve timer first reaches that time.
            if (m_PitchPattern.m_fCrackScreenTime != -1 && !m_bCrackedScreen && m_fCurveTimer >= m_PitchPattern.m_fCrackScreenTime) {
                cMasterManager.GetInstance().m_CameraManager.ShakeCamera(0.2f, 0.25f);
                if (m_PitchPattern.m_bFullscreenCrack) {
                    cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.ApplyFullscreenCrack();
                } else {
                    cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.ApplyScreenCrack();
                }
                m_bCrackedScreen = true;
            }

            // An exit time of 0 means no early exit, so the projectile runs until the clamped
            // inverse lerp reaches 1.
            if ((m_PitchPattern.m_fBallExitTime != 0 && m_fCurveTimer >= m_PitchPattern.m_fBallExitTime) 
            || m_fCurveInverseLerp == 1) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Jumps to a given curve time and back-computes the real-time timer, so the next
        /// ProjectileUpdate continues from there. Example: curve length 2 and time 0.8 give an
        /// inverse lerp of 0.4, so the real-time timer becomes 0.4 of the total curve time.
        /// </summary>
        public void SetToCurveTime(float time) {
            m_fCurveTimer = time;
            m_fCurveInverseLerp = m_fCurveTimer / m_PitchPattern.m_CurveLength;
            m_fRealtimeTimer = Mathf.Lerp(0, m_fTotalCurveTime, m_fCurveInverseLerp);
            m_BallPosition.x = m_PitchPattern.m_PitchCurve_X.Evaluate(m_fCurveTimer) + m_fPitchPosition.x;
            m_BallPosition.y = m_PitchPattern.m_PitchCurve_Y.Evaluate(m_fCurveTimer) + m_fPitchPosition.y;
            m_BallPosition.z = m_PitchPattern.m_PitchCurve_Z.Evaluate(m_fCurveTimer) * m_fPitchDistance + m_fPitchPosition.z;

            m_ProjectileTransform.localPosition = m_BallPosition;
        }

        /// <summary>
        /// Setting the same state again does nothing. Moving to OUTSIDE_RETICULE at curve time 1 or
        /// later means the projectile went past the reticule unhit, so tracking stops and the
        /// caller counts it as a miss in the same pass.
        /// </summary>
        public void UpdatePositionState(ePositionState newState) {
            if (m_PositionState == newState) {
                return;
            }
            switch (newState) {
                case ePositionState.OUTSIDE_RETICULE:
                    if (m_fCurveTimer >= 1) {
                        m_bTrackScreenPosition = false;
                    }
                    break;
                case ePositionState.OVERLAPPING_RETICULE:
                    break;
                case ePositionState.ENCASED_IN_RETICULE:
                    break;

                case ePositionState.OVERLAPPING_CENTRE:
                    break;
            }
            m_PositionState = newState;
        }

        /// <summary>
        /// Only moves the instance back to the local origin. Deactivation and returning it to the
        /// pool happen in PushProjectile.
        /// </summary>
        public void Reset() {
            m_BallPosition.x = 0;
            m_BallPosition.y = 0;
            m_BallPosition.z = 0;
            m_ProjectileTransform.localPosition = m_BallPosition;
        }
    }

    [Serializable]
    public class cProjectilePattern { 
        public string notes;
        public enum eProjectileSpin {
            NONE, FORWARD, LEFT, RIGHT
        }
        public bool m_bPreviewPattern;
        public ePitchPatternType m_PitchType;
        /// <summary>
        /// Weight used when this pattern is added to its type's shuffle bag.
        /// </summary>
        public int m_nWeighting = 1;
        public AnimationCurve m_PitchCurve_X;
        public AnimationCurve m_PitchCurve_Y;
        public AnimationCurve m_PitchCurve_Z;
        public eProjectileSpin m_ProjectileSpinType;
        [HideInInspector]
        public Vector3 m_ProjectileSpin;
        [HideInInspector]
        public float m_CurveLength;
        /// <summary>
        /// Also adds this pattern's index to the ON_FIRE bag, whatever its own type.
        /// </summary>
        public bool m_bIncludeInOnFire;
        /// <summary>
        /// Curve time at which the projectile is removed early. 0 disables this.
        /// </summary>
        public float m_fBallExitTime;
        /// <summary>
        /// Curve time at which the screen cracks. The default of -1 disables it.
        /// </summary>
        public float m_fCrackScreenTime = -1;
        public bool m_bFullscreenCrack;
        public bool m_bBallTrailFaceUpwards;

        public void Init() {         
            // The curve length is the latest final key across the three curves, so every curve
            // needs at least one key. Example: final keys at 1.0, 1.2 and 1.5 give 1.5.
            m_CurveLength = Mathf.Max(Mathf.Max(m_PitchCurve_X[m_PitchCurve_X.length-1].time, m_PitchCurve_Y[m_PitchCurve_Y.length-1].time), m_PitchCurve_Z[m_PitchCurve_Z.length-1].time);
            switch (m_ProjectileSpinType) {
                case eProjectileSpin.NONE:
                    m_ProjectileSpin = new Vector3();
                    break;
                case eProjectileSpin.FORWARD:
                    // 3600 degrees per second is ten turns a second about X. LEFT and RIGHT add
                    // the same rate about Y in opposite directions.
                    m_ProjectileSpin = new Vector3(3600, 0, 0);
                    break;
                case eProjectileSpin.LEFT:
                    m_ProjectileSpin = new Vector3(3600, -3600, 0);
                    break;
                case eProjectileSpin.RIGHT:
                    m_ProjectileSpin = new Vector3(3600, 3600, 0);
                    break;
                default:
                    break;
            }
        }

    }
    #endregion

    /* ----- PRIVATE VARIABLES ----- */
    #region Private Variables

    /* ----- PATTERN PREVIEW ----- */
    bool m_bPreviewingPattern;
    cProjectilePattern m_PreviewPattern;

    /* ----- WAVES ----- */
    cDifficultyManager m_DifficultyManager;
    /// <summary>
    /// Null until the first GenerateNewWave. ResetWaveDelayTimer and StartNewLevel read it.
    /// </summary>
    cDifficultyManager.cWave m_CurrentWave;
    /// <summary>
    /// Extra delay added once to the next wave timer, then cleared by ResetWaveDelayTimer.
    /// </summary>
    float m_fPostWaveDelay;
    /// <summary>
    /// Counts down in scaled time. A pitch happens when it reaches zero.
    /// </summary>
    float m_fWaveProjectileDelayTimer;
    /// <summary>
    /// Added to the wave timer after each missed ball, which holds back the next pitch.
    /// </summary>
    float m_fStrikeProjectileDelay;
    /// <summary>
    /// Decremented per pitch. A new wave is generated when it hits zero.
    /// </summary>
    int m_nWaveProjectileQuantityRemaining;
    float m_fWaveProjectileTimeToTarget;
    /// <summary>
    /// Post-hit pattern for a homerun on the last ball needed to finish the level. It is
    /// initialised alongside the list patterns.
    /// </summary>
    public cPitchManager.cProjectilePattern m_LastBallHomerun = new cProjectilePattern();
    /// <summary>
    /// Post-hit pattern given to hit bombs, coins and stars in place of a bag pattern.
    /// </summary>
    public cPitchManager.cProjectilePattern m_OneFrameHit = new cPitchManager.cProjectilePattern();
    /// <summary>
    /// When false, a level after the first can continue the previous wave instead of starting
    /// fresh.
    /// </summary>
    bool m_bWavesResetOnLevelStart = true;
    bool m_bOnFire;
    float m_fOnFireTimer;
    /// <summary>
    /// Timescale used while any tracked projectile is inside the reticule. It is read from the
    /// difficulty manager each level.
    /// </summary>
    float m_fTimescaleOnHitBoxEnter;
    /// <summary>
    /// Forces the first pitch of each level to be a ball.
    /// </summary>
    bool m_bPitchedFirstBall;
    int m_nConsecutiveBallsHit;
    int m_nConsecutiveHomerunsHit;
    int m_nConsecutiveHomerunsToOnFire;
    /// <summary>
    /// Counts bombs, coins and stars pitched in a row. At 2 the next pitch is forced to be a ball.
    /// </summary>
    int m_nConsecutiveNonBallsPitched;

    /* ----- PROJECTILES ----- */
    Dictionary<eProjectileTypes, GameObject> m_ProjectilePrefabsDictionary = new Dictionary<eProjectileTypes, GameObject>();
    /// <summary>
    /// One stack per projectile type, filled in InitProjectileStacks. Popped projectiles move to
    /// the active list and are pushed back when removed.
    /// </summary>
    Dictionary<eProjectileTypes, Stack<cProjectile>> m_ProjectileStacks = new Dictionary<eProjectileTypes, Stack<cProjectile>>();
    /// <summary>
    /// Normal-play projectile types. It holds only BALL before the alternate projectiles level,
    /// then the weighted set.
    /// </summary>
    cShuffleBag<eProjectileTypes> m_ProjectileShuffleBag = new cShuffleBag<eProjectileTypes>();
    /// <summary>
    /// Coins and stars only, weighted by tweakables, so no balls are pitched while on fire.
    /// </summary>
    cShuffleBag<eProjectileTypes> m_OnFireTypeShuffleBag = new cShuffleBag<eProjectileTypes>();

    /* ----- ACTIVE PROJECTILES ----- */
    List<cProjectile> m_ActiveProjectiles = new List<cProjectile>();

    /* ----- PITCH PATTERNS ----- */
    Dictionary<ePitchPatternType, cShuffleBag<int>> m_PitchPatternShuffleBags = new Dictionary<ePitchPatternType, cShuffleBag<int>>();

    /* ----- AUDIO ----- */
    cShuffleBag<cAudioManager.eSound> m_BallHitSfxShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_VO_GameStart_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_VO_Homerun_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_VO_LevelUp_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_VO_Strike_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_VO_GameOver_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_VO_OnFire_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_SFX_CrowdCheer_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();
    cShuffleBag<cAudioManager.eSound> m_SFX_CrowdBoo_ShuffleBag = new cShuffleBag<cAudioManager.eSound>();

    /* ----- TUTORIAL ------ */
    cShuffleBag<eProjectileTypes> m_TutorialShuffleBag = new cShuffleBag<eProjectileTypes>();
    /// <summary>
    /// Input lock applied whenever a tutorial screen is shown, so the showing tap cannot dismiss it
    /// at once.
    /// </summary>
    float m_fTutorialScreenInputDelay = 0.5f;

    /* ----- OTHER REFERENCES ----- */
    cCameraManager m_CameraManager;
    Camera m_MainCamera;
    cJumbotronManager m_JumbotronManager;
    cRunData m_RunData;
    cLevelData m_LevelData;

    /* ----- PAINT SPLAT ----- */
    [Header("-PAINT BOMB SPLAT POOL-")]
    public cPaintBombSplat m_PaintBombSplatPrefab;
    /// <summary>
    /// Ring buffer of splats created in Awake. The index wraps, so the oldest splat is reused.
    /// </summary>
    cPaintBombSplat[] m_PaintBombSplatPool;
    int m_nPaintBombSplatPoolIndex;
    public int m_nPaintBombSplatPoolSize = 8;

    /* ----- TIMINGS ----- */
    float m_fTimescale = 1;
    /// <summary>
    /// Counts down in unscaled time, so it still runs while a tutorial screen holds timeScale at 0.
    /// </summary>
    float m_fInputDelayTimer;
    /// <summary>
    /// Set per run to the miss animation length, so a missed tap blocks input until the animation
    /// ends.
    /// </summary>
    float m_fTapMissedInputDelay;
    bool m_bBattingTutorial = false;
    /// <summary>
    /// Misses during tutorial step 3. At 3, the tutorial screen reopens.
    /// </summary>
    int m_nTutorialBallsMissedConsecutively = 0;
    bool m_bPitchedTutorialCoin = false;
    /// <summary>
    /// One-shot flag: the next wave shows the random-ball jumbotron state instead of its warning,
    /// then the flag clears.
    /// </summary>
    public bool m_bJumbotronRandomAnimation;
    bool m_bHomerunSleeping;
    float m_fHomerunSleepDuration = 0.04f;
    
    /* ----- DEBUGGING ----- */
    [Header("-DEBUG UI-")]
    public Text m_WaveDebugText;
    public RectTransform m_ProjectileCentreUiImage;
    public RectTransform m_ProjectileInsideEdgeUiImage;
    public RectTransform m_ProjectileOutsideEdgeUiImage;
    public RectTransform m_HitBoxCentreUiImage;
    public RectTransform m_HitBoxStandardOutsideEdgeUiImage;
    public RectTransform m_HitBoxStandardInsideEdgeUiImage;
    public RectTransform m_HitBoxHomerunEdgeUiImage;
    /// <summary>
    /// Screen-space scratch values reused each frame by CalculateProjectileScreenPositions.
    /// </summary>
    Vector2 m_DirectionToCentre;
    Vector2 m_ProjectileCentreUiPosition = new Vector2();
    Vector2 m_ProjectileInsideEdgeUiPosition = new Vector2();
    Vector2 m_HitBoxCentreUiPosition = new Vector2();
    Vector2 m_HitBoxStandardOutsideEdgeUiPosition = new Vector2();
    Vector2 m_HitBoxStandardOutsideEdgeHighlightUiPosition = new Vector2();
    Vector2 m_HitBoxHomerunEdgeUiPosition = new Vector2();
    /// <summary>
    /// Set when any tracked projectile is inside the reticule this frame. ProcessTap uses it to
    /// tell a swing at nothing from a real hit attempt.
    /// </summary>
    bool m_bProjectileInHitBox;
    /// <summary>
    /// Smallest 0..1 distance ratio of any tracked projectile to the reticule edge. It drives the
    /// hit box highlight.
    /// </summary>
    float m_fShortestInvLerp;

    #endregion

    /* ----- INIT FUNCTIONS ----- */
    #region Init Functions

    void InitProjectileStacks() {
        // Must run before InitProjectiles, because InstantiateProjectile pushes into these stacks.
        int projectileTypesCount = (int)eProjectileTypes.COUNT;
        for (int i = 0; i < projectileTypesCount; ++i) {
            eProjectileTypes projectileType = (eProjectileTypes)i;
            Stack<cProjectile> projectileStack = new Stack<cProjectile>();
            m_ProjectileStacks.Add(projectileType, projectileStack);
        }
    }

    /// <summary>
    /// Builds the prefab dictionary and pre-creates the configured number of each type.
    /// </summary>
    void InitProjectiles() {
        for (int i = 0, iEnd = m_ProjectilePrefabsList.Count; i < iEnd; ++i) {
            eProjectileTypes projectileType = m_ProjectilePrefabsList[i].m_ProjectileType;
            if (projectileType == eProjectileTypes.BALL) {
                // The list returns a struct copy, so the BALL entry is modified on a copy and
                // written back.
                sProjectilePrefab prefab = m_ProjectilePrefabsList[i];
                prefab.m_Prefab = cMasterManager.GetInstance().m_CollectionSetManager.GetEquippedBallPrefab();
                m_ProjectilePrefabsList[i] = prefab;
            }
            m_ProjectilePrefabsDictionary.Add(projectileType, m_ProjectilePrefabsList[i].m_Prefab);

            int projectileInstantiateCount = m_ProjectilePrefabsList[i].m_InitalInstantiationCount;
            for (int j = 0; j < projectileInstantiateCount; ++j) {
                InstantiateProjectile(projectileType);
            }
        }
    }

    /// <summary>
    /// Before the alternate projectiles level the bag holds only BALL. On that exact level it is
    /// cleared and refilled with the weighted types, and on any other level a non-empty bag is
    /// kept. Example with the intro at level 3: level 1 adds BALL, level 2 keeps it, and level 3
    /// rebuilds with weights.
    /// </summary>
    void PopulateProjectileShuffleBag() {
        if (m_ProjectileShuffleBag.GetNumberOfElements() > 0) {
            if (m_RunData.m_nLevel == m_DifficultyManager.m_nAlternateProjectilesIntroductionLevel) {
                m_ProjectileShuffleBag.Clear();
            } else {
                return;
            }
        } else if (m_RunData.m_nLevel < m_DifficultyManager.m_nAlternateProjectilesIntroductionLevel) { 
            m_ProjectileShuffleBag.Add(eProjectileTypes.BALL);
            return;
        }

        // Same difficulty manager instance cached in Start, read through the master manager.
        List<sProjectileWeighting> projectileWeightings = cMasterManager.GetInstance().m_DifficultyManager.m_ProjectileWeightings;

        for (int i = 0; i < projectileWeightings.Count; ++i) {
            m_ProjectileShuffleBag.Add(projectileWeightings[i].m_ProjectileType, projectileWeightings[i].m_nWeighting);
        }
    }

    void InstantiateProjectile(eProjectileTypes projectileType) {
        cProjectile projectile = new cProjectile();
        projectile.Init(projectileType, m_ProjectilePrefabsDictionary[projectileType], transform, m_PitchPosition, m_fPitchDistance);
        PushProjectile(projectile);
    }

    /// <summary>
    /// Grows the pool on demand, so popping never fails for a type with a prefab entry.
    /// </summary>
    cProjectile PopProjectile(eProjectileTypes projectileType) {
        if (m_ProjectileStacks[projectileType].Count == 0) {
            InstantiateProjectile(projectileType);
        }
        return m_ProjectileStacks[projectileType].Pop();
    }

    /// <summary>
    /// Deactivates on the way in, so every pooled instance is hidden until SetPitchPattern shows
    /// it.
    /// </summary>
    void PushProjectile(cProjectile projectile) {
        projectile.m_ProjectileTransform.gameObject.SetActive(false);
        m_ProjectileStacks[projectile.m_ProjectileType].Push(projectile);
    }

    /// <summary>
    /// Creates a bag for every pattern type except NONE, HIGH_ANGLED and ZIG_ZAG. It then
    /// initialises each list pattern and fills the bags that stay fixed for the run: flagged
    /// patterns into ON_FIRE, and HOMERUN, STANDARD_HIT and ON_FIRE patterns into their own bags
    /// with their weights.
    /// </summary>
    void InitProjectilePatterns() {
        for (int i = 0; i < (int)ePitchPatternType.COUNT; ++i) {
            ePitchPatternType patternType = (ePitchPatternType)i;
            switch (patternType) {
                case ePitchPatternType.NONE:
                case ePitchPatternType.HIGH_ANGLED:
                case ePitchPatternType.ZIG_ZAG:
                    continue;
                default:
                    break;
            }
            m_PitchPatternShuffleBags.Add(patternType, new cShuffleBag<int>());
        }

        for (int i = 0; i < m_PitchPatterns.Count; ++i) {
            ePitchPatternType patternType = m_PitchPatterns[i].m_PitchType;
            if (patternType == ePitchPatternType.NONE || patternType == ePitchPatternType.COUNT) {
                continue;
            }
            m_PitchPatterns[i].Init();
            // A pattern typed ON_FIRE that also has the flag set is added to the ON_FIRE bag
            // twice, once here and once with its weight below.
            if (m_PitchPatterns[i].m_bIncludeInOnFire) {
                m_PitchPatternShuffleBags[ePitchPatternType.ON_FIRE].Add(i);
            }
            if (patternType == ePitchPatternType.HOMERUN || patternType == ePitchPatternType.STANDARD_HIT || patternType == ePitchPatternType.ON_FIRE) {
                //Add standard hit, homerun patterns to the shufflebag
                m_PitchPatternShuffleBags[patternType].Add(i, m_PitchPatterns[i].m_nWeighting);
            }
        }
        // The two special hit patterns are not in the list, so they need their own Init for curve
        // length and spin.
        m_LastBallHomerun.Init();
        m_OneFrameHit.Init();
    }

    /// <summary>
    /// Rebuilds the level-dependent bags while leaving the fixed ones from InitProjectilePatterns
    /// alone. A pattern enters only once its type's introduction level is reached, and HIGH_ANGLED
    /// and ZIG_ZAG patterns join STANDARD_PITCH. Example at level 4: a CURVE_BALL pattern
    /// introduced at 5 is skipped, and a ZIG_ZAG pattern introduced at 3 goes into STANDARD_PITCH.
    /// </summary>
    public void PopulateProjectilePatternShuffleBags() {
        for (int i = 0; i < (int)ePitchPatternType.COUNT; ++i) {
            ePitchPatternType patternType = (ePitchPatternType)i;
            switch (patternType) {
                case ePitchPatternType.NONE:
                case ePitchPatternType.HIGH_ANGLED:
                case ePitchPatternType.ZIG_ZAG:
                case ePitchPatternType.HOMERUN:
                case ePitchPatternType.STANDARD_HIT:
                case ePitchPatternType.ON_FIRE:
                    continue;
                default:
                    break;
            }
            m_PitchPatternShuffleBags[patternType].Clear();
        }

        int level = m_RunData.m_nLevel;
        for (int i = 0; i < m_PitchPatterns.Count; ++i) {
            ePitchPatternType patternType = m_PitchPatterns[i].m_PitchType;
            switch (patternType) {
                case ePitchPatternType.NONE:
                case ePitchPatternType.COUNT:
                case ePitchPatternType.ON_FIRE:
                case ePitchPatternType.HOMERUN:
                case ePitchPatternType.STANDARD_HIT:
                    continue;
                default:
                    break;
            }
            // Every pitched pattern type needs an entry in the introduction dictionary, or this
            // lookup throws.
            if (m_DifficultyManager.m_PatternIntroductionLevelsDictionary[patternType] > level) {
                continue;
            } else if (patternType == ePitchPatternType.HIGH_ANGLED || patternType == ePitchPatternType.ZIG_ZAG) {
                patternType = ePitchPatternType.STANDARD_PITCH;
            }
            m_PitchPatternShuffleBags[patternType].Add(i, m_PitchPatterns[i].m_nWeighting);
        }
    }

    #endregion

    /* ----- UNITY FUNCTIONS ----- */
    #region Unity Functions
    void Awake() {
        // Registering in Awake lets other objects reach this manager from their own Start, since
        // Unity runs every Awake before any Start. The shader property ID must exist before any
        // bomb is pitched.
        cMasterManager.GetInstance().m_PitchManager = this;
        m_nBombShaderColourProperty = Shader.PropertyToID("_Light");
        InitPaintSplatPool();
    }

    /// <summary>
    /// Caches manager references, then runs the init steps in order: stacks, projectiles,
    /// transforms, patterns, then audio bags.
    /// </summary>
    void Start()
    {
        /* ----- REFERENCES ----- */
        m_DifficultyManager = cMasterManager.GetInstance().m_DifficultyManager;
        m_CameraManager = cMasterManager.GetInstance().m_CameraManager;
        m_MainCamera = Camera.main;
        m_RunData = cMasterManager.GetInstance().m_GameManager.m_RunData;
        m_LevelData = cMasterManager.GetInstance().m_GameManager.m_LevelData;
        m_JumbotronManager = cMasterManager.GetInstance().m_JumbotronManager;
        /* ---------------------- */

        InitProjectileStacks();
        InitProjectiles();
        InitTransforms();
        InitProjectilePatterns();
        InitAudioShuffleBags();

        // From here on the input manager forwards taps to ProcessTap.
        cMasterManager.GetInstance().m_InputManager.m_InputReceiver = this;

        m_nConsecutiveHomerunsToOnFire = cMasterManager.GetInstance().m_TweakablesManager.m_nConsecutiveHomerunsToOnFire;
        m_bWavesResetOnLevelStart = cMasterManager.GetInstance().m_TweakablesManager.m_bWavesResetOnLevelStart;
        m_fStrikeProjectileDelay = cMasterManager.GetInstance().m_TweakablesManager.m_fStrikeProjectileDelay;

        m_OnFireTypeShuffleBag.Add(eProjectileTypes.COIN, cMasterManager.GetInstance().m_TweakablesManager.m_nOnFireCoinWeighting);
        m_OnFireTypeShuffleBag.Add(eProjectileTypes.STAR, cMasterManager.GetInstance().m_TweakablesManager.m_nOnFireStarWeighting);

        m_TutorialShuffleBag.Add(eProjectileTypes.BALL, 2);
        m_TutorialShuffleBag.Add(eProjectileTypes.BOMB, 1);
        m_TutorialShuffleBag.Add(eProjectileTypes.COIN, 1);
        m_TutorialShuffleBag.Add(eProjectileTypes.STAR, 1);
    }

    /// <summary>
    /// The hit box sits at the Z curve's 1.0 depth. The hit effects are placed at the pitch
    /// distance on z at pitch height.
    /// </summary>
    void InitTransforms() {
        m_HitBox.transform.position = new Vector3(0, m_PitchPosition.y, m_PitchPosition.z + m_fPitchDistance);
        m_HomerunPfx = Instantiate(m_HomerunPfxPrefab, new Vector3(0, m_PitchPosition.y, m_fPitchDistance), Quaternion.identity).GetComponent<ParticleSystem>();
        m_StandardHitPfx = Instantiate(m_StandardHitPfxPrefab, new Vector3(0, m_PitchPosition.y, m_fPitchDistance), Quaternion.identity).GetComponent<ParticleSystem>();
    }

    void InitAudioShuffleBags() {
        m_BallHitSfxShuffleBag.Add(cAudioManager.eSound.BALL_HIT_1);
        m_BallHitSfxShuffleBag.Add(cAudioManager.eSound.BALL_HIT_2);
        m_BallHitSfxShuffleBag.Add(cAudioManager.eSound.BALL_HIT_3);

        m_VO_GameStart_ShuffleBag.Add(cAudioManager.eSound.VO_GAMESTART_1);
        m_VO_GameStart_ShuffleBag.Add(cAudioManager.eSound.VO_GAMESTART_2);
        m_VO_GameStart_ShuffleBag.Add(cAudioManager.eSound.VO_GAMESTART_3);

        m_VO_Homerun_ShuffleBag.Add(cAudioManager.eSound.VO_HOMERUN_1);
        m_VO_Homerun_ShuffleBag.Add(cAudioManager.eSound.VO_HOMERUN_2);
        m_VO_Homerun_ShuffleBag.Add(cAudioManager.eSound.VO_HOMERUN_3);
        m_VO_Homerun_ShuffleBag.Add(cAudioManager.eSound.VO_HOMERUN_4);
        m_VO_Homerun_ShuffleBag.Add(cAudioManager.eSound.VO_HOMERUN_5);
        m_VO_Homerun_ShuffleBag.Add(cAudioManager.eSound.VO_HOMERUN_6);

        m_VO_LevelUp_ShuffleBag.Add(cAudioManager.eSound.VO_LEVELUP_1);
        m_VO_LevelUp_ShuffleBag.Add(cAudioManager.eSound.VO_LEVELUP_2);
        m_VO_LevelUp_ShuffleBag.Add(cAudioManager.eSound.VO_LEVELUP_3);
        m_VO_LevelUp_ShuffleBag.Add(cAudioManager.eSound.VO_LEVELUP_4);

        m_VO_Strike_ShuffleBag.Add(cAudioManager.eSound.VO_STRIKE_1);
        m_VO_Strike_ShuffleBag.Add(cAudioManager.eSound.VO_STRIKE_2);
        m_VO_Strike_ShuffleBag.Add(cAudioManager.eSound.VO_STRIKE_3);
        m_VO_Strike_ShuffleBag.Add(cAudioManager.eSound.VO_STRIKE_4);

        m_VO_GameOver_ShuffleBag.Add(cAudioManager.eSound.VO_GAMEOVER_1);
        m_VO_GameOver_ShuffleBag.Add(cAudioManager.eSound.VO_GAMEOVER_2);
        m_VO_GameOver_ShuffleBag.Add(cAudioManager.eSound.VO_GAMEOVER_3);

        m_VO_OnFire_ShuffleBag.Add(cAudioManager.eSound.VO_ONFIRE_1);
        m_VO_OnFire_ShuffleBag.Add(cAudioManager.eSound.VO_ONFIRE_2);

        // The crowd bags repeat each entry with weight 2.
        m_SFX_CrowdCheer_ShuffleBag.Add(cAudioManager.eSound.CROWD_CHEER_1, 2);
        m_SFX_CrowdCheer_ShuffleBag.Add(cAudioManager.eSound.CROWD_CHEER_2, 2);

        m_SFX_CrowdBoo_ShuffleBag.Add(cAudioManager.eSound.CROWD_BOO_1, 2);
        m_SFX_CrowdBoo_ShuffleBag.Add(cAudioManager.eSound.CROWD_BOO_2, 2);
    }

    /// <summary>
    /// Reads the miss animation length once per run and plays a game-start line.
    /// </summary>
    public void InitForNewRun() {
        m_fTapMissedInputDelay = cMasterManager.GetInstance().m_PlayerManager.MissAnimLength();
        cAudioManager.GetInstance().TryPlaySound(m_VO_GameStart_ShuffleBag.GetNext(), null, true, true);
    }

    /// <summary>
    /// Returns any in-flight projectiles to the pool, refreshes the projectile, wave and pattern
    /// bags, then chooses a wave. The tutorial gets a tutorial wave. A reset, the run's first level
    /// or an exhausted wave gets a fresh standard wave with streaks cleared. A special wave still
    /// in progress is reapplied at full quantity. Any other wave simply continues.
    /// </summary>
    public void StartNewLevel() {
        ResetActiveProjectiles();
        PopulateProjectileShuffleBag();
        m_DifficultyManager.CalculateLevelQuantities();
        m_DifficultyManager.PopulateWaveShuffleBags();
        m_fTimescaleOnHitBoxEnter = cMasterManager.GetInstance().m_DifficultyManager.GetReticuleTimescale();
        PopulateProjectilePatternShuffleBags();

        m_bBattingTutorial = cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial > 0;
        if (m_bBattingTutorial) {
            GenerateNewWave(false, false, true);
            m_fPostWaveDelay = 0;
            m_bPitchedTutorialCoin = false;
            m_nTutorialBallsMissedConsecutively = 0;
        } else if (m_bWavesResetOnLevelStart || m_RunData.m_nLevelsCompleteThisRun == 0 || m_CurrentWave.m_nQuantity == 0) {
            m_nConsecutiveNonBallsPitched = 0;
            m_nConsecutiveBallsHit = 0;
            m_CurrentWave = null;
            m_fPostWaveDelay = 0;
            GenerateNewWave(true, false, false);
        } else if (m_CurrentWave.m_PitchPatternType != ePitchPatternType.STANDARD_PITCH && m_CurrentWave.m_PitchPatternType != ePitchPatternType.ON_FIRE && m_CurrentWave.m_PitchPatternType != ePitchPatternType.BOUNCE_BALL) {
            // Reapplying refills the remaining quantity and replays the jumbotron warning for the
            // continuing special wave.
            ApplyCurrentWave();
            m_fPostWaveDelay = 0;
        }
        m_HitBox.SetRadius(m_nConsecutiveBallsHit, m_nConsecutiveHomerunsHit);
        m_HitBox.m_bReticuleResizeEnabled = !m_bBattingTutorial;
        // Must follow the wave choice, because the timer is built from the current wave's
        // projectile delay.
        ResetWaveDelayTimer();
        m_bPitchedFirstBall = false;
        m_bPlayActive = true;
        m_HitBox.SetRenderer();
    }

    /// <summary>
    /// On completion it saves wave progress and clears every tracked projectile, so nothing left
    /// can cost a life. It then plays level-up audio, or a cheer in the tutorial. Untracked hit
    /// projectiles keep flying.
    /// </summary>
    public void LevelFinished(bool levelComplete) {
        if (levelComplete) {
            m_DifficultyManager.SaveBreakupWaveCount();
            RemoveAllTrackedProjectiles();
            if (!m_bBattingTutorial) {
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.STING_LEVEL_UP, null, true, true);
                cAudioManager.GetInstance().TryPlaySound(m_VO_LevelUp_ShuffleBag.GetNext(), 2, true, true);
            } else {
                cAudioManager.GetInstance().TryPlaySound(m_SFX_CrowdCheer_ShuffleBag.GetNext(), null, true, true);
            }       
        }
        m_bPlayActive = false;
        m_HitBox.SetRenderer(false);
    }

    /// <summary>
    /// Returns every active projectile to the pool without the removal effects that
    /// RemoveActiveProjectile plays.
    /// </summary>
    void ResetActiveProjectiles() {
        for (int i = m_ActiveProjectiles.Count - 1; i >= 0; --i) {
            m_ActiveProjectiles[i].Reset();
            PushProjectile(m_ActiveProjectiles[i]);
            m_ActiveProjectiles.RemoveAt(i);
        }
    }

    /// <summary>
    /// Brief slow-down on a homerun. Invoke runs on scaled time, so at 0.1 the 0.04 s delay lasts
    /// about 0.4 s of real time.
    /// </summary>
    void HomerunSleep() {
        Time.timeScale = 0.1f;
        m_bHomerunSleeping = true;
        Invoke("HomerunSleepResume", m_fHomerunSleepDuration);
    }
    /// <summary>
    /// Restores the stored target rather than 1, so reticule slow-motion survives the pause.
    /// </summary>
    void HomerunSleepResume() {
        Time.timeScale = m_fTimescale;
        m_bHomerunSleeping = false;
    }

    /* ----- UPDATE FUNCTIONS ----- */
    static public int m_nBombShaderColourProperty = -1; //Identifier to save performance when setting material properties
    /// <summary>
    /// Skipped entirely during the countdown. Otherwise it runs the input lock, on-fire expiry and
    /// wave pitching while play is active, then always advances projectiles and checks screen
    /// positions.
    /// </summary>
    void Update() {

        if (m_JumbotronManager.IsCountdownShowing()) { return; }

        if (m_fInputDelayTimer > 0) {
            // Unscaled, so the lock still expires while timeScale is 0 under a tutorial screen.
            m_fInputDelayTimer -= Time.unscaledDeltaTime;
            if (m_fInputDelayTimer <= 0 && m_bPlayActive) {
                m_HitBox.SetRenderer();
            }
        }
        
        if (m_bPlayActive) {

            // When on-fire ends, it clears the effects and homerun streak, resizes the hit box and
            // forces a standard wave.
            if (m_fOnFireTimer > 0) {
                m_fOnFireTimer -= Time.deltaTime;
                if (m_fOnFireTimer <= 0) {
                    m_fOnFireTimer = 0;
                    m_bOnFire = false;
                    cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.EnableFirestreaksEffect(false);
                    cMasterManager.GetInstance().m_PlayerManager.SetOnFire(false);
                    m_nConsecutiveHomerunsHit = 0;
                    m_HitBox.SetRadius(m_nConsecutiveBallsHit, m_nConsecutiveHomerunsHit);
                    GenerateNewWave(true, false, false);
                    // Set after GenerateNewWave, which has just copied the ending wave's post
                    // delay. This overwrites it with the on-fire post delay.
                    m_fPostWaveDelay = m_DifficultyManager.m_fOnFire_PostDelay;
                    ResetWaveDelayTimer();

                    m_LevelData.OnFireEnded();
                }
            }

            m_fWaveProjectileDelayTimer -= Time.deltaTime;
            // Example: a wave quantity of 3 pitches three times. The third pitch takes the
            // remaining count to 0 and a new wave is generated before the timer is reset.
            if (m_fWaveProjectileDelayTimer <= 0) {
                PitchNewProjectile();
                m_nWaveProjectileQuantityRemaining--;
                if (m_nWaveProjectileQuantityRemaining == 0) {
                    GenerateNewWave(false, m_bOnFire, m_bBattingTutorial);
                }
                ResetWaveDelayTimer();
            }
        }
        // These run even when play is inactive, so projectiles still in flight after LevelFinished
        // finish their curves and return to the pool.
        UpdateActiveProjectiles();
        CalculateProjectileScreenPositions();
    }

    /// <summary>
    /// Example: a projectile delay of 1.5 with a pending post delay of 2 gives 3.5 s, and later
    /// pitches use 1.5.
    /// </summary>
    void ResetWaveDelayTimer() {
        m_fWaveProjectileDelayTimer = m_CurrentWave.m_fProjectileDelay + m_fPostWaveDelay;
        if (m_fPostWaveDelay != 0) {
            m_fPostWaveDelay = 0;
        }
    }

    /// <summary>
    /// In tutorial steps 4 to 6 it pitches one coin first, then draws from the tutorial bag, and
    /// other tutorial steps pitch balls. Normal play forces a ball first and after two non-balls in
    /// a row, and on-fire draws only coins and stars. Example: the bag yields BOMB then COIN, so
    /// the counter reaches 2 and the next pitch is a ball.
    /// </summary>
    void PitchNewProjectile() {
        eProjectileTypes projectileType;
        if (m_bBattingTutorial) {
            int tutorialStep = cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial;
            if (tutorialStep < 4 || tutorialStep > 6) {
                projectileType = eProjectileTypes.BALL;
            } else {
                if (!m_bPitchedTutorialCoin) {
                    projectileType = eProjectileTypes.COIN;
                    m_bPitchedTutorialCoin = true;
                } else {
                    projectileType = m_TutorialShuffleBag.GetNext();
                }
            }
        } else if (!m_bOnFire) {
            if (!m_bPitchedFirstBall) {
                projectileType = eProjectileTypes.BALL;
                m_bPitchedFirstBall = true;
            } else if (m_nConsecutiveNonBallsPitched == 2) {
                projectileType = eProjectileTypes.BALL;
            } else {
                projectileType = m_ProjectileShuffleBag.GetNext();
            }

            if (projectileType != eProjectileTypes.BALL) {
                m_nConsecutiveNonBallsPitched++;
            } else {
                m_nConsecutiveNonBallsPitched = 0;
            }
        } else {
            projectileType = m_OnFireTypeShuffleBag.GetNext();
        }
        cProjectile newProjectile = PopProjectile(projectileType);
        m_ActiveProjectiles.Add(newProjectile);
        // The pattern comes from the current wave type's bag. Time to target comes from the wave,
        // and tracking is on so the projectile can be hit or missed.
        newProjectile.SetPitchPattern(m_PitchPatterns[m_PitchPatternShuffleBags[m_CurrentWave.m_PitchPatternType].GetNext()], m_fWaveProjectileTimeToTarget, true);
        PlayPitchSfx(newProjectile.m_PitchPattern.m_PitchType);
    }

    /// <summary>
    /// Chooses the throw sound by the pattern's own type. This matters because the ON_FIRE bag can
    /// hold patterns of other types. Types with no sound only log an error.
    /// </summary>
    void PlayPitchSfx(ePitchPatternType pitchType) {
        switch (pitchType) {
            case ePitchPatternType.STANDARD_PITCH:
            case ePitchPatternType.ON_FIRE:
            case ePitchPatternType.HIGH_ANGLED:
            case ePitchPatternType.ZIG_ZAG:
            case ePitchPatternType.BOUNCE_BALL:
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_THROW_STANDARD, null, true, true);
                break;
            case ePitchPatternType.CURVE_BALL:
            case ePitchPatternType.BOUNCE_BALL_EXTREME:
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_THROW_CURVEBALL, null, true, true);
                break;
            case ePitchPatternType.FAST_BALL:
            case ePitchPatternType.ANGLED_FAST_BALL:
            case ePitchPatternType.JUMBOTRON_BALL:
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_THROW_FASTBALL, null, true, true);
                break;
            case ePitchPatternType.CORKSCREW_BALL:
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_THROW_CORKSCREWBALL, null, true, true);
                break;
            case ePitchPatternType.DROP_BALL:
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_THROW_DROPBALL, null, true, true);
                break;
            default:
                Debug.LogError(pitchType + " Doesnt Have An Assigned Pitch SFX");
                break;
        }
    }

    /// <summary>
    /// Walks backwards because removal shifts later entries. A tracked ball that ends its curve is
    /// a miss: it and every other tracked projectile are cleared, and the loop stops because
    /// indices are no longer valid. Finished non-balls and hit projectiles are simply removed.
    /// </summary>
    void UpdateActiveProjectiles() {
        for (int i = m_ActiveProjectiles.Count - 1; i >= 0; --i) {
            if (m_ActiveProjectiles[i].ProjectileUpdate()) {
                if (m_ActiveProjectiles[i].m_bTrackScreenPosition) {
                    eProjectileTypes missedProjectileType = m_ActiveProjectiles[i].m_ProjectileType; 
                    MissedProjectileType(missedProjectileType);
                    if (missedProjectileType == eProjectileTypes.BALL) {
                        RemoveActiveProjectile(i);
                        RemoveAllTrackedProjectiles();
                        break;
                    }
                }
                RemoveActiveProjectile(i);
            }
        }
    }

    /// <summary>
    /// Backward walk, so RemoveAt inside RemoveActiveProjectile does not skip entries. Untracked
    /// hit projectiles are left flying.
    /// </summary>
    void RemoveAllTrackedProjectiles() {
        for (int i = m_ActiveProjectiles.Count - 1; i >= 0; --i) {
            if (m_ActiveProjectiles[i].m_bTrackScreenPosition) {
                RemoveActiveProjectile(i);
            }
        }
    }

    /// <summary>
    /// Plays the removal effect at the last curve position, plus a floor splat for bombs, before
    /// Reset zeroes that position. The projectile then returns to its stack.
    /// </summary>
    void RemoveActiveProjectile(int index) {
        if (m_ActiveProjectiles[index].m_ProjectileType == eProjectileTypes.BOMB) {
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HIT_PAINT_BOMB);
            m_PaintBombCloudEffects.PlayNewEffect(m_ActiveProjectiles[index].m_BallPosition, cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.GetColourWithIndex(m_ActiveProjectiles[index].m_nColourIndex));
            PlacePaintSplat(m_ActiveProjectiles[index]);
        } else {
            m_BallCloudEffects.PlayNewEffect(m_ActiveProjectiles[index].m_BallPosition);
        }
        m_ActiveProjectiles[index].Reset();
        PushProjectile(m_ActiveProjectiles[index]);
        m_ActiveProjectiles.RemoveAt(index);
    }

    /// <summary>
    /// Takes the outgoing wave's post delay before replacing it. Callers that need another delay
    /// overwrite it afterwards.
    /// </summary>
    void GenerateNewWave(bool forceStandardWave, bool forceOnFireWave, bool forceTutorialWave) {
        if (m_CurrentWave != null) {
            m_fPostWaveDelay = m_CurrentWave.m_fPostWaveDelay;
        }
        m_CurrentWave = m_DifficultyManager.GetNewWave(forceStandardWave, forceOnFireWave, forceTutorialWave);
        ApplyCurrentWave();
    }

    void ApplyCurrentWave() {
        m_nWaveProjectileQuantityRemaining = m_CurrentWave.m_nQuantity;
        m_fWaveProjectileTimeToTarget = m_CurrentWave.m_fTimeToTarget;
        TriggerJumbotronAnimation();
    }

    /// <summary>
    /// The random-ball flag takes priority and is consumed. Otherwise only the listed special wave
    /// types schedule a delayed warning.
    /// </summary>
    void TriggerJumbotronAnimation() {
        if (m_bJumbotronRandomAnimation) {
            m_JumbotronManager.SetState(cJumbotronManager.eScreenState.RANDOM_BALL);
            m_bJumbotronRandomAnimation = false;
            return;
        }
        switch (m_CurrentWave.m_PitchPatternType) {
            case ePitchPatternType.FAST_BALL:
            case ePitchPatternType.ANGLED_FAST_BALL:
                m_JumbotronManager.SetStateDelayed(cJumbotronManager.eScreenState.FAST_BALL, cMasterManager.GetInstance().m_TweakablesManager.m_fWarningDelayFastBall);
                break;
            case ePitchPatternType.DROP_BALL:
                m_JumbotronManager.SetStateDelayed(cJumbotronManager.eScreenState.LOOK_UP, cMasterManager.GetInstance().m_TweakablesManager.m_fWarningDelayLookUpBall);
                break;
            case ePitchPatternType.CORKSCREW_BALL:
                m_JumbotronManager.SetStateDelayed(cJumbotronManager.eScreenState.CORKSCREW, cMasterManager.GetInstance().m_TweakablesManager.m_fWarningDelayCorkscrewBall);
                break;
            case ePitchPatternType.BOUNCE_BALL_EXTREME:
                m_JumbotronManager.SetStateDelayed(cJumbotronManager.eScreenState.BOUNCE_BALL, cMasterManager.GetInstance().m_TweakablesManager.m_fWarningDelayBounceBall);
                break;
            case ePitchPatternType.CURVE_BALL:
                m_JumbotronManager.SetStateDelayed(cJumbotronManager.eScreenState.CURVE_BALL, cMasterManager.GetInstance().m_TweakablesManager.m_fWarningDelayCurveBall);
                break;
            case ePitchPatternType.JUMBOTRON_BALL:
                m_JumbotronManager.SetStateDelayed(cJumbotronManager.eScreenState.JUMBOTRON_BALL, cMasterManager.GetInstance().m_TweakablesManager.m_fWarningDelayJumbotronBall);
                break;
            default:
                break;
        }
    }

    /* ----- INPUT FUNCTIONS ----- */
    public void ProcessTap() {
        // Ignored while play is inactive, during the countdown and during the input lock.
        if (!m_bPlayActive) {
            return;
        }
        if (cMasterManager.GetInstance().m_JumbotronManager.IsCountdownShowing()) {
            return;
        }
        if (m_fInputDelayTimer > 0) {
            return;
        }
        // Tutorial steps 2, 5 and 8 log the passed step, advance, resume time and hide the screen,
        // then the tap still swings. Steps 0, 3 and 6 close an open screen and consume the tap.
        // Steps 1, 4 and 7 ignore taps until the screen appears.
        if (m_bBattingTutorial) {
            switch (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial) {
                case 2:
                case 5:
                case 8:
                    if (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial == 2) {
                        cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.TUTORIAL_HITTING_THE_BALL_PASSED);
                    } else if (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial == 5) {
                        cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.TUTORIAL_COINS_AND_BOMBS_PASSED);
                    } else if (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial == 8) {
                        cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.TUTORIAL_HOME_RUNS_PASSED);
                    }
                    cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial++;
                    Time.timeScale = 1;
                    cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                    break;
                case 0:
                case 3:
                case 6:
                    if (cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.BASEBALL_TUTORIAL_SCREEN)) {
                        if (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial == 0) {
                            // The bomb screen in HitProjectileType sets the tutorial flag during
                            // normal play at step 0. Dismissing it here returns to normal play.
                            m_bBattingTutorial = false;
                        }
                        Time.timeScale = 1;
                        cMasterManager.GetInstance().m_UIManager.HidePage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                        return;
                    }
                    break;
                case 1:
                case 4:
                case 7:
                    return;
            }
        }
        // Swinging with nothing in the reticule outside on-fire locks input for the miss animation
        // and hides the hit box. Update shows it again when the lock expires.
        if (!m_bProjectileInHitBox && !m_bOnFire) {
            m_fInputDelayTimer = m_fTapMissedInputDelay;
            cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_MISS_1);
            cMasterManager.GetInstance().m_PlayerManager.PlayMissAnim();
            m_HitBox.SetRenderer(false);
            return;
        }
        // Each projectile in the reticule is hit: encased ones get a standard hit pattern, and
        // centre overlaps get a homerun. The count is re-read after each hit because triggering
        // on-fire removes the other tracked projectiles.
        int activeProjectileCount = m_ActiveProjectiles.Count;
        for (int i = 0; i < activeProjectileCount; ++i) {
            switch (m_ActiveProjectiles[i].m_PositionState) {
                case cProjectile.ePositionState.NONE:
                case cProjectile.ePositionState.OUTSIDE_RETICULE:
                    continue;
                case cProjectile.ePositionState.ENCASED_IN_RETICULE:
                    m_StandardHitPfx.Play();
                    if (m_ActiveProjectiles[i].m_ProjectileType == eProjectileTypes.BALL) {
                        // The projectile becomes untracked before HitProjectileType runs, so an
                        // on-fire trigger there does not remove the projectile being hit.
                        m_ActiveProjectiles[i].SetPitchPattern(m_PitchPatterns[m_PitchPatternShuffleBags[ePitchPatternType.STANDARD_HIT].GetNext()], 1, false);
                    } else {
                        m_ActiveProjectiles[i].SetPitchPattern(m_OneFrameHit, 1, false);
                    }
                    HitProjectileType(i, false);
                    activeProjectileCount = m_ActiveProjectiles.Count;
                    continue;
                case cProjectile.ePositionState.OVERLAPPING_CENTRE:
                    m_CameraManager.ShakeCamera(0.2f, 0.25f);
                    m_HomerunPfx.Play();
                    if (m_ActiveProjectiles[i].m_ProjectileType == eProjectileTypes.BALL) {
                        // When at most one ball is left to finish the level, the special last-ball
                        // homerun pattern is used.
                        if (m_LevelData.BallsLeftToLevelComplete() > 1) {
                            m_ActiveProjectiles[i].SetPitchPattern(m_PitchPatterns[m_PitchPatternShuffleBags[ePitchPatternType.HOMERUN].GetNext()], 1, false);
                        } else {
                            m_ActiveProjectiles[i].SetPitchPattern(m_LastBallHomerun, 1, false);
                        }
                    } else {
                        m_ActiveProjectiles[i].SetPitchPattern(m_OneFrameHit, 1, false);
                    }
                    if (m_ActiveProjectiles[i].m_ProjectileType == eProjectileTypes.BALL) {
                        HomerunSleep();
                    }
                    HitProjectileType(i, true);
                    activeProjectileCount = m_ActiveProjectiles.Count;
                    continue;
            }
        }
        // The swing animation plays for any tap that reached this point, including on-fire taps
        // with nothing in range.
        cMasterManager.GetInstance().m_PlayerManager.SetTrigger("Hit");
    }

    /// <summary>
    /// For each tracked projectile it compares screen distances from the hit box centre. The
    /// projectile edge nearest the centre against the reticule edge decides inside or outside.
    /// Inside, the projectile centre against the homerun edge decides centre overlap or encased.
    /// Example: reticule edge at 100 px and near edge at 60 px means inside; homerun edge at 30 px
    /// and centre at 25 px means a homerun.
    /// </summary>
    void CalculateProjectileScreenPositions() {
        if (!m_bPlayActive) {
            return;
        }
        bool prevStateWasOverlapping = m_bProjectileInHitBox;
        m_bProjectileInHitBox = false;
        m_fShortestInvLerp = 1;
        int activeProjectileCount = m_ActiveProjectiles.Count;
        for (int i = 0; i < activeProjectileCount; ++i) {
            if (!m_ActiveProjectiles[i].m_bTrackScreenPosition) {
                continue;
            }
            m_ProjectileCentreUiPosition = m_MainCamera.WorldToScreenPoint(m_ActiveProjectiles[i].m_BallPosition);
            m_HitBoxCentreUiPosition = m_MainCamera.WorldToScreenPoint(m_HitBox.transform.position);
            m_DirectionToCentre = (m_HitBoxCentreUiPosition - m_ProjectileCentreUiPosition).normalized;
            // The screen-space direction is reused as a world offset of one radius, giving the
            // point of the ball nearest the hit box centre.
            m_ProjectileInsideEdgeUiPosition = m_MainCamera.WorldToScreenPoint(m_ActiveProjectiles[i].m_BallPosition + (Vector3)(m_DirectionToCentre * m_ActiveProjectiles[i].m_fProjectileRadius));
            m_HitBoxStandardOutsideEdgeUiPosition = m_MainCamera.WorldToScreenPoint(m_HitBox.HitBoxStandardEdge(m_DirectionToCentre));

            float projectileDistanceFromCentre = Vector2.Distance(m_ProjectileInsideEdgeUiPosition, m_HitBoxCentreUiPosition);
            float hitBoxStandardOutsideEdgeUiDistance = Vector2.Distance(m_HitBoxStandardOutsideEdgeUiPosition, m_HitBoxCentreUiPosition);
            // In the example above this gives 0.6, and the smallest value over all projectiles
            // feeds the highlight.
            float invLerp = Mathf.InverseLerp(0, hitBoxStandardOutsideEdgeUiDistance, projectileDistanceFromCentre); //Clamps, shortest projectile distance for highlighting

            if (invLerp < m_fShortestInvLerp) {
                m_fShortestInvLerp = invLerp;
            }

            if (projectileDistanceFromCentre > hitBoxStandardOutsideEdgeUiDistance) { //Projectile outside reticule
                m_ActiveProjectiles[i].UpdatePositionState(cProjectile.ePositionState.OUTSIDE_RETICULE);
                // UpdatePositionState cleared tracking because the projectile left the reticule at
                // curve time 1 or later, so it passed unhit. A ball counts as a strike and clears
                // every tracked projectile. Other types are removed and the loop index is stepped
                // back.
                if (!m_ActiveProjectiles[i].m_bTrackScreenPosition) {
                    if (m_ActiveProjectiles[i].m_ProjectileType == eProjectileTypes.BALL) {
                        MissedProjectileType(eProjectileTypes.BALL);
                        RemoveActiveProjectile(i);
                        RemoveAllTrackedProjectiles();
                        break;
                    } else {
                        MissedProjectileType(m_ActiveProjectiles[i].m_ProjectileType);
                        RemoveActiveProjectile(i);
                        --i;
                        --activeProjectileCount;
                    }
                } else {
                    // Computed for projectiles still approaching.
                    m_HitBoxStandardOutsideEdgeHighlightUiPosition = m_MainCamera.WorldToScreenPoint(m_HitBox.HitBoxStandardEdgeHighlight(m_DirectionToCentre));
                }
            } else { //Projectile inside reticule
                m_HitBoxHomerunEdgeUiPosition = m_MainCamera.WorldToScreenPoint(m_HitBox.HitBoxHomerunEdge(m_DirectionToCentre));
                if (Vector2.Distance(m_ProjectileCentreUiPosition, m_HitBoxCentreUiPosition) <= Vector2.Distance(m_HitBoxHomerunEdgeUiPosition, m_HitBoxCentreUiPosition)) {
                    m_ActiveProjectiles[i].UpdatePositionState(cProjectile.ePositionState.OVERLAPPING_CENTRE);
                    // Tutorial step 7 freezes a homerun-position ball at curve time 1, shows the
                    // next screen and locks input.
                    if (m_bBattingTutorial) {
                        if (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial == 7) {
                            m_ActiveProjectiles[i].SetToCurveTime(1);
                            Time.timeScale = 0;
                            cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial++;
                            cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                            m_fInputDelayTimer = m_fTutorialScreenInputDelay;
                        }
                    }
                } else {
                    m_ActiveProjectiles[i].UpdatePositionState(cProjectile.ePositionState.ENCASED_IN_RETICULE);
                    if (m_bBattingTutorial) {
                        switch (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial) {
                            case 7:
                                // In steps 1 and 4 an encased ball freezes at curve time 0.8, and
                                // in step 7 at 1, each only after passing that time, so the player
                                // taps from the frozen frame.
                                if (m_ActiveProjectiles[i].m_fCurveTimer > 1f) {
                                    m_ActiveProjectiles[i].SetToCurveTime(1);
                                    Time.timeScale = 0;
                                    cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial++;
                                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                                    m_fInputDelayTimer = m_fTutorialScreenInputDelay;
                                }
                                break;
                            case 1:
                            case 4:
                                if (m_ActiveProjectiles[i].m_fCurveTimer > 0.8f) {
                                    m_ActiveProjectiles[i].SetToCurveTime(0.8f);
                                    Time.timeScale = 0;
                                    cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial++;
                                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                                    m_fInputDelayTimer = m_fTutorialScreenInputDelay;
                                }
                                break;
                        }
                    }
                } 
                m_bProjectileInHitBox = true;
            }
        }
        // Timescale changes only when the in-reticule state flips, and not in the tutorial. During
        // the homerun pause only the target is stored, and HomerunSleepResume applies it.
        if (m_bProjectileInHitBox != prevStateWasOverlapping && !m_bBattingTutorial) {
            m_fTimescale = !m_bProjectileInHitBox ? 1 : m_fTimescaleOnHitBoxEnter;
            if (!m_bHomerunSleeping) {
                Time.timeScale = m_fTimescale;
            }
        }
        m_HitBox.HighlightHitBox(m_fShortestInvLerp);
    }

    /// <summary>
    /// Applies scoring and feedback for the hit projectile, which SetPitchPattern has already
    /// untracked. Balls update the hit and homerun streaks and may start on-fire. Bombs break the
    /// streak and splat paint. Coins and stars add currency or stars, doubled when the matching
    /// doubler is set.
    /// </summary>
    void HitProjectileType(int activeProjectileIndex, bool homerun) {
        switch (m_ActiveProjectiles[activeProjectileIndex].m_ProjectileType) {
            case eProjectileTypes.BALL:
                m_nConsecutiveBallsHit++;
                if (homerun) {
                    // Tutorial homeruns add stars but never count toward on-fire.
                    if (!m_bBattingTutorial) { m_nConsecutiveHomerunsHit++; }
                    cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.AddStarHomerun();
                    if (cMasterManager.GetInstance().m_GameManager.m_bStarDoubler) {
                        cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.AddStarHomerun();
                    }
                    if (!m_bBattingTutorial) {
                        // Triggers only on reaching the threshold exactly. Example with a
                        // threshold of 3: the second homerun sets nearly-on-fire and the third
                        // starts on-fire.
                        if (m_nConsecutiveHomerunsHit == m_nConsecutiveHomerunsToOnFire) {
                            m_bOnFire = true;
                            RemoveAllTrackedProjectiles();

                            cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen.EnableFirestreaksEffect();
                            m_JumbotronManager.SetState(cJumbotronManager.eScreenState.ON_FIRE);
                            m_fOnFireTimer = cMasterManager.GetInstance().m_DifficultyManager.m_fOnFireDuration;

                            m_LevelData.AddFireStreak();

                            cMasterManager.GetInstance().m_PlayerManager.SetOnFire(true);
                            m_HitBox.SetRadiusOnFire();
                            GenerateNewWave(false, true, false);
                            // Assigned after GenerateNewWave so the on-fire pre-delay replaces the
                            // copied post delay, then the timer is rebuilt from the fire wave.
                            m_fPostWaveDelay = m_DifficultyManager.m_fOnFire_PreDelay;
                            ResetWaveDelayTimer();

                            cAudioManager.GetInstance().TryPlaySound(m_VO_OnFire_ShuffleBag.GetNext(), 0.5f, true, true);
                        } else if (m_nConsecutiveHomerunsHit == m_nConsecutiveHomerunsToOnFire - 1) {
                            cMasterManager.GetInstance().m_PlayerManager.SetNearlyOnFire();
                        }
                    }                   
                    cAudioManager.GetInstance().TryPlaySound(m_SFX_CrowdCheer_ShuffleBag.GetNext(), null, true, true);
                    cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_HIT_HOMERUN_1, null, true, true);
                    if (!m_bOnFire) {
                        cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.STING_HOME_RUN, null, true, true);
                        cAudioManager.GetInstance().TryPlaySound(m_VO_Homerun_ShuffleBag.GetNext(), 0.5f, true, true);
                    }
                    //vibration
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
                } else {
                    // A standard hit breaks the homerun streak and clears any on-fire or
                    // nearly-on-fire player state.
                    if(cMasterManager.GetInstance().m_PlayerManager.GetIsOnFire() || cMasterManager.GetInstance().m_PlayerManager.IsNearlyOnFire()) {
                        cMasterManager.GetInstance().m_PlayerManager.SetOnFire(false);
                    }
                    m_nConsecutiveHomerunsHit = 0;
                    cAudioManager.GetInstance().TryPlaySound(m_BallHitSfxShuffleBag.GetNext(), null, true, true);
                    //vibration
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
                }
                // While on fire the hit box keeps the radius from SetRadiusOnFire.
                if (!m_bOnFire) {
                    m_HitBox.SetRadius(m_nConsecutiveBallsHit, m_nConsecutiveHomerunsHit);
                }
                m_LevelData.AddBallHit(homerun, m_bOnFire);
                break;
            case eProjectileTypes.BOMB:
                // The bomb screen shows during the tutorial and on the first bomb ever hit,
                // recorded in PlayerPrefs. Setting the tutorial flag lets ProcessTap's step 0
                // branch dismiss it.
                if (m_bBattingTutorial || PlayerPrefs.GetInt("prefs_tutorial_batting_bomb_screen_seen") == 0) {
                    PlayerPrefs.SetInt("prefs_tutorial_batting_bomb_screen_seen", 1);
                    PlayerPrefs.Save();
                    m_bBattingTutorial = true;
                    Time.timeScale = 0;
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                    m_fInputDelayTimer = m_fTutorialScreenInputDelay;
                }
                if (cMasterManager.GetInstance().m_PlayerManager.GetIsOnFire() || cMasterManager.GetInstance().m_PlayerManager.IsNearlyOnFire()) {
                    cMasterManager.GetInstance().m_PlayerManager.SetOnFire(false);
                }
                m_nConsecutiveHomerunsHit = 0;
                cMasterManager.GetInstance().m_CameraManager.ShakeCamera(0.4f, 0.25f);
                cMasterManager.GetInstance().m_GameManager.ApplyPaintSplat(m_ActiveProjectiles[activeProjectileIndex].m_nColourIndex, m_bBattingTutorial);
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HIT_PAINT_BOMB, null, true, true);
                //Vibration
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
                break;
            case eProjectileTypes.COIN:
                cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.CollectCoinInGame();
                if (cMasterManager.GetInstance().m_GameManager.m_bCoinDoubler) {
                    cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.CollectCoinInGame();
                }
                cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.PlayCoinHitSfx();
                //vibration
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
                break;
            case eProjectileTypes.STAR:
                cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.AddStarHomerun();
                if (cMasterManager.GetInstance().m_GameManager.m_bStarDoubler) {
                    cMasterManager.GetInstance().m_GameManager.m_LockerKeyMeterDisplay.AddStarHomerun();
                }
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.HOMERUN_METER_FILL, null, true, true);
                //vibration
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Public so other code can report misses. The tutorial only counts step 3 misses and reopens
    /// its screen after three in a row. In play, a missed ball outside on-fire resets the streaks,
    /// costs a life, zooms the camera, delays the next pitch and plays strike or game-over audio.
    /// Missed non-balls have no effect.
    /// </summary>
    public void MissedProjectileType(eProjectileTypes projectileType) {
        if (!m_bPlayActive) { return; }
        if (m_bBattingTutorial) { //For tutorial. Means that if the player misses the tutorial 3 times, it shows the tutorial again with animation to help.
            if (cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial == 3) { //Miss tutorial
                m_nTutorialBallsMissedConsecutively++;
                if (m_nTutorialBallsMissedConsecutively == 3) {
                    Time.timeScale = 0;
                    cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.BASEBALL_TUTORIAL_SCREEN);
                    m_fInputDelayTimer = m_fTutorialScreenInputDelay;
                    m_nTutorialBallsMissedConsecutively = 0;
                }
            }
            return;
        }
        switch (projectileType) {
            case eProjectileTypes.BALL:
                if (m_bOnFire) { break; }
                m_nConsecutiveBallsHit = 0;
                m_nConsecutiveHomerunsHit = 0;
                m_HitBox.SetRadius(m_nConsecutiveBallsHit, m_nConsecutiveHomerunsHit);
                m_RunData.LoseLife();
                if (cMasterManager.GetInstance().m_PlayerManager.GetIsOnFire() || cMasterManager.GetInstance().m_PlayerManager.IsNearlyOnFire()) {
                    cMasterManager.GetInstance().m_PlayerManager.SetOnFire(false);
                }
                m_CameraManager.ZoomByLivesLeft(m_RunData.m_nLives);
                m_fWaveProjectileDelayTimer += m_fStrikeProjectileDelay;
                cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BALL_STRIKE, null, true, true);
                cAudioManager.GetInstance().TryPlaySound(m_SFX_CrowdBoo_ShuffleBag.GetNext(), 0.25f, true, true);
                if (m_RunData.m_nLives > 0) {
                    cAudioManager.GetInstance().TryPlaySound(m_VO_Strike_ShuffleBag.GetNext(), null, true, true);
                } else {
                    cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.STING_GAME_OVER, null, true, true);
                    cAudioManager.GetInstance().TryPlaySound(m_VO_GameOver_ShuffleBag.GetNext(), 0.5f, true, true);
                }
                break;
            case eProjectileTypes.BOMB:
                break;
            case eProjectileTypes.COIN:
                break;
            case eProjectileTypes.STAR:
                break;
        }
    }

    #endregion
    /* ---------------------- */

    public void UpdateBallModel() {
        GameObject newBallPrefab = cMasterManager.GetInstance().m_CollectionSetManager.GetEquippedBallPrefab();
        m_ProjectilePrefabsDictionary[eProjectileTypes.BALL] = newBallPrefab;

        Stack<cProjectile> oldBallStack = m_ProjectileStacks[eProjectileTypes.BALL];
        int ballStackSize = oldBallStack.Count;
        Stack<cProjectile> newStack = new Stack<cProjectile>(ballStackSize);
        cProjectile oldBall = null;
        for (int i = 0; i < ballStackSize; ++i) {
            oldBall = oldBallStack.Pop();
            Destroy(oldBall.m_ProjectileTransform.gameObject);
            oldBall.Init(oldBall.m_ProjectileType, newBallPrefab, transform, oldBall.m_fPitchPosition, oldBall.m_fPitchDistance);
            oldBall.m_ProjectileTransform.gameObject.SetActive(false);
            newStack.Push(oldBall);
        }
        m_ProjectileStacks[eProjectileTypes.BALL] = newStack;

        int activeProjectileCount = m_ActiveProjectiles.Count;
        for (int i = 0; i < activeProjectileCount; ++i) {
            oldBall = m_ActiveProjectiles[i];
            if (oldBall.m_ProjectileType == eProjectileTypes.BALL) {
                Destroy(oldBall.m_ProjectileTransform.gameObject);
                oldBall.Init(oldBall.m_ProjectileType, newBallPrefab, transform, oldBall.m_fPitchPosition, oldBall.m_fPitchDistance);
            }      
        }
    }

    /* ----- PAINT BOMB SPLAT ----- */
    void InitPaintSplatPool() {
        m_PaintBombSplatPool = new cPaintBombSplat[m_nPaintBombSplatPoolSize];
        for (int i = 0; i < m_nPaintBombSplatPoolSize; ++i) {
            m_PaintBombSplatPool[i] = Instantiate(m_PaintBombSplatPrefab, transform);
            m_PaintBombSplatPool[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Splats only when the bomb ended at floor height, y of 0.22 or less. The splat height depends
    /// on depth, and each splat takes a random spin about the vertical and a scale from 0.8 to 1.2.
    /// </summary>
    void PlacePaintSplat(cProjectile projectile) {
        Vector3 position = projectile.m_BallPosition;
        if (position.y <= 0.22f) {
            //Ball is on floor level
            cPaintBombSplat splat = m_PaintBombSplatPool[m_nPaintBombSplatPoolIndex];
            position.y = position.z > 7.5f ? -0.045f : 0.025f;
            splat.transform.position = position;
            Vector2 randomDir = UnityEngine.Random.insideUnitCircle;
            // Facing up, with a random horizontal up vector, gives a random rotation about the
            // vertical axis.
            splat.gameObject.transform.rotation = Quaternion.LookRotation(Vector3.up, new Vector3(randomDir.x, 0, randomDir.y));
            splat.gameObject.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.8f, 1.2f);
            splat.SetColour(projectile.m_nColourIndex);
            splat.gameObject.SetActive(true);
            // Advances the ring buffer. Example with size 8: index 7 wraps to 0, reusing the
            // oldest splat.
            m_nPaintBombSplatPoolIndex = (m_nPaintBombSplatPoolIndex += 1) % m_nPaintBombSplatPoolSize;
        }
    }

}
