/*
 * Animates one collectable icon in a UI burst: after a start delay it flies out from a start
 * transform to a random nearby point, pauses, then flies to an end transform and hides itself.
 * Play or PlayReversed sets the delay and direction and enters START. Update counts one shared
 * timer down, and when it reaches zero StartState moves to the next phase and loads that phase's
 * duration. SetStartAndEndTransforms must be called before the explosion phase, because both
 * transforms are read there and while homing.
 */
using UnityEngine;

[System.Serializable]
public class cCollectableUiObjectParticle : MonoBehaviour
{
	public enum eState
	{
		START, // some delay to prevent starting all particles at once
		EXPLOSION, // the explosion animation
		DELAY, // the delay between explosion and homing
		HOMING, // the homing animation to the collection indicator
		END,
	}

	private int m_nValue;
	private Transform m_StartTransform;
	private Transform m_EndTransform;
	[Space]
	private eState m_State;
	private float m_fTimer;
	private float m_fStartDuration;
	public float m_fExplosionDuration;
	public float m_fDelayDuration;
	public float m_fHomingDuration;
	[Space]
	public Vector2 m_fExplosionMinMaxDistance;
	private Vector3 m_ExplosionPosition;
	[Space]
	public AnimationCurve m_ExplosionPositionCurve;
	public AnimationCurve m_ExplosionScaleCurve;
	[Space]
	public AnimationCurve m_HomingPositionCurve;
	public AnimationCurve m_HomingScaleCurve;
	[Space]
	public cLockerKeyMeter m_LockerMeter;
	public cCoinsDisplay m_CoinDisplay;

	/// <summary>
	/// When true, each animated phase reads its curves from end to start; the phase order and the
	/// start and end points stay the same.
	/// </summary>
	private bool m_bReversed;

	public void Play( float delay )
	{
		m_bReversed = false;
		m_fStartDuration = delay;
		StartState( eState.START );
	}

	public void PlayReversed( float delay )
	{
		m_bReversed = true;
		m_fStartDuration = delay;
		StartState( eState.START );
	}

	/// <summary>
	/// Hides the particle at once; unlike the END state, it releases no delayed stars or coins.
	/// </summary>
	public void Stop()
	{
		gameObject.SetActive( false );
	}

	public void SetStartAndEndTransforms( Transform start, Transform end )
	{
		m_StartTransform = start;
		m_EndTransform = end;
	}

	private void StartState( eState newState )
	{
		m_State = newState;
		switch ( m_State ) {
		case eState.START:
			{
				gameObject.SetActive( true );
				// Zero scale keeps the particle invisible while it waits out the start delay.
				this.transform.localScale = Vector3.zero;
				m_fTimer = m_fStartDuration;
			}
			break;
		case eState.EXPLOSION:
			{
				m_ExplosionPosition = m_StartTransform.position;
				// The point lands between x and x + y units from the start: with x = 20, y = 60
				// and a random vector of length 0.5, it is 20 + 30 = 50 units away.
				Vector3 ins = Random.insideUnitCircle;
				m_ExplosionPosition += ins.normalized * m_fExplosionMinMaxDistance.x; // to prevent particles appearing in the center
				m_ExplosionPosition += ins * m_fExplosionMinMaxDistance.y;

				m_fTimer = m_fExplosionDuration;
			}
			break;
		case eState.DELAY:
			{
				m_fTimer = m_fDelayDuration;
			}
			break;
		case eState.HOMING:
			{
				m_fTimer = m_fHomingDuration;
			}
			break;
		case eState.END:
			{
				// On arrival, whichever meter or display is assigned releases its delayed stars or
				// coins; deactivating then stops Update.
				if ( m_LockerMeter != null ) {
					m_LockerMeter.ReleaseDelayedStars();
				}
				if ( m_CoinDisplay != null ) {
					m_CoinDisplay.ReleaseDelayedCoins();
				}
				gameObject.SetActive( false );
			}
			break;
		}
	}

	private void Update()
	{
		// Clamping at zero makes each phase's last frame evaluate its curves at exactly t = 1
		// before switching.
		m_fTimer = Mathf.Max( 0, m_fTimer - Time.deltaTime );
		switch ( m_State ) {
		case eState.START:
			{
				if ( m_fTimer <= 0 ) {
					StartState( eState.EXPLOSION );
				}
			}
			break;
		case eState.EXPLOSION:
			{
				// Progress runs from 0 to 1 over the phase: with a 0.5 s duration and 0.125 s
				// left, t = 0.75, or 0.25 when reversed.
				float t = 1.0f - m_fTimer / m_fExplosionDuration;
				if ( m_bReversed ) {
					t = 1.0f - t;
				}
				transform.position = Vector3.Lerp( m_StartTransform.position, m_ExplosionPosition, m_ExplosionPositionCurve.Evaluate( t ) );
				transform.localScale = Vector3.one * m_ExplosionScaleCurve.Evaluate( t );
				if ( m_fTimer <= 0 ) {
					StartState( eState.DELAY );
				}
			}
			break;
		case eState.DELAY:
			{
				if ( m_fTimer <= 0 ) {
					StartState( eState.HOMING );
				}
			}
			break;
		case eState.HOMING:
			{
				float t = 1.0f - m_fTimer / m_fHomingDuration;
				if ( m_bReversed ) {
					t = 1.0f - t;
				}
				// The end transform is read every frame, so a moving target is followed; the
				// explosion point stays fixed.
				transform.position = Vector3.Lerp( m_ExplosionPosition, m_EndTransform.position, m_HomingPositionCurve.Evaluate( t ) );
				transform.localScale = Vector3.one * m_HomingScaleCurve.Evaluate( t );
				if ( m_fTimer <= 0 ) {
					StartState( eState.END );
				}
			}
			break;
		}
	}
}
