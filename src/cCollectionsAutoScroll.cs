/*
 * Scrolls the collections list and culls its 3D models. EnableScrolling starts a timed scroll, and
 * Update writes its curve-driven position to the ScrollRect each frame. The scroll runs either
 * from the top down to a set's stored normalized position or, in exit mode, from the current
 * position back to the default set at the top. During a manual drag, models that are off screen
 * are disabled, and OnEnable turns them all back on. A tutorial scroll disables the ScrollRect
 * when it ends, until SetTutorialFinished re-enables it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class cCollectionsAutoScroll : MonoBehaviour, IAwake
{
	public AnimationCurve m_Scrolling;
	public Animation	  m_IntroAnimation;
	private float		  m_fMaxTime		 = 1.0f;
	private float		  m_fTimer;
	private float		  m_fTargetPosition;
	private float		  m_fStartExitPos;
	public ScrollRect	  m_ScrollRect;
	private bool		  m_bScrolling;
	private bool		  m_bTutorial;
	private bool		  m_bExiting;

	/// <summary>
	/// All containers under the scroll view, inactive ones included, gathered once in Awake.
	/// </summary>
	private	cCollectionSetContainer[] m_Containers;

	/// <summary>
	/// Normalized vertical positions, where 1 is the top; a negative value lies past the bottom and
	/// is kept only for tutorial scrolls.
	/// </summary>
	private Dictionary< cCollectionSetManager.eCollectionSet, float > m_SetTargetPositions = new Dictionary< cCollectionSetManager.eCollectionSet, float >
	{	// HACK just hardcoded value, otherwise need to store the container positions in the collection set manager which doesn't have the awake callback
		{ cCollectionSetManager.eCollectionSet.DEFAULT	, 1.0f	},
		{ cCollectionSetManager.eCollectionSet.JUNGLE	, 0.875f },
		{ cCollectionSetManager.eCollectionSet.SNOW		, 0.675f },
		{ cCollectionSetManager.eCollectionSet.CANDY	, 0.45f	},
		{ cCollectionSetManager.eCollectionSet.SPACE	, 0.25f	},
		{ cCollectionSetManager.eCollectionSet.VOLCANIC	, 0.05f	},
		{ cCollectionSetManager.eCollectionSet.BEACH	, -0.175f },
	};

	void Awake()
	{
		m_Containers = m_ScrollRect.GetComponentsInChildren< cCollectionSetContainer >( true );
	}

	public void OnAwake()
	{
		cMasterManager.GetInstance().m_CollectionSetManager.m_CollectionsAutoScroll = this;
		m_ScrollRect = GetComponent< ScrollRect >();
	}

	private void OnEnable()
	{
		SetAllModelsVisible();
		m_ScrollRect.vertical = true;
		// Each time the screen opens it starts at the top with vertical dragging enabled.
		m_ScrollRect.verticalNormalizedPosition = 1.0f;
		m_bExiting = false;
	}

	private void OnDisable()
	{
		m_bScrolling = false;
	}

	private void Update()
	{
		Vector2 vel = m_ScrollRect.velocity;
		if ( Mathf.Abs( vel.y ) > 1 ) { //hide models out of screen
			UpdateModelsVisibility();
		}

		if ( !m_bScrolling ) {
			return;
		}

		// A scroll waits until the intro animation has finished, and its timer does not advance
		// meanwhile.
		if ( m_IntroAnimation.isPlaying ) {
			return;
		}

		// Clamping lets the exact equality test below detect the final frame.
		m_fTimer = Mathf.Min( m_fMaxTime, m_fTimer + Time.deltaTime );
		float newPos;
		if ( m_bExiting ) {
			// Exit from 0.3 with a curve value of 0.5 gives 0.3 + 0.5 × (1 - 0.3) = 0.65.
			newPos = m_fStartExitPos + m_Scrolling.Evaluate( m_fTimer / m_fMaxTime ) * ( m_SetTargetPositions[ cCollectionSetManager.eCollectionSet.DEFAULT ] - m_fStartExitPos );
		}
		else {
			// With a target of 0.45 and a curve value of 0.5, the position is 1 - 0.55 × 0.5 =
			// 0.725.
			newPos = 1.0f - ( 1.0f - m_fTargetPosition ) * m_Scrolling.Evaluate( m_fTimer / m_fMaxTime );
		}

		if ( m_fTimer == m_fMaxTime ) {
			m_bScrolling = false;
			if ( m_bTutorial ) {
				m_ScrollRect.enabled = false;
			}
		}
		m_ScrollRect.verticalNormalizedPosition = newPos;
	}

	public void EnableScrolling( cCollectionSetManager.eCollectionSet scrollToSet, bool bTutorial = false, bool bExiting = false )
	{
		m_bScrolling = true;
		m_fTimer = 0;
		// Duration grows by 0.1 s per enum value: value 0 gives 0.6 s and value 3 gives 0.9 s.
		m_fMaxTime =  0.6f + (int) scrollToSet * 0.1f ;
		m_bExiting = bExiting;
		if ( bExiting ) {
			m_fStartExitPos = m_ScrollRect.verticalNormalizedPosition;
		}
		// Only tutorial scrolls keep a negative target; others stop at the bottom, 0. Exit mode
		// ignores the target and heads for the default set.
		if ( bTutorial ) {
			m_fTargetPosition = m_SetTargetPositions[ scrollToSet ];
		}
		else {
			m_fTargetPosition = Mathf.Max( 0, m_SetTargetPositions[ scrollToSet ] );
		}
		m_bTutorial = bTutorial;
	}

	public void SetTutorialFinished()
	{
		m_bTutorial = false;
		m_ScrollRect.enabled = true;
	}

	private void UpdateModelsVisibility()
	{
		var cam = cMasterManager.GetInstance().m_UIManager.m_UICamera;

		cCollectionSetContainer set = null;
		for ( int i = 0, iLen = m_Containers.Length; i < iLen; ++i ) {
			set = m_Containers[ i ];
			for ( int j = 0, jLen = set.m_CharacterRenderer.Length; j < jLen; ++j ) {
				if ( set.m_CharacterRenderer[ j ] != null ) {
					SetObjectVisibility( set.m_CharacterRenderer[ j ], cam );
				}
			}
			if ( set.m_BallRenderer_Left != null ) {
				SetObjectVisibility( set.m_BallRenderer_Left, cam );
			}
			if ( set.m_BatRenderer != null ) {
				SetObjectVisibility( set.m_BatRenderer, cam );
			}
			if ( set.m_BallRenderer_Right != null ) {
				SetObjectVisibility( set.m_BallRenderer_Right, cam );
			}
		}
	}
	private void SetObjectVisibility( Renderer ren, Camera cam )
	{
		// Visible while the bounds overlap the screen vertically: the projected max corner is not
		// below the screen bottom and the projected min corner is not above the screen top.
		bool visible = cam.WorldToScreenPoint( ren.bounds.max ).y >= 0 && cam.WorldToScreenPoint( ren.bounds.min ).y <= Screen.height;
		// enabled is written only when it changes.
		if ( ren.enabled != visible ) {
			ren.enabled = visible;
		}
	}

	/// <summary>
	/// Stops any drift and blocks vertical dragging; OnEnable turns vertical scrolling back on.
	/// </summary>
	public void SetScrollVelocityZero()
	{
		m_ScrollRect.velocity = Vector2.zero;
		m_ScrollRect.vertical = false;
	}

	private void SetAllModelsVisible()
	{
		cCollectionSetContainer set = null;
		for ( int i = 0, iLen = m_Containers.Length; i < iLen; ++i ) {
			set = m_Containers[ i ];
			for ( int j = 0, jLen = set.m_CharacterRenderer.Length; j < jLen; ++j ) {
				if ( set.m_CharacterRenderer[ j ] != null ) {
					set.m_CharacterRenderer[ j ].enabled = true;
				}
			}
			if ( set.m_BallRenderer_Left != null ) {
				set.m_BallRenderer_Left.enabled = true;
			}
			if ( set.m_BatRenderer != null ) {
				set.m_BatRenderer.enabled = true;
			}
			if ( set.m_BallRenderer_Right != null ) {
				set.m_BallRenderer_Right.enabled = true;
			}
		}
	}
}
