/*
 * Drives one character card that can be dealt closed, opened and closed again. SetLockerContents
 * places the character model, name and card style, caches the reveal effect's Animation and
 * particle systems, and turns the effect off. OpenLocker, started directly or after the delay from
 * OpenLockerDelayed, hides the door, plays the flip, reports the item to cLockerManager and arms a
 * short timer after which Update starts the reveal effect. Timers use unscaled time, so they keep
 * running when the game's time scale changes.
 */
using UnityEngine;
using TMPro;

public class cLocker : MonoBehaviour {
	public enum eState {
		CLOSED,
		PURCHASE_ATTEMPTED,
		WAITING_TO_OPEN,
		OPENING,
		OPEN,
		CLOSED_BY_PLAYER
	}
	public static readonly string		m_CloseTrigger = "Card_Flip_To_Back";
	public static readonly string		m_OpenTrigger = "Card_Flip_To_Front";
	private eState				m_State;
	
	/// <summary>
	/// The manager that OpenLocker reports to and asks whether to swap in a cheat item.
	/// </summary>
	[SerializeField] private cLockerManager		m_LockerManager;
	
	[Header("- Door -")]
	public RectTransform				m_Door;
	
	[Header("- Character -")]
	public Transform					m_CharacterHolder;
	public TextMeshPro					m_CharacterName;
	
	[Header("- Flip Effect -")]
	public GameObject					m_OpenEffect;
	private Animation					m_OpenAnimation;
	private ParticleSystem[]			m_OpenParticleSystems;
	/// <summary>
	/// Seconds between the card opening and the reveal effect starting.
	/// </summary>
	private const float					m_fEffectDelay = 0.3f;
	private float						m_fEffectDelayTimer;
	
	[Header("- References -")]
	public MeshRenderer					m_CardFrontMeshRenderer;
	public MeshRenderer					m_CardBackgroundMeshRenderer;
	[Space]
	public Transform					m_StarTarget;
	
	private GameObject					m_LockerItem;
	private Transform					m_LockerItemTransform;
	private cCharacterManager.cCharacterItem		m_CharacterItem;
	
	/// <summary>
	/// Counted down in CLOSED state; when it reaches zero the locker opens.
	/// </summary>
	[HideInInspector] public float		m_fOpenDelay;
	
	[Header("- Animator -")]
	public Animation					m_LockerAnimator;

	private void OnDisable() {
		SetEffectActive(false);
	}
	
	void Update() {
		switch ( m_State ) {
			case eState.CLOSED:
				if ( m_fOpenDelay > 0f ) {
					m_fOpenDelay -= Time.unscaledDeltaTime;
					if ( m_fOpenDelay <= 0f ) {
						OpenLocker();
					}
				}
			break;
			
			// After a successful purchase the state moves on one step per frame to OPEN, without
			// the door, sound or effect steps of OpenLocker.
			case eState.WAITING_TO_OPEN:
				m_State = eState.OPENING;
			break;
			
			case eState.OPENING:
					m_State = eState.OPEN;
			break;
			
			case eState.OPEN:
				// The effect starts once, on the frame the timer crosses zero; a timer of 0 leaves
				// it off.
				if ( m_fEffectDelayTimer > 0f ) {
					m_fEffectDelayTimer -= Time.unscaledDeltaTime;
					if ( m_fEffectDelayTimer <= 0f ) {
						m_OpenEffect.SetActive(true);
						m_OpenAnimation.enabled = true;
						for ( int i = 0; i < m_OpenParticleSystems.Length; i++ ) {
							m_OpenParticleSystems[i].Play();
						}
					}
				}
			break;
		}
	}
	
	public bool IsLockerOpen() {
		return (m_State == eState.OPEN);
	}
	
	public void SetLockerContents(cCharacterManager.cCharacterItem team, bool bAltColour = false) {
		cCharacterManager.cCharacterItem oldTeamItem = m_CharacterItem;
		m_CharacterItem = team;
		// The model is rebuilt only when a different item reference is passed, so setting the same
		// item again keeps the existing model.
		if ( m_CharacterItem != oldTeamItem ) {
			if ( m_LockerItem != null ) {
				Destroy(m_LockerItem);
			}

			// Instantiate team
			m_LockerItem = Instantiate(m_CharacterItem.m_CharacterPrefab);
			m_LockerItemTransform = m_LockerItem.transform;
			cGlobalData.SetLayerRecursively(m_LockerItemTransform, cGlobalData.Layer_UI);
			m_LockerItemTransform.SetParent(m_CharacterHolder);
			m_LockerItemTransform.localPosition = new Vector3(0f, 0f, 0f);
			m_LockerItemTransform.localEulerAngles = new Vector3(0f, 0f, 0f);
			m_LockerItemTransform.localScale = Vector3.one * 0.8f;

			// Hack to set material once instantiated
			cCharacterSetup iSetup = m_LockerItem.GetComponent<cCharacterSetup>();
			if ( iSetup != null ) {
				iSetup.m_Renderer.sharedMaterial = team.m_Material;
			}
			
			m_CharacterName.SetText( cMasterManager.GetInstance().m_CharacterManager.GetCharacterName(m_CharacterItem.m_SoomlaID).ToUpper() );
		}
		
		// The effect components are found once, including inactive children, before
		// SetEffectActive(false) below uses them.
		if ( m_OpenAnimation == null ) {
			m_OpenAnimation = m_OpenEffect.GetComponentInChildren<Animation>(true);
		}
		
		if ( m_OpenParticleSystems == null ) {
			m_OpenParticleSystems = m_OpenEffect.GetComponentsInChildren<ParticleSystem>(true);
		}
		SetEffectActive(false);
		
		// Card styling is applied only when there is an item.
		if ( m_CharacterItem != null ) {
			cMasterManager.GetInstance().m_CharacterManager.m_CharacterStyleLookup.UpdateLockerCard(this, bAltColour);
		}
	}
	
	/// <summary>
	/// Shows the card face without the effect delay or manager report that OpenLocker performs.
	/// </summary>
	public void ShowContents() {
		m_CharacterHolder.gameObject.SetActive(true);
		m_Door.gameObject.SetActive(false);
		m_CharacterName.gameObject.SetActive(true);

		if ( m_LockerAnimator != null ) {
			m_LockerAnimator.Play(m_OpenTrigger);
		}
		
		m_State = eState.OPEN;
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LOCKERS_CARD_REVEAL, null);
	}
	
	public void OpenLockerDelayed(float fDelay) {
		m_fOpenDelay = fDelay;
	}
	
	public void OpenLocker() {
		// The guard keeps a second call from reporting the same item to the manager again.
		if ( m_State == eState.OPENING || m_State == eState.OPEN ) {
			return;
		}
		
		m_State = eState.OPEN;
		if ( m_LockerManager.ShouldCheat() ) {
			SetLockerContents( m_LockerManager.CheatTeam() );
		}

		m_Door.gameObject.SetActive(false);
		
		if ( m_LockerAnimator != null ) {
			m_LockerAnimator.Play(m_OpenTrigger);
		}

		m_CharacterName.gameObject.SetActive(true);
		m_LockerManager.OpenedLocker(m_CharacterItem);
		
		// The reveal effect starts in Update after this delay.
		m_fEffectDelayTimer = m_fEffectDelay;
		
		cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.LOCKERS_CARD_TURN, null);
	}
	
	public void CloseLocker(bool playSound = true, bool bInstant = false) {
		// An instant close skips the flip animation but still resets door, name, effect and state.
		if ( m_LockerAnimator != null && !bInstant ) {
			m_LockerAnimator.Play(m_CloseTrigger);
		}
		m_Door.gameObject.SetActive(true);
		m_CharacterName.gameObject.SetActive(false);
		SetEffectActive(false);
	
		m_State = eState.CLOSED;
	}
	
	public void PurchaseItem() {

	}
	
	// IAP Callbacks
	public void OnPurchaseStart() {

	}
	public void OnPurchaseSuccess() {
		m_State = eState.WAITING_TO_OPEN;
	}
	public void OnPurchaseFailed() {
		m_State = eState.CLOSED;
	}
	
	
	public cCharacterManager.cCharacterItem GetContent() {
		return m_CharacterItem;
	}
	
	/// <summary>
	/// Toggles the door against the card face, name and character, without changing state.
	/// </summary>
	public void CheatRevealContent(bool bShow = true) {
		m_Door.gameObject.SetActive(!bShow);

		m_CardFrontMeshRenderer.gameObject.SetActive(bShow);
		m_CharacterName.gameObject.SetActive(bShow);
		m_CharacterHolder.gameObject.SetActive(bShow);
	}
	
	/// <summary>
	/// Turning the effect on only arms the timer that Update uses; turning it off stops everything
	/// at once and clears the timer.
	/// </summary>
	public void SetEffectActive(bool bActive) {
		if ( bActive ) {
			m_fEffectDelayTimer = m_fEffectDelay;
		} else {
			m_OpenAnimation.enabled = false;
			for ( int i = 0; i < m_OpenParticleSystems.Length; i++ ) {
				m_OpenParticleSystems[i].Stop();
			}
			m_fEffectDelayTimer = 0f;
			
			m_OpenEffect.SetActive(false);
		}
	}
}
