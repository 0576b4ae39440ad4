/*
 * Drives one collection-set entry on the collections screen. It shows each character, bat and ball
 * model in its owned or locked look, keeps the equip, equipped and buy buttons in step with
 * ownership, and plays the set's unlock sequence. OnAwake registers the container with the
 * collection set manager under its set index and caches the models' unlocked materials. OnEnable
 * and SetUnlocked both apply the look through UpdateObjects. An unlock runs as a small state
 * machine: SetUnlocked enters UNLOCKING, Update blends the name colours during the stadium
 * animation, then waits two seconds in WAITING_FOR_EFFECTS before hiding effects and returning to
 * IDLE.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class cCollectionSetContainer : MonoBehaviour, IAwake
{
	private enum eUnlockProgress
	{
		IDLE,
		UNLOCKING,
		WAITING_FOR_EFFECTS,
	}

	public cCollectionSetManager.eCollectionSet m_Set;
	public GameObject m_EquipButton;
	public GameObject m_EquippedButton;
	public GameObject m_BuyButton;
	public Button m_EquipButtonComponent;
	public Button m_BuyButtonComponent;
	private cCollectionSetManager m_CollectionSetManager;
	public Animation m_StadiumUnlockAnimation;
	public Animator[] m_CharacterAnimators;
	/// <summary>
	/// Slots are indexed 0 to 2 as left, middle and right, matching the three idle and fidget
	/// hashes and m_bCharacterUnlocked, so at most three characters are supported.
	/// </summary>
	public SkinnedMeshRenderer[] m_CharacterRenderer = new SkinnedMeshRenderer[3];
	public cRotateLocally m_BatRotator;
	public cRotateLocally m_BallRotator_Left;
	public cRotateLocally m_BallRotator_Right;
	public MeshRenderer m_BatRenderer;
	public MeshRenderer m_BallRenderer_Left;
	public MeshRenderer m_BallRenderer_Right;
	/// <summary>
	/// Materials read from the renderers at awake; UpdateObjects puts these back whenever an item
	/// is owned, after locked materials may have replaced them.
	/// </summary>
	private Material[] m_BatUnlockedMaterials;
	private Material[] m_BallUnlockedMaterials_Left;
	private Material[] m_BallUnlockedMaterials_Right;

	private List< GameObject > m_UnlockEffectsInUse = new List< GameObject >();
	/// <summary>
	/// The same hashes serve as trigger names in SetTrigger and as state names in Animator.Play.
	/// </summary>
	private readonly int[] m_IdleTriggers = new []
	{
		Animator.StringToHash("Collection_Screen_Left_Idle"),
		Animator.StringToHash("Collection_Screen_Mid_Idle"),
		Animator.StringToHash("Collection_Screen_Right_Idle"),
	};
	private readonly int[] m_FidgetTriggers = new []
	{
		Animator.StringToHash("Collection_Screen_Left_Fidget"),
		Animator.StringToHash("Collection_Screen_Mid_Fidget"),
		Animator.StringToHash("Collection_Screen_Right_Fidget"),
	};
	/// <summary>
	/// Per-slot result of the last UpdateObjects, written by its character loop and read by its
	/// animator loop.
	/// </summary>
	private bool[] m_bCharacterUnlocked = new bool[ 3 ];

	public TextMeshProUGUI m_TextName;

	private eUnlockProgress m_UnlockingInProgress;
	/// <summary>
	/// Gradient captured by UpdateObjects, from which Update blends to the theme colours during an
	/// unlock.
	/// </summary>
	private VertexGradient m_TextUnlockStartGradient;
	private float m_fUnlockEffectsTimer;

	public void OnAwake()
	{
		m_CollectionSetManager = cMasterManager.GetInstance().m_CollectionSetManager;
		m_EquipButtonComponent.onClick.AddListener( EquipCollectionSet );
		// Registering under the set index makes this container reachable through the manager's
		// m_CollectionSetContainers.
		m_CollectionSetManager.m_CollectionSetContainers[ (int) m_Set ] = this;

		if ( m_BallRenderer_Left != null ) {
			m_BallUnlockedMaterials_Left = m_BallRenderer_Left.materials;
			// The ball rotator sits on the renderer's parent, while the bat rotator is on the bat
			// renderer itself.
			m_BallRotator_Left = m_BallRenderer_Left.transform.parent.GetComponent< cRotateLocally >();
		}
		if ( m_BallRenderer_Right != null ) {
			m_BallUnlockedMaterials_Right = m_BallRenderer_Right.materials;
			m_BallRotator_Right = m_BallRenderer_Right.transform.parent.GetComponent< cRotateLocally >();
		}
		if ( m_BatRenderer != null ) {
			m_BatUnlockedMaterials = m_BatRenderer.materials;
			m_BatRotator = m_BatRenderer.GetComponent< cRotateLocally >();
		}
	}

	private void OnEnable()
	{
		// A set unlocked on the title screen, while this screen was hidden, plays its unlock now.
		if ( m_UnlockingInProgress == eUnlockProgress.UNLOCKING ) {
			// SetUnlocked re-applies the unlocked look and plays the stadium animation, and the
			// state stays UNLOCKING so Update carries the sequence on.
			SetUnlocked();
			RefreshUI();
			return;
		}
		bool bUnlocked = false;
		if ( cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsCollectionSetOwned( m_Set ) )
		{
			bUnlocked = true;
		}
		UpdateObjects( bUnlocked );
		RefreshUI();

		// An unlock cut short while its effects were still showing has them hidden now instead of
		// after the two-second wait.
		if ( m_UnlockingInProgress == eUnlockProgress.WAITING_FOR_EFFECTS ) {
			for ( int i = 0, iLen = m_UnlockEffectsInUse.Count; i < iLen; ++i ) {
				m_UnlockEffectsInUse[ i ].SetActive( false );
			}
		}
		m_UnlockingInProgress = eUnlockProgress.IDLE;
	}

	private void Update()
	{
		if ( m_UnlockingInProgress == eUnlockProgress.UNLOCKING ) {
			cCharacterStyleLookup.cThemeVariables themeVariables = cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.GetThemeVariables( m_Set );
			var cols = m_TextName.colorGradient;

			// Once the stadium animation ends, or at once without one, the characters start
			// fidgeting and the name text snaps to the final theme colours; effects get two more
			// seconds before they are hidden.
			if ( m_StadiumUnlockAnimation == null || !m_StadiumUnlockAnimation.isPlaying ) {
				for ( int i = 0, iLen = m_CharacterAnimators.Length; i < iLen; ++i ) {
					if ( m_CharacterAnimators[ i ] != null ) {
						m_CharacterAnimators[ i ].enabled = true;
						m_CharacterAnimators[ i ].SetTrigger( m_FidgetTriggers[ i ] );
					}
				}
				m_UnlockingInProgress = eUnlockProgress.WAITING_FOR_EFFECTS;
				m_fUnlockEffectsTimer = 0;

				cols.topLeft	 = themeVariables.m_TextColourTopLeft;
				cols.bottomLeft	 = themeVariables.m_TextColourBottomLeft;
				cols.topRight	 = themeVariables.m_TextColourTopRight;
				cols.bottomRight = themeVariables.m_TextColourBottomRight;
			} else {
				// t is the stadium clip's progress from 0 to 1; at t = 0.25 each corner is a
				// quarter of the way from the captured start colour to the theme colour.
				float t = m_StadiumUnlockAnimation[ m_StadiumUnlockAnimation.clip.name ].normalizedTime;
				cols.topLeft	 = m_TextUnlockStartGradient.topLeft	 + ( themeVariables.m_TextColourTopLeft		- m_TextUnlockStartGradient.topLeft		) * t;
				cols.bottomLeft	 = m_TextUnlockStartGradient.bottomLeft	 + ( themeVariables.m_TextColourBottomLeft	- m_TextUnlockStartGradient.bottomLeft	) * t;
				cols.topRight	 = m_TextUnlockStartGradient.topRight	 + ( themeVariables.m_TextColourTopRight	- m_TextUnlockStartGradient.topRight	) * t;
				cols.bottomRight = m_TextUnlockStartGradient.bottomRight + ( themeVariables.m_TextColourBottomRight - m_TextUnlockStartGradient.bottomRight ) * t;
			}
			m_TextName.colorGradient = cols;
		}
		else if ( m_UnlockingInProgress == eUnlockProgress.WAITING_FOR_EFFECTS ) {
			m_fUnlockEffectsTimer += Time.deltaTime;
			if ( m_fUnlockEffectsTimer > 2.0f ) {
				for ( int i = 0, iLen = m_UnlockEffectsInUse.Count; i < iLen; ++i ) {
					m_UnlockEffectsInUse[ i ].SetActive( false );
				}
				m_UnlockingInProgress = eUnlockProgress.IDLE;
			}
		}
	}

	/// <summary>
	/// Unowned sets show only the buy button, if there is one; owned sets show exactly one of
	/// equipped or equip, depending on whether the manager has this set equipped.
	/// </summary>
	public void RefreshUI()
	{
		if ( !cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsCollectionSetOwned( m_Set ) ) {
			m_EquippedButton.SetActive( false );
			m_EquipButton.SetActive( false );
			if ( m_BuyButton != null ) {
				m_BuyButton.SetActive( true );
			}
		}
		else {
			if ( m_BuyButton != null ) {
				m_BuyButton.SetActive( false );
			}
			if ( m_CollectionSetManager.IsCollectionSetEquipped( m_Set ) ) {
				m_EquippedButton.SetActive( true );
				m_EquipButton.SetActive( false );
			}
			else {
				m_EquippedButton.SetActive( false );
				m_EquipButton.SetActive( true );
			}
		}
	}

	/// <summary>
	/// bUnlocked means the whole set is owned; bJustUnlocked marks a fresh unlock, which leaves the
	/// text colours and the stadium animation for SetUnlocked and Update to drive.
	/// </summary>
	private void UpdateObjects( bool bUnlocked, bool bJustUnlocked = false )
	{
		cCharacterManager characterManager = cMasterManager.GetInstance().m_CharacterManager;
		cCollectionSetManager collectionSetManager = cMasterManager.GetInstance().m_CollectionSetManager;
		int len = m_CharacterRenderer.Length;
		for ( int i = 0; i < len; ++i ) {
			m_bCharacterUnlocked[ i ] = false;
			if ( m_CharacterRenderer[ i ] != null ) {
				// A slot with no renderer or an empty id stays locked; otherwise it is unlocked if
				// the set is owned or, failing that, the store reports a balance above zero for
				// that character.
				string soomlaId = collectionSetManager.GetCharacterSoomlaID( m_Set, i );
				if ( !string.IsNullOrEmpty( soomlaId ) ) {
					m_bCharacterUnlocked[ i ] = bUnlocked;
					if ( !bUnlocked ) {
						m_bCharacterUnlocked[ i ] = cMasterManager.GetInstance().m_StoreManager.GetItemBalance( soomlaId ) > 0;
					}
						 
					if ( m_bCharacterUnlocked[ i ] ) {
						m_CharacterRenderer[ i ].sharedMaterial = characterManager.GetCharacterWithSoomlaID( soomlaId ).m_Material;
					}
					else {
						m_CharacterRenderer[ i ].sharedMaterial = characterManager.GetCharacterWithSoomlaID( soomlaId ).m_LockedMaterial;
					}
				}
			}
		}

		// The default set idles all its characters whatever they own; other sets idle only
		// unlocked characters and freeze the rest.
		if ( (int) m_Set == (int)cCollectionSetManager.eCollectionSet.DEFAULT ) {
			len = m_CharacterAnimators.Length;
			for ( int i = 0; i < len; ++i ) {
				if ( m_CharacterAnimators[ i ] != null ) {
					m_CharacterAnimators[ i ].enabled = true;
					m_CharacterAnimators[ i ].SetTrigger( m_IdleTriggers[ i ] );
				}
			}
		}
		else {
			len = m_CharacterAnimators.Length;
			for ( int i = 0; i < len; ++i ) {
				if ( m_CharacterAnimators[ i ] != null ) {
					if ( m_bCharacterUnlocked[ i ] ) {
						m_CharacterAnimators[ i ].enabled = true;
						m_CharacterAnimators[ i ].SetTrigger( m_IdleTriggers[ i ] );
					}
					else {
						// Playing the idle state at time 0, evaluating one zero-length step and
						// then disabling the animator leaves a locked character frozen on the
						// first frame of its idle pose.
						m_CharacterAnimators[ i ].Play( m_IdleTriggers[ i ], 0, 0 );
						m_CharacterAnimators[ i ].Update( 0 );
						m_CharacterAnimators[ i ].enabled = false;
					}
				}
			}
		}

		// Each item counts as unlocked if the set is owned or that bat or ball is owned on its
		// own; only unlocked items spin.
		if ( m_BatRenderer != null ) {
			bool bUnlockedModel = bUnlocked;
			int batNum = collectionSetManager.GetBatNumber( m_Set );
			if ( !bUnlockedModel ) {
				bUnlockedModel = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsBatOwned( batNum );
			}
			m_BatRotator.enabled = bUnlockedModel;
			if ( bUnlockedModel ) {
				m_BatRenderer.materials = m_BatUnlockedMaterials;
			}
			else {
				// A per-item locked material is used when the manager has one, otherwise the
				// shared default locked material.
				Material lockedMat = collectionSetManager.GetBatLockedMaterial( batNum );
				if ( lockedMat == null ) {
					lockedMat = collectionSetManager.m_BatLockedMaterial;
				}
				AssignLockedMaterials( m_BatRenderer, lockedMat );
			}
		}

		if ( m_BallRenderer_Left != null ) {
			bool bUnlockedModel = bUnlocked;
			int ballNum = collectionSetManager.GetLeftBallNumber( m_Set );
			if ( !bUnlockedModel ) {
				bUnlockedModel = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsBallOwned( ballNum );
			}
			m_BallRotator_Left.enabled = bUnlockedModel;
			if ( bUnlockedModel ) {
				m_BallRenderer_Left.materials = m_BallUnlockedMaterials_Left;
			}
			else {
				Material lockedMat = collectionSetManager.GetBallLockedMaterial( ballNum );
				if ( lockedMat == null ) {
					lockedMat = collectionSetManager.m_BallLockedMaterial;
				}
				AssignLockedMaterials( m_BallRenderer_Left, lockedMat );
			}
		}

		if ( m_BallRenderer_Right != null ) {
			bool bUnlockedModel = bUnlocked;
			int ballNum = collectionSetManager.GetRightBallNumber( m_Set );
			if ( !bUnlockedModel ) {
				bUnlockedModel = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsBallOwned( ballNum );
			}
			m_BallRotator_Right.enabled = bUnlockedModel;
			if ( bUnlockedModel ) {
				m_BallRenderer_Right.materials = m_BallUnlockedMaterials_Right;
			}
			else {
				Material lockedMat = collectionSetManager.GetBallLockedMaterial( ballNum );
				if ( lockedMat == null ) {
					lockedMat = collectionSetManager.m_BallLockedMaterial;
				}
				AssignLockedMaterials( m_BallRenderer_Right, lockedMat );
			}
		}

		// The default set keeps its text look; other owned sets switch the name to the theme's
		// font material.
		if ( bUnlocked && (int) m_Set != (int) cCollectionSetManager.eCollectionSet.DEFAULT ) {
			cCharacterStyleLookup.cThemeVariables themeVariables = cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.GetThemeVariables( m_Set );
			Material textMat = themeVariables.m_TextMaterial;
			var prev = m_TextName.colorGradient;
			m_TextName.fontSharedMaterial = textMat;
			// The gradient after the material swap becomes the blend start. On a fresh unlock the
			// gradient read earlier is put back and Update blends the colours; otherwise they snap
			// to the theme colours at once.
			m_TextUnlockStartGradient = m_TextName.colorGradient;
			if ( bJustUnlocked ) {
				m_TextName.colorGradient = prev;
			}
			else {
				var cols = m_TextName.colorGradient;
				cols.topLeft	 = themeVariables.m_TextColourTopLeft;
				cols.bottomLeft	 = themeVariables.m_TextColourBottomLeft;
				cols.topRight	 = themeVariables.m_TextColourTopRight;
				cols.bottomRight = themeVariables.m_TextColourBottomRight;
				m_TextName.colorGradient = cols;
			}
		}

		if ( !bJustUnlocked ) {
			// Starting the clip at normalizedTime 1 shows the stadium's finished unlocked state
			// without replaying the unlock.
			if ( bUnlocked && m_StadiumUnlockAnimation != null ) {
				m_StadiumUnlockAnimation[ m_StadiumUnlockAnimation.clip.name ].normalizedTime = 1;
				m_StadiumUnlockAnimation.Play();
			}
		}
	}

	private void AssignLockedMaterials( Renderer itemRenderer, Material lockedMaterial )
	{
		// Every material slot gets the locked material: a renderer with three slots receives an
		// array of three references to it.
		if ( itemRenderer.materials.Length == 1 ) {
			itemRenderer.material = lockedMaterial;
		}
		else {
			int len = itemRenderer.materials.Length;
			Material[] lockedMaterials = new Material[ len ];
			for ( int i = 0; i < len; ++i ) {
				lockedMaterials[ i ] = lockedMaterial;
			}
			itemRenderer.materials = lockedMaterials;
		}
	}

	/// <summary>
	/// Only applies the look and starts the animation; the rest of the unlock sequence happens in
	/// Update over later frames.
	/// </summary>
	public void SetUnlocked()
	{
		UpdateObjects( true, true );

		if ( m_StadiumUnlockAnimation != null ) {
			m_StadiumUnlockAnimation.Play();
		}

		m_UnlockingInProgress = eUnlockProgress.UNLOCKING;
	}

	private void StartUnlockEffect( Vector3 position, Vector3 offset, Vector3 scale, Transform parent )
	{
		GameObject go = cMasterManager.GetInstance().m_CollectionSetManager.GetUnlockEffectFromPool();
		go.SetActive( true );
		go.transform.SetParent( parent );
		// flip z coords for scaling because of the container flipping
		float z = offset.z;
		Vector3 forwardVector = parent.forward;
		// With a parent forward z of -1, an offset z of 0.5 stays 0.5; with a forward z of 1 it
		// becomes -0.5.
		offset.z = z * -forwardVector.z;
		go.transform.localPosition = position + offset;
		go.transform.localEulerAngles = default( Vector3 );
		go.transform.localScale = scale;
		// Tracked so that Update or OnEnable can hide it when the unlock finishes or is cut short.
		m_UnlockEffectsInUse.Add( go );
	}

	private void EquipCollectionSet()
	{
		// The previously equipped set must be read before EquipCollectionSet changes it, so that
		// it can be passed to the manager's RefreshUI afterwards.
		cCollectionSetManager.eCollectionSet prevSet = (cCollectionSetManager.eCollectionSet)m_CollectionSetManager.GetEquippedCollectionSet();
		m_CollectionSetManager.EquipCollectionSet( m_Set );
		RefreshUI();
		m_CollectionSetManager.RefreshUI( prevSet );

		// Buttons stay locked while the environment switches, the game saves and the screen
		// scrolls out to the title screen.
		m_CollectionSetManager.LockCollectionSetContainerButtons( true );
		m_CollectionSetManager.SwitchEnvironment( m_Set );
		ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();

		// reset to top
		m_CollectionSetManager.m_CollectionsAutoScroll.EnableScrolling( cCollectionSetManager.eCollectionSet.DEFAULT, false, true );
		cMasterManager.GetInstance().m_UIManager.HidePage( cPage.ePage.COLLECTIONS_SCREEN );
		cMasterManager.GetInstance().m_GameManager.StartState( cGameManager.eState.TITLE_SCREEN, false );
	}

	/// <summary>
	/// The buy button is optional, so only the equip button is changed in every case.
	/// </summary>
	public void SetButtonsLocked( bool bLocked )
	{
		m_EquipButtonComponent.interactable = !bLocked;
		if ( m_BuyButtonComponent != null ) {
			m_BuyButtonComponent.interactable = !bLocked;
		}
	}
}
