/*
 * Runs the game's audio from one persistent component. It keeps a fixed pool of AudioSource
 * channels for effects, two ambient sources and two music sources. Awake turns the inspector lists
 * into lookup dictionaries, creates every source, and loads effect and music clips synchronously
 * from Resources; ambient clips load asynchronously when the ambience changes. Public methods
 * mostly set target clips, fade timers, switch states and queue entries, and Update moves the
 * ambient and music state machines, the per-channel fade-outs and the music queue forward each
 * frame. Effects take channels in turn, and m_SoundsPlayedOnChannel records each channel's sound,
 * with eSound.COUNT meaning empty.
 */
using UnityEngine;
using System.Collections.Generic;

// Audio Manager

// This class loads the sound data and plays it back when called
// Supports looping, single play, or delayed sounds
// Supports pause, disable, enable, and overlapping

public class cAudioManager : MonoBehaviour 
{
	#region // STRUCS //

	/// <summary>
	/// Awake skips entries set to NOT_SET. COUNT is the upper bound for LoadCommonSounds and is
	/// also the value stored on a channel that holds no sound.
	/// </summary>
	public enum eSound
	{
		NOT_SET = -1,
		BUTTON_PRESS,
		BALL_HIT_1,
		BALL_HIT_2,
		BALL_HIT_3,
		BALL_HIT_HOMERUN_1,
		BALL_THROW_STANDARD,
		BALL_THROW_FASTBALL,
		BALL_THROW_CURVEBALL,
		BALL_THROW_CORKSCREWBALL,
		BALL_THROW_DROPBALL,
		VO_GAMETITLE,
		VO_CARDMATCH_1,
		VO_CARDMATCH_2,
		VO_CARDMATCH_3,
		VO_CARDFAIL_1,
		VO_CARDFAIL_2,
		VO_CARDFAIL_3,
		VO_CARDFAIL_4,
		VO_GAMESTART_1,
		VO_GAMESTART_2,
		VO_GAMESTART_3,
		VO_HOMERUN_1,
		VO_HOMERUN_2,
		VO_HOMERUN_3,
		VO_HOMERUN_4,
		VO_HOMERUN_5,
		VO_HOMERUN_6,
		VO_LEVELUP_1,
		VO_LEVELUP_2,
		VO_LEVELUP_3,
		VO_LEVELUP_4,
		VO_STRIKE_1,
		VO_STRIKE_2,
		VO_STRIKE_3,
		VO_STRIKE_4,
		VO_GAMEOVER_1,
		VO_GAMEOVER_2,
		VO_GAMEOVER_3,
		VO_ONFIRE_1,
		VO_ONFIRE_2,
		JUMBOTRON_ASCEND,
		JUMBOTRON_SIMPLE,
		FREE_GIFT_OPEN,
		FREE_GIFT_COINS,
		HOMERUN_METER_FILL,
		HOMERUN_METER_FULL,
		LOCKERS_CARD_TURN,
		LOCKERS_CARD_REVEAL,
		LOCKERS_CARD_SHUFFLE,
		CHARACTER_UNLOCK,
		CHARACTER_UNLOCK_DUPLICATE,
		GAME_START,
		BALL_MISS_1,
		SCREEN_CRACK,
		HIT_PAINT_BOMB,
		HIT_COIN,
		COUNTDOWN,
		COUNTDOWN_GO,
		CROWD_CHEER_1,
		CROWD_CHEER_2,
		CROWD_BOO_1,
		CROWD_BOO_2,
		BUTTON_PRESS_NEGATIVE,
		CHARACTER_SWITCH_1,
		CHARACTER_SWITCH_2,
		CHARACTER_SWITCH_3,
		CHARACTER_SWITCH_4,
		BALL_STRIKE,
        ON_FIRE_LOOP,
        STING_HOME_RUN,
		STING_LEVEL_UP,
		STING_GAME_OVER,
		COUNT
	}


	/// <summary>
	/// COUNT sizes m_MusicClips and bounds LoadMusic, so every value below COUNT needs an entry in
	/// m_MusicList.
	/// </summary>
	public enum eMusic
	{
		NOT_SET = -1,
		MAIN_MENU,
		COUNT
	}


	/// <summary>
	/// Passing NOT_SET to ChangeAmbient fades out whatever ambience is playing and leaves none
	/// current.
	/// </summary>
	public enum eAmbient
	{
		NOT_SET = -1,
		DEFAULT,
		JUNGLE,
		SNOW,
		CANDY,
		SPACE,
		VOLCANIC,
		BEACH,
		COUNT
	}


	/// <summary>
	/// The transition type is read only when an ambience is already current. CROSS_FADE overlaps
	/// both ambient sources, while FADE_IN_OUT fades the old clip out completely before the new one
	/// is loaded in.
	/// </summary>
	public enum eAmbientTransitionType
	{
		FADE_IN_OUT,
		CROSS_FADE,
	}


	/// <summary>
	/// Inspector entry for one effect. Awake spreads it into separate dictionaries, and looped,
	/// UISound and a positive delay are recorded only when set, so the lookups test for the key
	/// rather than its value.
	/// </summary>
	[System.Serializable]
	public class cSoundClipInfo
	{
		[HideInInspector]
		public string name;
		public eSound sound;
		[HideInInspector]
		public string filePath;
		public bool looped;
		public float delay;
		public bool UISound;
		public float volume = 1.0f;
	}


	/// <summary>
	/// Awake stores the whole entry in m_MusicClipInfo, keyed by music. filePath is the Resources
	/// path that LoadMusic loads, and volume is the target level for playback and fade-in.
	/// </summary>
	[System.Serializable]
	public class cMusicClipInfo
	{
		[HideInInspector]
		public string name;
		public eMusic music;
		[HideInInspector]
		public string filePath;
		public bool looped;
		public float volume = 1.0f;
	}


	/// <summary>
	/// The entry itself becomes m_CurrentAmbient, and its volume is the level that FADE_IN and
	/// CROSS_FADE raise the new source to.
	/// </summary>
	[System.Serializable]
	public class cAmbientClipInfo
	{
		[HideInInspector]
		public string name;
		public eAmbient ambient;
		[HideInInspector]
		public string filePath;
		public float volume = 1.0f;
	}


	/// <summary>
	/// Loaded record per effect, held in m_SoundsLoaded. Because it is a struct, TryGetValue copies
	/// it out, and a missing key yields a default value whose null clip TryPlaySound checks for.
	/// </summary>
	private struct cSoundData
	{
		public eSound m_Type;
		public bool m_bLoop;
		public AudioClip m_AudioClip;
		public float delay;
		public float volume;
	}


	/// <summary>
	/// While the state is DONE, Update leaves both music sources alone and the music queue can
	/// advance.
	/// </summary>
	private enum eMusicSwitchState
	{
		FADE_OUT_THEN_IN,
		FADE_IN,
		FADE_OUT,
		DONE
	}

	/// <summary>
	/// Update steps through these states. FADE_OUT unloads the old clips, RELOAD waits for the
	/// async load on the active source, FADE_IN raises its volume, and CROSS_FADE does the load and
	/// both fades together on the two sources.
	/// </summary>
	private enum eAmbientSwitchState
	{
		FADE_OUT,
		RELOAD,
		FADE_IN,
		CROSS_FADE,
        DONE
	}

	/// <summary>
	/// A queued music request. When m_bOverrideFade is set, the three-argument PlayMusic runs with
	/// m_bFade and m_fFadeTime. A null m_fFadeAfter waits for the current source to stop, and a
	/// value starts the track once the play position passes that many seconds.
	/// </summary>
	private struct sQueue
	{
		public eMusic	m_Music;
		public bool		m_bOverrideFade;
		public float	m_fFadeTime;
		public bool		m_bFade;
		public float?	m_fFadeAfter;
	}

	#endregion // STRUCS //
	#region // INSPECTOR VARS //

	/// <summary>
	/// Start reparents this object under the listener at a local position of zero, which carries
	/// every child source with it.
	/// </summary>
	[Tooltip( "If set to true, the script will find Audio Listener and set it as parent of this GameObject" ),Space( 2f )]
	public bool m_AutoAttachToAudioListener = true;

	/// <summary>
	/// Read once in Awake to size the channel arrays and create the channel objects. Every channel
	/// loop is bounded by this field, so it must not change after Awake.
	/// </summary>
	[Tooltip( "How many sounds (max) do you want to be able to play simultaneously?" ), Range( 2, 128 )]
	public int m_AudioChannels = 32;

	// music global settings
	[Header( "Music fade in/out global settings" )]
	public bool m_MusicShouldFadeInOut		= true;
	/// <summary>
	/// Seconds for one full music fade, used as a divisor in Update. With 0.5 and a 0.02 s frame,
	/// the fade timer advances 0.04 per frame and the fade finishes in 25 frames.
	/// </summary>
	public float m_MusicFadeTime			= 0.5f;

	[Header( "List of audio clips used in the game" )]
	public List<cSoundClipInfo> m_SoundsList = new List<cSoundClipInfo>();
	public List<cMusicClipInfo> m_MusicList	 = new List<cMusicClipInfo>();
	public List<cAmbientClipInfo> m_AmbientList	 = new List<cAmbientClipInfo>();

	#endregion // INSPECTOR VARS //
	#region // PRIVATE VARS //

	/// <summary>
	/// The music last requested. ToggleMusicGlobal replays it when music is turned back on.
	/// </summary>
	private eMusic m_CurrentMusic			= eMusic.NOT_SET;
	/// <summary>
	/// A null value means no ambience is wanted, which makes the FADE_OUT state end in DONE instead
	/// of RELOAD.
	/// </summary>
	private cAmbientClipInfo m_CurrentAmbient;

	/// <summary>
	/// The pair is indexed by m_nActiveAmbient, and 1 - m_nActiveAmbient is the other source.
	/// </summary>
	private AudioSource[]	m_Ambient		 = new AudioSource[ 2 ];

	/// <summary>
	/// Round-robin cursor into m_Channels. PlaySound advances it and wraps it to 0 when it reaches
	/// m_AudioChannels.
	/// </summary>
	private int m_NextFreeChannel			 = 0;
	/// <summary>
	/// Index 0 or 1 into m_MusicSource. Switching between the two sources always uses 1 - value.
	/// </summary>
	private int m_CurrentMusicSource		 = 0;

	/// <summary>
	/// Filled only by LoadCommonSounds, one entry per eSound that has a path.
	/// </summary>
	private Dictionary<eSound, cSoundData> m_SoundsLoaded = new Dictionary<eSound, cSoundData>();
	/// <summary>
	/// Shared scratch struct. LoadCommonSounds fills it before each Add, which stores a copy, and
	/// TryPlaySound overwrites it with each lookup.
	/// </summary>
	private cSoundData m_TemporarySoundData;
	
	/// <summary>
	/// Channel indices that Update is fading out. An entry is removed once its channel reaches zero
	/// volume.
	/// </summary>
	private List<int> m_SoundsToFadeOut		 = new List<int>();

	private bool m_bMusicEnabled			 = true;
	private bool m_bSoundEnabled			 = true;

	private List<cIngameSound> m_IngameSounds = new List<cIngameSound>();

	/// <summary>
	/// Chooses which of the two ambient sources is current. CROSS_FADE flips it when the crossfade
	/// ends, and ChangeAmbient(NOT_SET) resets it to 0.
	/// </summary>
	private int                m_nActiveAmbient;
	private eAmbientSwitchState m_AmbientSwitchState = eAmbientSwitchState.DONE;
	/// <summary>
	/// Set only for channels that PauseIngameSounds paused, so unpausing resumes those channels and
	/// leaves the rest alone.
	/// </summary>
	private bool[]			m_ChannelAudioPaused;
	/// <summary>
	/// The sound last assigned to each channel, or eSound.COUNT when free. A finished one-shot
	/// stays recorded until the channel is reused, stopped or faded out.
	/// </summary>
	private eSound[]		m_SoundsPlayedOnChannel;
	private AudioSource[]	m_Channels;
	private eMusicSwitchState m_MusicSwitchState = eMusicSwitchState.DONE;
	private AudioSource[]	m_MusicSource	 = new AudioSource[ 2 ];
	/// <summary>
	/// These dictionaries come from the inspector list in Awake. The UI and looped maps hold only
	/// true entries, and the delay map holds only delays above zero.
	/// </summary>
	private Dictionary<eSound, bool> m_SoundIsUsedInUI			= new Dictionary<eSound, bool>();
	private Dictionary<eSound, float> m_SoundIsDelayed			= new Dictionary<eSound, float>();
	private Dictionary<eSound, bool> m_SoundIsLooped			= new Dictionary<eSound, bool>();
	private Dictionary<eSound, float> m_SoundVolume				= new Dictionary<eSound, float>();
	private Dictionary<eSound, string> m_SoundsPath				= new Dictionary<eSound, string>();
	private Dictionary<eAmbient, cAmbientClipInfo> m_AmbientClipInfo = new Dictionary<eAmbient, cAmbientClipInfo>();
	private Dictionary<eMusic, cMusicClipInfo> m_MusicClipInfo	= new Dictionary<eMusic, cMusicClipInfo>();
	/// <summary>
	/// The pending asynchronous ambient load. RELOAD or CROSS_FADE takes its asset once isDone is
	/// true, then clears it.
	/// </summary>
	private ResourceRequest m_AmbientRequest;
	/// <summary>
	/// While this is true, Update does not advance the ambient state machine, so no ambient fade
	/// moves while sounds are paused.
	/// </summary>
	private bool m_bSoundsPaused;

	/// <summary>
	/// Seconds the current music fade lasts.
	/// </summary>
	private float m_fCurrentMusicFadeTime;
	/// <summary>
	/// Fade progress from 0 to 1. The music volume is Lerp(start, end, timer).
	/// </summary>
	private float m_fMusicFadeTimer;
	private float m_fMusicFadeStartVolume;
	private float m_fMusicFadeEndVolume;
	/// <summary>
	/// Indexed by (int)eMusic and filled by LoadMusic.
	/// </summary>
	private AudioClip[] m_MusicClips;

	// batch
	private sQueue m_BatchQueue = new sQueue();
	/// <summary>
	/// FIFO of music requests. QueueMusic fills the scratch struct m_BatchQueue and adds it, and
	/// since sQueue is a struct each entry keeps its own copy of the values.
	/// </summary>
	private List<sQueue> m_MusicQueue = new List<sQueue>();

	#endregion // PRIVATE VARS //
	#region // PROPERTIES //

	/// <summary>
	/// Set by the first instance to run Awake. GetInstance returns null before then.
	/// </summary>
	private static cAudioManager m_Instance;

	#endregion // PROPERTIES //
	#region // MONO METHODS //

	public static cAudioManager GetInstance()
	{
		return( m_Instance );
	}


	/// <summary>
	/// Subscribes before the duplicate check, so a duplicate also subscribes. Its Destroy(this)
	/// then triggers OnDestroy, which removes that handler again.
	/// </summary>
	private void Awake()
	{
		AdFrameworkManager.AdvertsHaveAudio		+= AdvertsHaveAudio;

		if( m_Instance == null )
		{
			m_Instance = this;
			GameObject.DontDestroyOnLoad( gameObject );
		} 
		else
		{
			// Removes only this component, and returns so that a duplicate builds no channels.
			Destroy( this );
			return;
		}

		int numSounds = m_SoundsList.Count;

		for( int i = 0; i < numSounds; ++i )
		{
			cSoundClipInfo soundInfo = m_SoundsList[ i ];

			// Entries left at NOT_SET are skipped entirely.
			if ( soundInfo.sound == eSound.NOT_SET )
				continue;

			if( soundInfo.looped )
				m_SoundIsLooped.Add( soundInfo.sound, true );

			// Each sound may appear only once in m_SoundsList, because Dictionary.Add throws on a
			// duplicate key. The same applies to music and ambient entries below.
			m_SoundVolume.Add( soundInfo.sound, soundInfo.volume );
			m_SoundsPath.Add( soundInfo.sound, soundInfo.filePath );

			if( soundInfo.delay > 0f )
				m_SoundIsDelayed.Add( soundInfo.sound, soundInfo.delay );
			if( soundInfo.UISound )
				m_SoundIsUsedInUI.Add( soundInfo.sound, true );
		}

		int numMusic = m_MusicList.Count;

		for( int i = 0; i < numMusic; ++i )
		{
			m_MusicClipInfo.Add( m_MusicList[ i ].music, m_MusicList[ i ] );
		}

		int numAmbient = m_AmbientList.Count;

		for( int i = 0; i < numAmbient; ++i )
		{
			m_AmbientClipInfo.Add( m_AmbientList[ i ].ambient, m_AmbientList[ i ] );
		}

		m_ChannelAudioPaused		= new bool[ m_AudioChannels ];
		m_SoundsPlayedOnChannel		= new eSound[ m_AudioChannels ];
		m_Channels					= new AudioSource[ m_AudioChannels ];
       	// One slot per music value below COUNT, matching the loop in LoadMusic.
       	m_MusicClips 				= new AudioClip[(int)eMusic.COUNT];

		GameObject sourceObject;

		for( int i = 0; i < m_AudioChannels; ++i )
		{
			sourceObject = new GameObject( "Channel_" + i );
			sourceObject.transform.SetParent( gameObject.transform );
			sourceObject.transform.localPosition = Vector3.zero;
			m_Channels[ i ]				= sourceObject.AddComponent< AudioSource >();
			m_Channels[ i ].playOnAwake = false;

			// eSound.COUNT marks the channel as free.
			m_SoundsPlayedOnChannel[ i ] = eSound.COUNT;
			m_ChannelAudioPaused[ i ]	 = false;
		}

		sourceObject = new GameObject( "Ambient_01" );
		sourceObject.transform.SetParent( gameObject.transform );
		sourceObject.transform.localPosition = Vector3.zero;
		m_Ambient[ 0 ]			 = sourceObject.AddComponent< AudioSource >();
		m_Ambient[ 0 ].loop		 = true;
		m_Ambient[ 0 ].playOnAwake = false;
		// Ambient sources loop, and because they ignore listener volume they play at the level the
		// fades set, whatever AudioListener.volume is.
		m_Ambient[ 0 ].bypassReverbZones = false;
		m_Ambient[ 0 ].ignoreListenerVolume = true;

		sourceObject = new GameObject( "Ambient_02" );
		sourceObject.transform.SetParent( gameObject.transform );
		sourceObject.transform.localPosition = Vector3.zero;
		m_Ambient[ 1 ]			 = sourceObject.AddComponent< AudioSource >();
		m_Ambient[ 1 ].loop		 = true;
		m_Ambient[ 1 ].playOnAwake = false;
		m_Ambient[ 1 ].bypassReverbZones = false;
		m_Ambient[ 1 ].ignoreListenerVolume = true;

		for( int i = 0; i < m_MusicSource.Length; ++i )
		{
			sourceObject = new GameObject( "Music_" + i );
			sourceObject.transform.SetParent( gameObject.transform );
			sourceObject.transform.localPosition	= Vector3.zero;
			m_MusicSource[ i ]			= sourceObject.AddComponent<AudioSource>();
			// Music sources also ignore listener volume and bypass reverb zones, so music stays
			// dry and at its fade level.
			m_MusicSource[ i ].ignoreListenerVolume = true;
			m_MusicSource[ i ].playOnAwake		= false;
			m_MusicSource[ i ].bypassReverbZones = true;
		}
		
		// The order matters. LoadCommonSounds reads m_SoundsPath and m_SoundVolume, and LoadMusic
		// reads m_MusicClipInfo and writes m_MusicClips, all of which are set up above.
		LoadCommonSounds();
		LoadMusic();
	}


	private void OnDestroy()
	{
		AdFrameworkManager.AdvertsHaveAudio		-= AdvertsHaveAudio;
	}


	private void Start()
	{
		// The saved settings store "disabled" flags, so both values are negated to get the enabled
		// flags.
		bool bPlayMusic = !cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting( cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO );
		bool bPlaySounds = !cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetPlayerSetting( cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX );
		
		m_bMusicEnabled = bPlayMusic;
		m_bSoundEnabled = bPlaySounds;
		
		if( m_AutoAttachToAudioListener )
		{
			AudioListener audioListener = FindObjectOfType< AudioListener >();
			if( audioListener )
			{
				transform.parent = audioListener.transform;
				transform.localPosition = Vector3.zero;
			} 
			else
			{
				Debug.LogError( "There is no Audio Listener in the scene!" );
			}
		}

		// When music is disabled, this still assigns the clip and sets the FADE_IN state but does
		// not play. Update skips music while it is disabled, so the fade waits until
		// ToggleMusicGlobal turns music back on.
		PlayMusic( eMusic.MAIN_MENU );
	}


	/// <summary>
	/// AudioListener.pause pauses every source together, independently of this class's own
	/// per-channel pause flags.
	/// </summary>
	void AdvertsHaveAudio( bool bHaveAudio )
	{
		if( bHaveAudio == true )
		{
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.pause = false;
		}
	}


	/// <summary>
	/// Each frame, Update advances the ambient transition, the music fade, the channel fade-outs
	/// and then the music queue, in that order.
	/// </summary>
	private void Update()
	{
		if( m_AmbientSwitchState != eAmbientSwitchState.DONE && !m_bSoundsPaused )
		{
			switch( m_AmbientSwitchState )
			{
			// Lowers the active source by 6 volume per second, so 0.8 at a 0.016 s frame drops
			// 0.096 a frame and reaches zero in about nine frames. It then stops the source,
			// unloads the clip and clears it. Once the active source has no clip, it does the same
			// to the other source, and only when both clips are null does it choose the next
			// state.
			case eAmbientSwitchState.FADE_OUT:
				if( m_Ambient[ m_nActiveAmbient ].clip != null )
				{
					m_Ambient[ m_nActiveAmbient ].volume = Mathf.Max( 0f, m_Ambient[ m_nActiveAmbient ].volume - Time.deltaTime * 6f );
					if( m_Ambient[ m_nActiveAmbient ].volume == 0f )
					{
						// Every play and stop of an ambient source is guarded by m_bSoundEnabled,
						// because ToggleSoundsGlobal does the starting and stopping while effects
						// are turned off.
						if( m_bSoundEnabled )
							m_Ambient[ m_nActiveAmbient ].Stop();
						Resources.UnloadAsset( m_Ambient[ m_nActiveAmbient ].clip );
						m_Ambient[ m_nActiveAmbient ].clip = null;
					}
				}
				else if( m_Ambient[ 1 - m_nActiveAmbient ].clip != null )
				{
					m_Ambient[ 1 - m_nActiveAmbient ].volume = Mathf.Max( 0f, m_Ambient[ 1 - m_nActiveAmbient ].volume - Time.deltaTime * 6f );
					if( m_Ambient[ 1 - m_nActiveAmbient ].volume == 0f )
					{
						if( m_bSoundEnabled )
							m_Ambient[ 1 - m_nActiveAmbient ].Stop();
						Resources.UnloadAsset( m_Ambient[ 1 - m_nActiveAmbient ].clip );
						m_Ambient[ 1 - m_nActiveAmbient ].clip = null;
					}
				}
				else
				{
					// After StopAmbient or NOT_SET, nothing is current, so the transition ends
					// here. Otherwise the pending request is loaded by RELOAD.
					if( m_CurrentAmbient == null )
						m_AmbientSwitchState = eAmbientSwitchState.DONE;
					else
						m_AmbientSwitchState = eAmbientSwitchState.RELOAD;
				}
				break;
			// Polls the async request each frame. When it completes, the clip goes onto the active
			// source, that source starts playing, and the state moves to FADE_IN from whatever
			// volume the source has.
			case eAmbientSwitchState.RELOAD:
				if( m_AmbientRequest != null && m_AmbientRequest.isDone )
				{
					m_Ambient[ m_nActiveAmbient ].clip = (AudioClip)m_AmbientRequest.asset;
					if( m_bSoundEnabled )
						m_Ambient[ m_nActiveAmbient ].Play();
					m_AmbientRequest = null;
					m_AmbientSwitchState = eAmbientSwitchState.FADE_IN;
				}
				break;
			// Raises the volume by 6 per second. Mathf.Min clamps the volume to exactly the
			// target, which is what lets the equality test end the fade.
			case eAmbientSwitchState.FADE_IN:
				m_Ambient[ m_nActiveAmbient ].volume = Mathf.Min( m_CurrentAmbient.volume, m_Ambient[ m_nActiveAmbient ].volume + Time.deltaTime * 6f );
				if( m_Ambient[ m_nActiveAmbient ].volume == m_CurrentAmbient.volume )
				{
					m_AmbientSwitchState = eAmbientSwitchState.DONE;
				}
				break;

			// On the frame the load completes, the clip goes onto the inactive source and starts
			// playing. On every other frame, both sources move 0.5 volume per second in opposite
			// directions, so going from 1.0 takes two seconds. The active index flips only once
			// the new source is at target and the old clip has been unloaded.
			case eAmbientSwitchState.CROSS_FADE:
				if( m_AmbientRequest != null && m_AmbientRequest.isDone )
				{
					m_Ambient[ 1 - m_nActiveAmbient ].clip = (AudioClip)m_AmbientRequest.asset;
					if( m_bSoundEnabled )
						m_Ambient[ 1 - m_nActiveAmbient ].Play();
					m_AmbientRequest = null;
				}
				else
				{
					float fFadeRate = Time.deltaTime * 0.5f;
					m_Ambient[ m_nActiveAmbient ].volume = Mathf.Max( 0f, m_Ambient[ m_nActiveAmbient ].volume - fFadeRate );
					if( m_Ambient[ m_nActiveAmbient ].volume == 0f )
					{
						if( m_bSoundEnabled )
							m_Ambient[ m_nActiveAmbient ].Stop();
						Resources.UnloadAsset( m_Ambient[ m_nActiveAmbient ].clip );
						m_Ambient[ m_nActiveAmbient ].clip = null;
					}
					m_Ambient[ 1 - m_nActiveAmbient ].volume = Mathf.Min( m_CurrentAmbient.volume, m_Ambient[ 1 - m_nActiveAmbient ].volume + fFadeRate );
					if( m_Ambient[ 1 - m_nActiveAmbient ].volume == m_CurrentAmbient.volume && m_Ambient[ m_nActiveAmbient ].clip == null )
					{
						m_nActiveAmbient = 1 - m_nActiveAmbient;
						m_AmbientSwitchState = eAmbientSwitchState.DONE;
					}
				}
				break;
			}
		}

		// The music state machine runs only while music is enabled. Turning music off mid-fade
		// therefore freezes the state where it is.
		if( m_bMusicEnabled && m_MusicSwitchState != eMusicSwitchState.DONE && m_MusicSource[ m_CurrentMusicSource ] != null )
		{
			
			switch( m_MusicSwitchState )
			{
			// The timer advances by deltaTime / fade time and is clamped to exactly 1, so the
			// equality test ends the fade and stops the source.
			case eMusicSwitchState.FADE_OUT:
				m_fMusicFadeTimer = Mathf.Min( 1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime );
				float fOutVolume = Mathf.Lerp( m_fMusicFadeStartVolume, 0f, m_fMusicFadeTimer );
				m_MusicSource[ m_CurrentMusicSource ].volume = fOutVolume;
				if( m_fMusicFadeTimer == 1f )
				{
					m_MusicSource[ m_CurrentMusicSource ].Stop();
					m_MusicSwitchState = eMusicSwitchState.DONE;
				}
				break;
			// Moves the volume from the start volume to the end volume that PlayMusic set from the
			// clip's configured volume.
			case eMusicSwitchState.FADE_IN:
				m_fMusicFadeTimer = Mathf.Min( 1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime );
				float fInVol = Mathf.Lerp( m_fMusicFadeStartVolume, m_fMusicFadeEndVolume, m_fMusicFadeTimer );
				m_MusicSource[ m_CurrentMusicSource ].volume = fInVol;
				if( m_fMusicFadeTimer == 1f )
				{
					m_MusicSwitchState = eMusicSwitchState.DONE;
				}
				break;
			// Fades the current source out, then switches to the other source, which PlayMusic
			// prepared with the new clip at volume 0. It resets the timer and fades that source
			// in, so the whole change takes twice the fade time.
			case eMusicSwitchState.FADE_OUT_THEN_IN:
				m_fMusicFadeTimer = Mathf.Min( 1f, m_fMusicFadeTimer + Time.deltaTime / m_fCurrentMusicFadeTime );
				float fFadeVol = Mathf.Lerp( m_fMusicFadeStartVolume, 0f, m_fMusicFadeTimer );
				m_MusicSource[ m_CurrentMusicSource ].volume = fFadeVol;
				if( m_fMusicFadeTimer == 1f )
				{
					m_MusicSource[ m_CurrentMusicSource ].Stop();
					m_MusicSwitchState = eMusicSwitchState.FADE_IN;
					m_CurrentMusicSource = 1 - m_CurrentMusicSource;
					m_fMusicFadeTimer = 0f;
					m_fMusicFadeStartVolume = 0f;
					if( m_bMusicEnabled )
						m_MusicSource[ m_CurrentMusicSource ].Play();
				}
				break;
            }
		}

		// Lowers each listed channel by 3 volume per second, so 1.0 takes about a third of a
		// second. When a channel reaches zero it is stopped, marked free and removed from the
		// list. In that case i does not advance, because RemoveAt shifts the next entry into the
		// same index, and the count is reread.
		int numSoundsToFade = m_SoundsToFadeOut.Count;
		if( numSoundsToFade > 0 )
		{
			int i = 0;
			while( i < numSoundsToFade )
			{
				AudioSource source = m_Channels[ m_SoundsToFadeOut[ i ] ];
				source.volume			= Mathf.Max( source.volume - Time.deltaTime * 3f, 0f );

				if( source.volume == 0f )
				{
					source.Stop();
					source.loop = false;
					m_SoundsPlayedOnChannel[ m_SoundsToFadeOut[ i ] ] = eSound.COUNT;
					m_SoundsToFadeOut.RemoveAt( i );
					numSoundsToFade		= m_SoundsToFadeOut.Count;
				}
				else
				{
					++i;
				}
			}
		}

		// handle the batch queue
		int batchQueueCount					 = m_MusicQueue.Count;

		// Only the head of the queue is examined, and only while no music fade is running. The
		// next entry therefore waits until the previous entry's fade-in has finished.
		if( batchQueueCount > 0 && m_MusicSwitchState == eMusicSwitchState.DONE )
		{
			AudioSource musicSource = m_MusicSource[ m_CurrentMusicSource ];
			sQueue queue = m_MusicQueue[ 0 ];

			// A silent current source starts the head entry immediately.
			if( musicSource == null ||
				musicSource.isPlaying == false )
			{
				if( queue.m_bOverrideFade )
				{
					PlayMusic( queue.m_Music, queue.m_bFade, queue.m_fFadeTime );
				}
				else
				{
					PlayMusic( queue.m_Music );
				}
				m_MusicQueue.RemoveAt( 0 );
			}
			else if( musicSource && musicSource.isPlaying == true )
			{
				// With a null m_fFadeAfter, the entry waits while the track is playing. A looping
				// track keeps isPlaying true, so it waits until something stops that source.
				if( queue.m_fFadeAfter != null )
				{
					float fFadeAfterTime = (float)queue.m_fFadeAfter;
					// musicSource.time is the play position in seconds, so this starts the next
					// track partway through the current one.
					if( musicSource.time > fFadeAfterTime )
					{
						if( queue.m_bOverrideFade )
						{
							PlayMusic( queue.m_Music, queue.m_bFade, queue.m_fFadeTime );
						}
						else
						{
							PlayMusic( queue.m_Music );
						}
						m_MusicQueue.RemoveAt( 0 );
					}
					 
				}
			}
		}
	}


	/// <summary>
	/// StopSound stops the first channel holding a sound. Earlier channels have already been freed
	/// by this loop, so that first channel is channel i itself, and every occupied channel ends up
	/// stopped at once, without fading.
	/// </summary>
	public  void StopAllSounds( ) 
	{
		for( int i = 0; i < m_AudioChannels; ++i )
		{			
			m_ChannelAudioPaused[ i ]	= false;
			if( m_SoundsPlayedOnChannel[ i ] != eSound.COUNT )
				StopSound( m_SoundsPlayedOnChannel[ i ] );
		}
	}

	#endregion // MONO METHODS //
	#region // MUSIC PUBLIC METHODS //

	/// <summary>
	/// Leaves m_bOverrideFade false, so any m_bFade or m_fFadeTime left in the scratch struct from
	/// an earlier call is ignored, and the track plays with the global fade settings.
	/// </summary>
	public void QueueMusic( eMusic music, float? fFadeAfter = null )
	{
		m_BatchQueue.m_bOverrideFade = false;
		m_BatchQueue.m_Music = music;
		m_BatchQueue.m_fFadeAfter = fFadeAfter;
		m_MusicQueue.Add( m_BatchQueue );
	}


	/// <summary>
	/// Sets m_bOverrideFade, so Update starts this entry through the PlayMusic overload that takes
	/// the given fade flag and fade time.
	/// </summary>
	public void QueueMusic( eMusic music, bool bFade, float fFadeTime, float? fFadeAfter = null ) 
	{
		m_BatchQueue.m_bOverrideFade		= true;
		m_BatchQueue.m_Music				= music;
		m_BatchQueue.m_bFade				= bFade;
		m_BatchQueue.m_fFadeTime			= fFadeTime;
		m_BatchQueue.m_fFadeAfter			= fFadeAfter;
		m_MusicQueue.Add( m_BatchQueue );
	}


	/// <summary>
	/// Removes only the pending entries. The playing track and any fade in progress continue.
	/// </summary>
	public void ClearQueue() 
	{
		m_MusicQueue.Clear();
	}


	/// <summary>
	/// Uses the global fade settings. The early exit applies only when the same music is audible
	/// and no fade is running, so a track that is still playing but faded to volume 0 is started
	/// again.
	/// </summary>
	public void PlayMusic( eMusic music ) 
	{
		if (m_MusicClips.Length == 0)
		{
			return;
		}

		AudioSource musicSource = m_MusicSource[ m_CurrentMusicSource ];

		// if the music we want to play is currently playing, exit
		if( m_CurrentMusic == music &&
			musicSource.clip != null &&
			musicSource.isPlaying &&
			musicSource.volume != 0.0f &&
			m_MusicSwitchState == eMusicSwitchState.DONE
			)
		{
			return;
		}

		// no fade should happen
		if( !m_MusicShouldFadeInOut )
		{
			// swap track with no fade
			if( musicSource.clip != null && 
				m_bMusicEnabled )
			{
				musicSource.Stop();	
			}

			m_CurrentMusicSource		= 1 - m_CurrentMusicSource;
			musicSource					= m_MusicSource[ m_CurrentMusicSource ];
			m_CurrentMusic				= music;
			musicSource.clip			= m_MusicClips[ (int)music ];
			musicSource.loop			= m_MusicClipInfo[ music ].looped;
			musicSource.volume			= m_MusicClipInfo[ music ].volume;
			if( m_bMusicEnabled )
				musicSource.Play();
		}

		// fade should happen, but there is no music playing
		else if( musicSource.clip != null &&
				 !musicSource.isPlaying || musicSource.clip == null 
				)
		{
			// play current track
			musicSource.clip		    = m_MusicClips[ (int)music ];
			// The branch test above groups as (clip != null && !isPlaying) || clip == null,
			// because && binds tighter than ||. It is taken whenever the current source is silent,
			// and the track then fades in on that same source from 0.
			musicSource.loop			= m_MusicClipInfo[ music ].looped;
			musicSource.volume			= 0f;

			m_CurrentMusic				= music;
			m_fCurrentMusicFadeTime	    = m_MusicFadeTime;
			if( m_bMusicEnabled )
				musicSource.Play();
			m_MusicSwitchState			= eMusicSwitchState.FADE_IN;
			m_fMusicFadeTimer			= 0f;
			m_fMusicFadeStartVolume		= 0f;
			m_fMusicFadeEndVolume			= m_MusicClipInfo[ music ].volume;
		}

		// fade should happen, and there is music playing
		else if( m_MusicShouldFadeInOut )
		{
			// Reached whenever the current source is playing. The other source gets the new clip
			// at volume 0, and Update's FADE_OUT_THEN_IN fades the old track out, switches sources
			// and fades the new one in.
			m_fCurrentMusicFadeTime		= m_MusicFadeTime;

			AudioSource fadeOutSrc		= m_MusicSource[ 1 - m_CurrentMusicSource ];
			fadeOutSrc.clip				= m_MusicClips[ (int)music ];
			fadeOutSrc.loop				= m_MusicClipInfo[ music ].looped;
			fadeOutSrc.volume			= 0f;

			m_MusicSwitchState			= eMusicSwitchState.FADE_OUT_THEN_IN;
			m_fMusicFadeStartVolume		= musicSource.volume;
			m_fMusicFadeEndVolume			= m_MusicClipInfo[ music ].volume;
			m_fMusicFadeTimer			= 0f;
			m_CurrentMusic				= music;
		}
	}


	/// <summary>
	/// Works like PlayMusic(eMusic), but the caller's bFade and fFadeTime replace
	/// m_MusicShouldFadeInOut and m_MusicFadeTime for this one change.
	/// </summary>
	public void PlayMusic( eMusic music, bool bFade, float fFadeTime )
	{
		AudioSource musicSource = m_MusicSource[ m_CurrentMusicSource ];

		// if the music we want to play is currently playing, exit
		if( m_CurrentMusic == music &&
			musicSource.clip != null &&
			musicSource.isPlaying &&
			musicSource.volume != 0.0f &&
			m_MusicSwitchState == eMusicSwitchState.DONE
			)
		{
			return;
		}

		// no fade should happen
		if( !bFade )
		{
			// swap track with no fade
			if( musicSource.clip != null && 
				m_bMusicEnabled )
			{
				musicSource.Stop();	
			}

			m_CurrentMusicSource		= 1 - m_CurrentMusicSource;
			musicSource					= m_MusicSource[ m_CurrentMusicSource ];
			m_CurrentMusic				= music;
			musicSource.clip			= m_MusicClips[ (int)music ];
			musicSource.loop			= m_MusicClipInfo[ music ].looped;
			musicSource.volume			= m_MusicClipInfo[ music ].volume;
			if( m_bMusicEnabled )
				musicSource.Play();
		}

		// fade should happen, but there is no music playing
		else if( musicSource.clip != null &&
				 !musicSource.isPlaying || musicSource.clip == null 
		)
		{
			// play current track
			musicSource.clip		    = m_MusicClips[ (int)music ];
			musicSource.loop			= m_MusicClipInfo[ music ].looped;
			musicSource.volume			= 0f;

			m_CurrentMusic				= music;
			// fFadeTime becomes the divisor for the fade timer in Update.
			m_fCurrentMusicFadeTime		= fFadeTime;
			if( m_bMusicEnabled )
				musicSource.Play();
			m_MusicSwitchState			= eMusicSwitchState.FADE_IN;
			m_fMusicFadeTimer			= 0f;
			m_fMusicFadeStartVolume		= 0f;
			m_fMusicFadeEndVolume		= m_MusicClipInfo[ music ].volume;
		}

		// fade should happen, and there is music playing
		else if( bFade )
		{
			m_fCurrentMusicFadeTime		= fFadeTime;

			AudioSource fadeOutSrc		= m_MusicSource[ 1 - m_CurrentMusicSource ];
			fadeOutSrc.clip				= m_MusicClips[ (int)music ];
			fadeOutSrc.loop				= m_MusicClipInfo[ music ].looped;
			fadeOutSrc.volume			= 0f;

			m_MusicSwitchState			= eMusicSwitchState.FADE_OUT_THEN_IN;
			m_fMusicFadeStartVolume		= musicSource.volume;
			m_fMusicFadeTimer			= 0f;
			m_CurrentMusic				= music;
			m_fMusicFadeEndVolume		= m_MusicClipInfo[ music ].volume;
		}
	}


	/// <summary>
	/// A fade-out runs through Update and stops the source when it finishes. Without fading, the
	/// source stops immediately. Unless clearQueue is set, the queue then starts its next entry
	/// once the source is silent and the state is DONE.
	/// </summary>
	public void StopMusic( bool bFadeOut, float fFadeOutTime, bool clearQueue = false )
	{
		m_fCurrentMusicFadeTime = fFadeOutTime;

		if( bFadeOut )
		{
			m_fMusicFadeStartVolume		= m_MusicSource[ m_CurrentMusicSource ].volume;
			m_fMusicFadeTimer			= 0f;
			m_MusicSwitchState			= eMusicSwitchState.FADE_OUT;
		}
		else if( m_MusicSource[ m_CurrentMusicSource ] != null )
		{
			m_MusicSource[ m_CurrentMusicSource ].Stop();
		}

		if( clearQueue )
		{
			ClearQueue();
		}
	}


	/// <summary>
	/// Like the overload above, but it uses the global fade settings and never clears the queue.
	/// </summary>
	public void StopMusic()
	{
		m_fCurrentMusicFadeTime		= m_MusicFadeTime;

		if( m_MusicShouldFadeInOut )
		{
			m_fMusicFadeStartVolume		= m_MusicSource[ m_CurrentMusicSource ].volume;
			m_fMusicFadeTimer			= 0f;
			m_MusicSwitchState			= eMusicSwitchState.FADE_OUT;
		}
		else if( m_MusicSource[ m_CurrentMusicSource ] != null )
		{
			m_MusicSource[ m_CurrentMusicSource ].Stop();
		}
	}


	/// <summary>
	/// Loads every music clip synchronously at startup. Each eMusic value below COUNT needs an
	/// m_MusicList entry or the dictionary indexer throws, and a path Resources cannot find leaves
	/// a null clip.
	/// </summary>
	private void LoadMusic()
	{
		for( int i = 0; i < (int)eMusic.COUNT; ++i )
		{
			m_MusicClips[ i ]        = (AudioClip)Resources.Load( m_MusicClipInfo[ (eMusic)i ].filePath , typeof( AudioClip ) );
		}
	}


	/// <summary>
	/// Turning music on replays m_CurrentMusic through PlayMusic, which starts it again because the
	/// source is no longer playing. Turning music off stops both sources but keeps their clips.
	/// </summary>
	public void ToggleMusicGlobal( bool bEnabled )
	{
		if( m_bMusicEnabled != bEnabled )
		{
			m_bMusicEnabled = bEnabled;

			if( bEnabled )
				PlayMusic( m_CurrentMusic );
			else
			{
				if( m_MusicSource[ m_CurrentMusicSource ].clip != null )
					m_MusicSource[ m_CurrentMusicSource ].Stop();
				if( m_MusicSource[ 1 - m_CurrentMusicSource ].clip != null )
					m_MusicSource[ 1 - m_CurrentMusicSource ].Stop();
			}
		}
		m_bMusicEnabled = bEnabled;
	}

	#endregion // MUSIC PUBLIC METHODS //
	#region // AMBIENT PUBLIC METHODS //

	/// <summary>
	/// Asking for the ambience that is already current does nothing. Otherwise the new clip starts
	/// loading asynchronously, and m_CurrentAmbient is set at once so the fade-in target is known.
	/// Calling again before the load finishes replaces the pending request. The requested value
	/// needs an m_AmbientList entry, or the indexer throws.
	/// </summary>
	public void ChangeAmbient( eAmbient newAmbient, eAmbientTransitionType transitionType = eAmbientTransitionType.FADE_IN_OUT )
	{
		if( newAmbient == eAmbient.NOT_SET )
		{
			m_nActiveAmbient = 0;
			m_CurrentAmbient = null;
			m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
		}
		else if( m_CurrentAmbient == null || newAmbient != m_CurrentAmbient.ambient )
		{
			if( m_CurrentAmbient == null )
				m_AmbientSwitchState = eAmbientSwitchState.RELOAD;
			else if( transitionType == eAmbientTransitionType.CROSS_FADE )
				m_AmbientSwitchState = eAmbientSwitchState.CROSS_FADE;
			else
				m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;

			cAmbientClipInfo newAmbientInfo = m_AmbientClipInfo[ newAmbient ];

			m_AmbientRequest = Resources.LoadAsync( newAmbientInfo.filePath );
			m_CurrentAmbient = newAmbientInfo;
		}
	}


	/// <summary>
	/// Update fades out and unloads both ambient sources and then ends in DONE, because
	/// m_CurrentAmbient is null.
	/// </summary>
	public void StopAmbient()
	{
		m_CurrentAmbient = null;
		m_AmbientSwitchState = eAmbientSwitchState.FADE_OUT;
	}

	#endregion // AMBIENT PUBLIC METHODS //
	#region // SFX PUBLIC METHODS //

	/// <summary>
	/// An explicit delay, even 0, overrides the configured delay, since only null falls back to it.
	/// The configured volume is multiplied by pVolMod, so 0.8 × 0.5 gives 0.4. With allowDuplicates
	/// false, the call returns if any channel is still playing this sound. A sound with no loaded
	/// clip only logs an error.
	/// </summary>
	public void TryPlaySound( eSound sound, float? delay = null, bool allowDuplicates = true, bool bypassReverb = true, float fPitch = 1f, bool bIgnoreActiveCheck = false, bool bIgnoreMute = false, float pVolMod = 1f ) 
	{
		if( !bIgnoreActiveCheck && !gameObject.activeInHierarchy )
			return;

		m_SoundsLoaded.TryGetValue( sound, out m_TemporarySoundData );

		if( !allowDuplicates )
		{
			for( int i = 0; i < m_AudioChannels; ++i )
			{
				if( m_SoundsPlayedOnChannel[ i ] == sound && m_Channels[ i ].isPlaying )
				{
					return;
				}
			}
		}

		if( m_TemporarySoundData.m_AudioClip != null )
		{
			if( delay == null && m_SoundIsDelayed.ContainsKey( sound ) )
				delay = m_SoundIsDelayed[ sound ];
			
			PlaySound( m_TemporarySoundData.m_AudioClip, sound, m_TemporarySoundData.m_bLoop, delay, m_TemporarySoundData.volume * pVolMod,
					   bypassReverb, fPitch, bIgnoreMute );
		} 
		else
		{
			Debug.LogError( "Trying to play sound which was not loaded properly -> " + sound + ". Check sounds list." );
		}
	}


	/// <summary>
	/// Acts on the first channel that holds the sound and then stops looking, so any other channels
	/// playing the same sound continue. With fading, that channel is handed to Update's fade list
	/// instead of being stopped here.
	/// </summary>
	public void StopSound( eSound sound, bool bFadeOut = false ) 
	{
		if( m_SoundsLoaded.ContainsKey( sound ) )
		{
			for( int i = 0; i < m_AudioChannels; ++i )
			{
				if( m_SoundsPlayedOnChannel[ i ] == sound )
				{
					if( !bFadeOut )
					{
						m_Channels[ i ].Stop();
						m_Channels[ i ].loop = false;
						m_SoundsPlayedOnChannel[ i ] = eSound.COUNT;
					}
					else
					{
						m_SoundsToFadeOut.Add( i );
					}
					break;
				}
			}
		}
	}


	/// <summary>
	/// Every registered object receives the pause changes from PauseIngameSounds and the enable
	/// changes from ToggleSoundsGlobal.
	/// </summary>
	public void RegisterInGameSound( cIngameSound sound )
	{
		m_IngameSounds.Add( sound );
	}


	/// <summary>
	/// Does nothing while effects are disabled. Pausing skips channels whose current sound is
	/// marked UISound and flags each channel it pauses, so unpausing resumes only those. Setting
	/// m_bSoundsPaused also freezes any ambient transition in Update.
	/// </summary>
	public void PauseIngameSounds( bool bPaused )
	{
		if( m_bSoundEnabled == false )
			return;
		
		int soundCount = m_IngameSounds.Count;
		
		for( int i = 0; i < soundCount; ++i )
		{
			m_IngameSounds[ i ].SetSoundPaused( bPaused );
		}
		
		if( !bPaused )
		{
			if( m_CurrentAmbient != null )
				m_Ambient[ m_nActiveAmbient ].UnPause();
			for( int i = 0; i < m_AudioChannels; ++i )
			{
				if( m_ChannelAudioPaused[i] )
				{
					m_ChannelAudioPaused[i]	= false;
					m_Channels[i].UnPause();
				}
			}
		}
		else
		{
			if( m_CurrentAmbient != null )
				m_Ambient[ m_nActiveAmbient ].Pause();
			for( int i = 0; i < m_AudioChannels; ++i )
			{
				if( m_Channels[ i ].isPlaying && !m_SoundIsUsedInUI.ContainsKey( m_SoundsPlayedOnChannel[ i ] ) )
				{
					m_ChannelAudioPaused[i]	= true;
					m_Channels[i].Pause();
				}
			}
		}
		
		m_bSoundsPaused			= bPaused;
	}


	/// <summary>
	/// Only the change from enabled to disabled stops the channels and frees them. Enabling starts
	/// no earlier effects again. The active ambient source is then started or stopped to match the
	/// new setting.
	/// </summary>
	public void ToggleSoundsGlobal( bool bEnabled )
	{
		if( m_bSoundEnabled && !bEnabled )
		{
			for( int i = 0; i < m_AudioChannels; ++i )
			{
				if( m_Channels[ i ].clip != null )
				{
					m_Channels[ i ].Stop();
				}
				m_SoundsPlayedOnChannel[ i ] = eSound.COUNT;
			}
		}

		m_bSoundEnabled = bEnabled;

		int soundCount = m_IngameSounds.Count;

		for( int i = 0; i < soundCount; ++i )
		{
			m_IngameSounds[ i ].SetSoundEnabled( bEnabled );
		}

		if( bEnabled )
			m_Ambient[ m_nActiveAmbient ].Play();
		else
			m_Ambient[ m_nActiveAmbient ].Stop();
	}


	public bool IsAudioEnabled()
	{
		return m_bSoundEnabled;
	}


	public bool IsMusicEnabled()
	{
		return m_bMusicEnabled;
	}


	/// <summary>
	/// Checks only the first channel holding the sound. A finished one-shot stays recorded on its
	/// channel, so the isPlaying check is what shows it has ended.
	/// </summary>
	public bool IsSoundPlaying( eSound sound )
	{
		if( m_SoundsLoaded.ContainsKey( sound ) )
		{
			for( int i = 0; i < m_AudioChannels; ++i )
			{
				if( m_SoundsPlayedOnChannel[i] == sound ) 
				{
					if( m_Channels[i].isPlaying == true )
						return true;
					return false;
				}
			}
		}

		return false;
	}

	#endregion // SFX PUBLIC METHODS //
	#region // PRIVATE METHODS //

	/// <summary>
	/// Goes through every sound from BUTTON_PRESS up to COUNT and loads each one that has a path.
	/// m_SoundVolume is always filled alongside m_SoundsPath in Awake, so its indexer finds the
	/// key. A path Resources cannot find stores a null clip, which TryPlaySound then reports.
	/// </summary>
	private void LoadCommonSounds()
	{
		// load sounds game will use on a regular basis
		eSound sound;
		string path;

		for( sound = eSound.BUTTON_PRESS; sound < eSound.COUNT; ++sound )
		{
			m_TemporarySoundData.m_Type = sound;

			if( m_SoundsPath.TryGetValue( sound, out path ) )
			{
				m_TemporarySoundData.m_AudioClip        = (AudioClip)Resources.Load( path , typeof( AudioClip ) );
				m_TemporarySoundData.m_bLoop		    = m_SoundIsLooped.ContainsKey( sound );
				m_TemporarySoundData.volume				= m_SoundVolume[ sound ];
				
				m_SoundsLoaded.Add( sound, m_TemporarySoundData );
			}
		}
	}


	/// <summary>
	/// Uses the cursor channel unless it is a playing loop. In that case the scan moves forward at
	/// most m_AudioChannels steps to find a channel that is not a playing loop. If every channel is
	/// a playing loop, the scan wraps back to its start: with 4 channels and the cursor at 2, it
	/// visits 3, 0, 1 and 2 and reuses channel 2.
	/// </summary>
	private void PlaySound( AudioClip soundToPlay, eSound sound, bool bLoop, float? delay, float fVolume, bool bBypassReverb, float fPitch, bool bIgnoreMute = false ) 
	{
		AudioSource audioSource = m_Channels[ m_NextFreeChannel ];

		// skip looping channels (for ambience etc, we should have already faded out or stopped)
		if( audioSource.loop && audioSource.isPlaying )
		{
			// find next free (or soon to be free!)
			for( int i = 0; i < m_AudioChannels; ++i )
			{
				m_NextFreeChannel++;
				if( m_NextFreeChannel >= m_AudioChannels )
				{
					m_NextFreeChannel = 0;
				}
				audioSource = m_Channels[ m_NextFreeChannel ];
				if( !audioSource.loop || !audioSource.isPlaying )
				{
					break;
				}
			}
		}

		// Cuts off whatever the chosen channel was playing before the new clip is assigned.
		if( audioSource.isPlaying && m_bSoundEnabled )
		{
			audioSource.Stop();
		}

		// The sound and clip are recorded even when nothing plays, so StopSound and IsSoundPlaying
		// still find the channel.
		m_SoundsPlayedOnChannel[ m_NextFreeChannel ] = sound;
		audioSource.clip = soundToPlay;

		// bIgnoreMute lets this sound play while effects are disabled. Volume, reverb bypass and
		// pitch are set only when the sound actually plays.
		if( m_bSoundEnabled || bIgnoreMute )
		{
			audioSource.volume = fVolume;
			audioSource.bypassReverbZones = bBypassReverb;
			audioSource.pitch = fPitch;
			if( delay == null )
			{
				audioSource.Play();
			}
			else
			{
				audioSource.PlayDelayed( (float)delay );
			}
		}
		// Whether or not it played, the channel keeps this loop flag. The cursor then moves past
		// the channel and wraps to 0 at the end of the pool.
		audioSource.loop = bLoop;
		++m_NextFreeChannel;

		if( m_NextFreeChannel >= m_AudioChannels )
		{
			m_NextFreeChannel = 0;
		}
	}

	#endregion // PRIVATE METHODS //
}
