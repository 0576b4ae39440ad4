using UnityEngine;

/// <summary>
/// A sound source of the game world outside the audio manager's channels. It registers with the
/// audio manager, which pauses it with the game and mutes it with the sound effects setting.
/// </summary>
[RequireComponent( typeof( AudioSource ) )]
public class cIngameSound : MonoBehaviour 
{
	public AudioSource m_AudioSource;


	private void Start()
	{
		if( m_AudioSource == null )
			m_AudioSource = GetComponent< AudioSource >();

		cAudioManager.GetInstance().RegisterInGameSound( this );
		m_AudioSource.mute = !cAudioManager.GetInstance().IsAudioEnabled();
	}


	/// <summary>
	/// The audio manager keeps destroyed sounds in its list, so a missing source is skipped.
	/// </summary>
	public void SetSoundPaused( bool bPaused )
	{
		if( m_AudioSource == null )
			return;

		if( bPaused )
			m_AudioSource.Pause();
		else
			m_AudioSource.UnPause();
	}


	public void SetSoundEnabled( bool bEnabled )
	{
		if( m_AudioSource == null )
			return;

		m_AudioSource.mute = !bEnabled;
	}
}
