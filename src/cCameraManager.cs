/*
 * Moves the camera between preset anchor transforms along a curve, and can shake it on top of that
 * motion. LerpTo records where the glide starts and ends and sets a half-second timer.
 * ZoomByLivesLeft picks the anchor from a life count. Update advances the glide into m_Position
 * and writes it to the transform while no shake is running. During a shake, Shake alternates the
 * camera between a random offset and m_Position. The component disables itself when neither timer
 * is active, and both public calls turn it back on.
 */
using UnityEngine;

public class cCameraManager : MonoBehaviour
{
	private	Vector3					m_Position;
	private	bool					m_bShaked;
	private	float					m_fCameraShakeTotalTimer;
	private	float					m_fCameraShakeTime;
	private	float					m_fCameraShakeTimer;
	private	float					m_fCameraShakeStrength;
	public	float					m_fCameraShakeSpeed = 25;

	[Header		("-GAME START ZOOM OUT-")]
	public	Transform				m_CameraStartAnchor;
	public	Transform				m_CameraDefaultAnchor;
	public	AnimationCurve			m_GameMovementCurve;
	private	float					m_fDuration = .5f;
	private	float					m_fTimer;
	private	Vector3					m_InGameMoveFrom;
	private	Vector3					m_InGameMoveTo;

	[Header		("GameCameraTransform")]
	public	Transform				m_CameraMidAnchor;
	public	Transform				m_CameraFarAnchor;

	public	enum eCameraAnchor
	{
		DEFAULT,
		START,
		FAR,
		MID,
	};

	void Awake ()
	{
		cMasterManager.GetInstance().m_CameraManager = this;
		// The camera starts on the start anchor, so a shake before any glide shakes around it.
		m_Position = m_CameraStartAnchor.position;

		// Time between shake toggles; at the default speed of 25 this is 0.04 seconds.
		m_fCameraShakeTime = 1.0f / m_fCameraShakeSpeed;

		transform.position = m_CameraStartAnchor.position;
		transform.rotation = m_CameraStartAnchor.rotation;
	}

	/// <summary>
	/// Restarts the shake for duration seconds. The first toggle comes one interval later, and
	/// turning the component on lets Update run it.
	/// </summary>
	public void ShakeCamera( float duration, float strength )
	{
		m_fCameraShakeTotalTimer = duration;
		m_fCameraShakeTimer = m_fCameraShakeTime;
		m_fCameraShakeStrength = strength;
		enabled = true;
	}
	
	void Update ()
	{
		if( m_fTimer > 0.0f )
		{
			m_fTimer = Mathf.Max( 0.0f, m_fTimer - Time.deltaTime );
			// Goes from 0 to 1 as the timer runs down; for example, 0.25 seconds left of 0.5 gives
			// 0.5 before the curve is applied.
			float percentage = 1.0f - (m_fTimer / m_fDuration);
			float result = m_GameMovementCurve.Evaluate(percentage);

			m_Position = Vector3.Lerp( m_InGameMoveFrom, m_InGameMoveTo, result );
			// While a shake runs, Shake places the camera around m_Position instead.
			if( m_fCameraShakeTotalTimer <= 0.0f )
			{
				transform.position = m_Position;
			}
		}
		
		// Disabling here still lets the rest of this Update run, so the restoring Shake below
		// happens in this frame.
		if( m_fCameraShakeTotalTimer <= 0.0f && m_fTimer <= 0.0f )
		{
			enabled = false;
		}

		m_fCameraShakeTotalTimer -= Time.deltaTime;
		if( m_fCameraShakeTotalTimer <= 0.0f )
		{
			m_fCameraShakeTotalTimer = 0.0f;
			m_fCameraShakeTimer = 0.0f;
			// If the last toggle left the camera offset, one more Shake call returns it to
			// m_Position.
			if( m_bShaked )
			{
				Shake();
			}
		}
		else
		{
			m_fCameraShakeTimer -= Time.deltaTime;
			if( m_fCameraShakeTimer <= 0.0f )
			{
				Shake();
				m_fCameraShakeTimer = m_fCameraShakeTime;
			}
		}
	}

	private void Shake()
	{
		if( m_bShaked )
		{
			transform.position = m_Position;
		}
		else
		{
			// insideUnitCircle has only x and y, so the offset lies in the world XY plane with a
			// length of up to the strength.
			transform.position = m_Position + (Vector3)(Random.insideUnitCircle * m_fCameraShakeStrength);
		}

		m_bShaked = !m_bShaked;
	}

	public void LerpTo( eCameraAnchor toAnchor )
	{
		m_InGameMoveFrom = transform.position;
		m_InGameMoveTo = EnumToTransform(toAnchor).position;
		m_fTimer = m_fDuration;
		enabled = true;
	}

	private Transform EnumToTransform( eCameraAnchor anchor )
	{
		switch( anchor )
		{
			case( eCameraAnchor.START ):
				return( m_CameraStartAnchor );

			case( eCameraAnchor.FAR ):
				return( m_CameraFarAnchor );

			case( eCameraAnchor.MID ):
				return( m_CameraMidAnchor );

			default:
			case( eCameraAnchor.DEFAULT ):
				return( m_CameraDefaultAnchor );
		}
	}

	public void ZoomByLivesLeft(int livesLeft, bool watchedAd = false)
	{
		// Three or more lives gives FAR and two gives MID. One life gives MID after an ad,
		// otherwise DEFAULT. Zero or fewer gives DEFAULT.
		if( livesLeft >= 3 )
		{
			LerpTo(eCameraAnchor.FAR);
		}
		else if( livesLeft == 2 )
		{
			LerpTo(eCameraAnchor.MID);
		}
		else if( livesLeft == 1  )
		{
			if (watchedAd)
				LerpTo(eCameraAnchor.MID);
			else
				LerpTo(eCameraAnchor.DEFAULT);
		}
		else
		{
			LerpTo(eCameraAnchor.DEFAULT);
		}
	}
}
