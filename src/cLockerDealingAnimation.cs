/*
 * Animates the locker cards flying from a dealer position to their slots. Deal sets up one record
 * per locker with a start delay that grows with its index, and enables the component. Update waits
 * out each card's delay, then drives its position, spin and scale from three curves over
 * m_fCardDealTime. When every card has finished it calls OnCardsDealt on the manager and disables
 * itself.
 */
using System;
using UnityEngine;

public class cLockerDealingAnimation : MonoBehaviour {
	[Serializable]
	public class cDealingCard {
		public Transform		m_Transform;
		public Vector3			m_FromPosition;
		public Vector3			m_ToPosition;
		public float			m_fDelay;
		public float			m_fTimer;
	}

	[Header("- References -")]
	public cLockerManager		m_LockerManager;
	public Transform			m_DealerTransfrom;
	private Vector3				m_DealerPosition;
	
	[Header("- Curves -")]
	public AnimationCurve		m_PositionCurve;
	public AnimationCurve		m_RotationCurve;
	public AnimationCurve		m_ScaleCurve;
	
	private cDealingCard[]		m_Cards;

	[Header("- Timers -")]
	public float				m_fCardDealTime = 1f;
	public float				m_fCardDelayTime = 0.2f;
	
	/// <summary>
	/// Stays -1 until Deal runs, so the Update loop has no cards to process.
	/// </summary>
	private int					m_nCount = -1;
	
	void Awake() {
		m_DealerPosition = m_DealerTransfrom.position;
		// Kept disabled so Update does not run before Deal has built m_Cards.
		if ( enabled ) {
			enabled = false;
		}
	}
	
	public void Deal() {
		enabled = true;
		m_nCount = cLockerManager.LOCKERS_COUNT;
		m_Cards = new cDealingCard[m_nCount];
		for ( int i = 0; i < m_nCount; i++) {
			cDealingCard card = new cDealingCard();
			card.m_Transform	 = m_LockerManager.m_Lockers[i].transform;
			card.m_FromPosition	 = m_DealerPosition;
			card.m_ToPosition	 = m_LockerManager.m_LockerPositions[i];
			// Cards start m_fCardDelayTime apart; with the defaults, card 3 waits 0.6 seconds.
			card.m_fDelay	 = i * m_fCardDelayTime;
			card.m_fTimer = m_fCardDealTime;
			card.m_Transform.position = m_DealerPosition;
			
			// Each card stays hidden at the dealer until its own animation starts.
			card.m_Transform.gameObject.SetActive(false);
			
			m_Cards[i] = card;
		}
	}
	
	void Update() {
		float deltaTime = Time.deltaTime;
		cDealingCard card = null;
		int doneCount = 0;
		for ( int i = 0; i < m_nCount; i++) {
			card = m_Cards[i];
			
			if ( card.m_fDelay > 0f ) {
				card.m_fDelay -= deltaTime;
			} else  {
				// Animate card
				if ( card.m_fTimer > 0f ) {
					// The timer starts at the full deal time, so this is true only on the card's
					// first animated frame.
					if ( card.m_fTimer >= m_fCardDealTime ) {
						card.m_Transform.gameObject.SetActive(true);
					}
				
					card.m_fTimer -= deltaTime;
					
					// blend goes from 0 to 1 as the timer runs out; rphase 1 means one full turn
					// about z.
					float blend = Mathf.Clamp01(1f - card.m_fTimer / m_fCardDealTime);
					float pphase = m_PositionCurve.Evaluate(blend);
					float rphase = m_RotationCurve.Evaluate(blend);
					float sphase = m_ScaleCurve.Evaluate(blend);
					
					card.m_Transform.position = Vector3.Lerp(card.m_FromPosition, card.m_ToPosition, pphase);
					card.m_Transform.localEulerAngles = new Vector3(0f, 0f, rphase * 360f);
					card.m_Transform.localScale = Vector3.one * sphase;
				} else {
					doneCount++;
				}
			}
		}
		
		// A card counts as done only after both its delay and its timer have run out.
		if ( doneCount >= m_nCount ) {
			m_LockerManager.OnCardsDealt();
			enabled = false;
		}
	}
}
