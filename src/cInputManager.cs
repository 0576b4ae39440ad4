/*
 * Tracks single-finger touch gestures for one registered receiver, and gates both that touch
 * handling and the Unity event system behind a bit set of named blockers. SetInputBlockerActive
 * raises or lowers a blocker and at once turns the EventSystem and input module on or off.
 * LateUpdate passes touch to the receiver only when no touch-blocking bit is set, and it lifts the
 * blockers whose owners report they are done. A gesture runs from the first touch's Began phase to
 * its Ended or Canceled phase. It stays readable through IsTap and GetSwipe until a later frame
 * with no touches resets it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Centralized input management.
/// Must be on the same gameobject as a StandaloneInputModule.
/// </summary>
public class cInputManager : MonoBehaviour
{
    /// <summary>
    /// Flags combine in m_InputBlockers. Bits 0-7 block both touch and the event system, bits 8-15
    /// block only touch, and bits 16-23 block only the event system, as the two masks below select.
    /// </summary>
    public enum InputBlocker
    {
        None            = 0,
        AdFramework 	= (1 << 0),
        FFMessage       = (1 << 1),
        Tutorial        = (1 << 2),
        Purchasing      = (1 << 3),
        GameTouchInput  = (1 << 8),
        TouchInputNextFrame = (1 << 9),
        GameEventSystem = (1 << 16),
    }

    /// <summary>
    /// 255 &lt;&lt; 8 is 0xFF00, and OR 255 gives 0xFFFF. So GameTouchInput (bit 8) and the low
    /// byte block touch, but GameEventSystem (bit 16) does not.
    /// </summary>
    const int msc_TouchInputMask = ( 255 << 8 ) | 255;
    const int msc_EventSystemMask = ( 255 << 16 ) | 255;

    int m_InputBlockers;
    //==========================================================================

    float m_fSwipeMinimumLength = 100.0f;

    // swipe vars
    Vector2 m_EndPosition = Vector2.zero;
    Vector2 m_StartPosition = Vector2.zero;
    bool m_bPressed = false;

    EventSystem m_EventSystem;
    StandaloneInputModule m_InputModule;

	public IReceiveInput m_InputReceiver;

	//==========================================================================

	bool m_bResetNextFrame = false;

	//==========================================================================

	void    Awake()
	{
        m_EventSystem = GetComponent<EventSystem>();
        m_InputModule = GetComponent<StandaloneInputModule>();

        m_InputModule.forceModuleActive = false;

        cMasterManager.GetInstance().m_InputManager = this; //singleton
	}

	void OnEnable()
	{
		// Clears any half-recorded gesture, so a touch that began before the component was
		// disabled is not still treated as pressed.
		ResetInput();
	}

	void    SetEventSystemEnabled( bool bEnabled )
	{
        m_EventSystem.enabled = bEnabled;
        m_InputModule.enabled = bEnabled;
	}

	public void SetInputBlockerActive( InputBlocker blocker, bool active = true )
	{
		if ( active == true )
		{
			m_InputBlockers |= (int) blocker;
		}
		else
		{
			m_InputBlockers &= (int) ~blocker;
		}

		// This is checked again on every call, so clearing one blocker leaves the event system off
		// while any other bit in the event-system mask is still set.
		if ( ( m_InputBlockers & msc_EventSystemMask ) != 0 )
		{
			SetEventSystemEnabled( false );
		}
		else
		{
			SetEventSystemEnabled( true );
		}

		return;
	}

	public bool	IsInputBlocked()
	{
		return( m_InputBlockers != 0 );
	}

	//--------------------------------------------------------------------------

	private void    LateUpdate()
	{
		if ( ( m_InputBlockers & msc_TouchInputMask ) == 0 
			&& m_InputReceiver != null )
		{
			ProcessTouchInput();
		}

		// Only AdFramework, FFMessage and TouchInputNextFrame clear themselves here. Tutorial,
		// Purchasing, GameTouchInput and GameEventSystem stay set until SetInputBlockerActive is
		// called with false.
		if ( m_InputBlockers != 0 )
		{
			if ( ( m_InputBlockers & (int)InputBlocker.AdFramework ) != 0 
				&& AdFrameworkInterface.GetInstance().IsActive() == false )
			{
				m_InputBlockers &= (int) ~InputBlocker.AdFramework;
			}

			if ( ( m_InputBlockers & (int)InputBlocker.FFMessage ) != 0 
				&& ElneRex.FFMessageManager.GetInstance().IsBusy( false ) == false )
			{
				m_InputBlockers &= ~(int) InputBlocker.FFMessage;
			}

			// This bit is cleared after the touch check above, so setting it skips touch
			// processing for exactly one LateUpdate.
			m_InputBlockers &= ~(int) InputBlocker.TouchInputNextFrame;

			// Turns the event system back on once the automatic clears above leave no event-system
			// bit. Only SetInputBlockerActive turns it off.
			if ( ( m_InputBlockers & msc_EventSystemMask ) == 0 )
			{
				SetEventSystemEnabled( true );
			}
		}
	}

	private void    ProcessTouchInput()
	{
		// Only the first touch is tracked.
		if ( Input.touchCount > 0 )
		{
			Touch touch = Input.GetTouch( 0 );

			// began
			if ( touch.phase == TouchPhase.Began )
			{
				// Record initial touch position.
				m_EndPosition = m_StartPosition = touch.position;
				m_bPressed = true;

				// The receiver is told of a tap when the touch starts, before it is known whether
				// the touch will become a swipe.
				m_InputReceiver.ProcessTap();
			}
			else if ( m_bPressed == true )
			{
				// Move
				if ( touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary )
				{
					m_EndPosition = touch.position;

					if ( IsSwipe() == true )
					{
						m_bResetNextFrame = true;
					}
				}//End
				else if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
				{
					m_EndPosition = touch.position;

					m_bPressed = false;
					// The finished gesture stays readable until a LateUpdate sees no touches. That
					// is usually the next frame, so other scripts' Update can still query IsTap or
					// GetSwipe then.
					m_bResetNextFrame = true;
				}
			}
		}
		else if ( m_bResetNextFrame == true )
		{
			ResetInput();
		}
	}

	bool    IsSwipe()
	{
		// A swipe can only be reported after release and before the reset.
		if ( m_bPressed == true
			|| m_bResetNextFrame == false )
		{
			return( false );
		}

		float   fDistance   = ( m_EndPosition - m_StartPosition ).magnitude;

		// Example: start (0,0) and end (60,80) give a length of 100, which meets the 100 minimum,
		// so this is a swipe. An end of (30,40) gives 50, so IsTap reports a tap instead.
		if ( fDistance >= m_fSwipeMinimumLength )
		{
			return( true );
		}

		//--------------------------------------

		return( false );
	}

	public bool     IsTap()
	{
		return( !IsSwipe() && m_bResetNextFrame == true );
	}

	public bool     GetSwipe( ref Vector2 start, ref Vector2 end )
	{
		if ( IsSwipe() == true )
		{
			start = m_StartPosition;
			end = m_EndPosition;

			// This is always true here, because IsSwipe already required m_bResetNextFrame.
			return( m_bResetNextFrame );
		}

		return( false );
	}

	public void     ResetInput()
	{
		m_bResetNextFrame = false;
		m_bPressed = false;

		// Vector3.zero converts implicitly to Vector2.
		m_StartPosition = m_EndPosition = Vector3.zero;
	}

	public bool     IsPressed()
	{
		return( m_bPressed );
	}

	// Get whether the start tap/ending tap is currently an active input 
	public bool     IsPressed( ref Vector2 position, bool bTouchBegan )
	{
		// Reads Unity's touch input directly, ignoring blockers and the tracked gesture. It
		// returns true only in the frame the first touch begins or ends, and Canceled touches do
		// not count as ended.
		if ( Input.touchCount > 0 )
		{
            Touch touch = Input.GetTouch( 0 );

			if ( bTouchBegan == true && touch.phase == TouchPhase.Began
				|| bTouchBegan == false && touch.phase == TouchPhase.Ended )
			{
				position.x = touch.position.x;
				position.y = touch.position.y;

				return( true );
			}
		}

		return( false );
	}

	//--------------------------------------------------------------------------
	// Set the intended receiver of (touch) input events for this frame.
	// On receiving a call to this function with bReceive false and within the
	// intended recipient, clears that recipient hence reverting to defaults
	public void     RegisterInputReceiver( IReceiveInput receiver, bool bReceive )
	{
		if ( bReceive )
		{
			// Replaces any current receiver without checking it.
			m_InputReceiver = receiver;
		}
		else if ( m_InputReceiver == receiver )
		{
			m_InputReceiver = null;
		}
	}
}
