using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overlay of the game effects page: paint splats from hit bombs, screen cracks from pitches
/// that reach the screen, and the on-fire streaks. Everything is cleared when the page hides.
/// </summary>
public class cUIGameEffectsScreen : MonoBehaviour, IAwake
{
	[Header( "Paint Splats" )]
	public Color[] m_PaintColours;
	/// <summary>
	/// Used in turn; a new splat takes over the oldest one.
	/// </summary>
	public Image[] m_PaintSplats;
	public float m_fSplatFadeInTime = 0.1f;
	public float m_fSplatHoldTime = 2.0f;
	public float m_fSplatFadeOutTime = 1.0f;

	[Header( "Screen Cracks" )]
	public GameObject[] m_ScreenCracks;
	public GameObject m_FullscreenCrack;
	public float m_fCrackTime = 2.0f;

	[Header( "Fire Streaks" )]
	public GameObject m_FireStreaks;

	private float[] m_fSplatTimers;
	private int m_nNextSplat;
	private float m_fCrackTimer;
	private cShuffleBag< int > m_ColourBag;

	public void OnAwake()
	{
		cMasterManager.GetInstance().m_GameManager.m_GameEffectsScreen = this;

		m_fSplatTimers = new float[ m_PaintSplats.Length ];
		// Bomb colours are drawn from a bag so the same colour does not keep coming back.
		m_ColourBag = new cShuffleBag< int >();
		for ( int i = 0, iLen = m_PaintColours.Length; i < iLen; ++i ) {
			m_ColourBag.Add( i );
		}
	}

	private void OnDisable()
	{
		// Not woken by a page: nothing was set up.
		if ( m_fSplatTimers == null ) {
			return;
		}
		for ( int i = 0, iLen = m_PaintSplats.Length; i < iLen; ++i ) {
			m_fSplatTimers[ i ] = 0f;
			m_PaintSplats[ i ].gameObject.SetActive( false );
		}
		m_fCrackTimer = 0f;
		HideCracks();
		EnableFirestreaksEffect( false );
	}

	private void Update()
	{
		if ( m_fSplatTimers == null ) {
			return;
		}
		// Splats and cracks run on game time, so they stay put while the game is frozen.
		for ( int i = 0, iLen = m_PaintSplats.Length; i < iLen; ++i ) {
			if ( !m_PaintSplats[ i ].gameObject.activeSelf ) {
				continue;
			}
			m_fSplatTimers[ i ] += Time.deltaTime;
			float fTime = m_fSplatTimers[ i ];
			float fAlpha;
			if ( fTime < m_fSplatFadeInTime ) {
				fAlpha = fTime / m_fSplatFadeInTime;
			}
			else if ( fTime < m_fSplatFadeInTime + m_fSplatHoldTime ) {
				fAlpha = 1f;
			}
			else {
				fAlpha = 1f - ( fTime - m_fSplatFadeInTime - m_fSplatHoldTime ) / m_fSplatFadeOutTime;
			}
			SetSplatAlpha( m_PaintSplats[ i ], fAlpha );
			if ( fAlpha <= 0f && fTime >= m_fSplatFadeInTime ) {
				m_PaintSplats[ i ].gameObject.SetActive( false );
			}
		}

		if ( m_fCrackTimer > 0f ) {
			m_fCrackTimer -= Time.deltaTime;
			if ( m_fCrackTimer <= 0f ) {
				HideCracks();
			}
		}
	}

	//	Paint splats
	public int GetNextColour()
	{
		return m_ColourBag.GetNext();
	}

	/// <summary>
	/// An index outside the colours (-1 for a bomb never coloured) gives white.
	/// </summary>
	public Color GetColourWithIndex( int nIndex )
	{
		if ( nIndex < 0 || nIndex >= m_PaintColours.Length ) {
			return Color.white;
		}
		return m_PaintColours[ nIndex ];
	}

	/// <summary>
	/// bApplyInstantly skips the fade in, e.g. when the game freezes on the bomb tutorial.
	/// </summary>
	public void ApplyNewPaintSplat( int nColourIndex, bool bApplyInstantly )
	{
		if ( m_PaintSplats.Length == 0 ) {
			return;
		}
		Image splat = m_PaintSplats[ m_nNextSplat ];
		m_fSplatTimers[ m_nNextSplat ] = bApplyInstantly ? m_fSplatFadeInTime : 0f;
		m_nNextSplat = ( m_nNextSplat + 1 ) % m_PaintSplats.Length;

		Color colour = GetColourWithIndex( nColourIndex );
		colour.a = bApplyInstantly ? 1f : 0f;
		splat.color = colour;
		splat.gameObject.SetActive( true );
	}

	private void SetSplatAlpha( Image splat, float fAlpha )
	{
		Color colour = splat.color;
		colour.a = Mathf.Clamp01( fAlpha );
		splat.color = colour;
	}

	//	Screen cracks
	public void ApplyScreenCrack()
	{
		if ( m_ScreenCracks.Length == 0 ) {
			return;
		}
		HideCracks();
		m_ScreenCracks[ Random.Range( 0, m_ScreenCracks.Length ) ].SetActive( true );
		StartCrack();
	}

	public void ApplyFullscreenCrack()
	{
		HideCracks();
		if ( m_FullscreenCrack != null ) {
			m_FullscreenCrack.SetActive( true );
		}
		StartCrack();
	}

	private void StartCrack()
	{
		m_fCrackTimer = m_fCrackTime;
		cAudioManager.GetInstance().TryPlaySound( cAudioManager.eSound.SCREEN_CRACK );
	}

	private void HideCracks()
	{
		for ( int i = 0, iLen = m_ScreenCracks.Length; i < iLen; ++i ) {
			m_ScreenCracks[ i ].SetActive( false );
		}
		if ( m_FullscreenCrack != null ) {
			m_FullscreenCrack.SetActive( false );
		}
	}

	//	Fire streaks
	public void EnableFirestreaksEffect( bool bEnable = true )
	{
		if ( m_FireStreaks != null ) {
			m_FireStreaks.SetActive( bEnable );
		}
	}
}
