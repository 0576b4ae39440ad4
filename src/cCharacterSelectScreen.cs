/*
 * Drives the equipment screen, where the player picks a character, bat and ball from three
 * cCharacterSelection scrollers, focuses one scroller at a time, and accepts or buys items. A coin
 * purchase runs in two passes. The first call starts a coin-fly animation, deducts the coins and
 * sets a timer, and Update calls the same method again with bActuallyBuy true when the timer runs
 * out, which unlocks the item. A shared transaction flag, changed only through SetTransaction,
 * greys out every child button and blocks further purchases in between. Special bats and
 * characters are bought through store purchases with callbacks, and a PlayerPrefs value switches
 * the screen into a tutorial layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ElneRex.SaveData;
using Soomla.Store;
using ElneRex.Store;

public class cCharacterSelectScreen : MonoBehaviour, IAwake, ITweakable
{
	[Header("-= Selections =-")]
	public cCharacterSelection m_CharacterSelection = null;
	public cCharacterSelection m_BatSelection = null;
	public cCharacterSelection m_BallSelection = null;

    [Header("-= Scroll Rect Backgrounds =-")]
    public Image m_CharacterBackground = null;
    public Image m_BatBackground = null;
    public Image m_BallBackground = null;

    [Header("Buttons")]
	public Button m_AcceptButton = null;
	public Button m_DeclineButton = null;

	[Header("FTUE Buttons")]
	public GameObject[] m_StandardBatButtons = null; 
	public GameObject[] m_TutorialBatButtons = null; 

	/// <summary>
	/// In tutorial mode, Update shows these only when the selected bat is a coin or star doubler,
	/// and shows m_FTUECoinButton otherwise.
	/// </summary>
	public GameObject m_StandardMoneyButtons = null; 
	public GameObject m_FTUECoinButton = null;

    [Space]
    public Color m_UnFocussedColour = Color.blue;
    public Color m_FocussedColour = Color.red;

    /// <summary>
    /// These hold the focused background and scroller. Both are null when nothing is focused, and
    /// every enable resets them to null.
    /// </summary>
    private Image m_ActiveBackground = null;
    private cCharacterSelection m_ActiveSelection = null;


    /// <summary>
    /// Seconds left in the coin animation. Update counts it down and, on reaching zero, completes
    /// the purchase of the kind stored in m_fCoinPurchaseType.
    /// </summary>
    private float m_fCoinPurchaseTimer = 0f;
    private cCharacterSelection.eSelectionType m_fCoinPurchaseType = cCharacterSelection.eSelectionType.NOT_SET;


	/// <summary>
	/// True when the equipment-purchase PlayerPrefs value equals 1 at enable time. It is cleared
	/// after a bat purchase.
	/// </summary>
	private bool m_bTutorial = false;


	#region Special bats...

	/// <summary>
	/// Store ID and bat index of a pending special bat purchase. Both are reset to empty and -1 on
	/// success or failure, so a later success callback for another item is ignored.
	/// </summary>
	private string m_SpecialBatSoomla = string.Empty;
	private int m_SpecialBatIndex = -1;

	#endregion


	#region Awake, enable and disable

	/// <summary>
	/// Publishes this screen on the game manager and subscribes to the store's price-refresh and
	/// restore events.
	/// </summary>
	public void OnAwake()
	{
		cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen = this;

		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		cFatStoreManager.OnItemRestorePurchase += OnMarketItemRestore;
	}


	/// <summary>
	/// A shared purchase lock. Only SetTransaction changes it, so the enabled state of the buttons
	/// stays in step with the flag.
	/// </summary>
	private bool m_bTransaction = false;
	private Button[] m_AllButtons = null;


	private void Awake()
	{
		m_bTransaction = false;
		// Passing true also collects inactive buttons, so buttons hidden right now are still
		// disabled during a transaction.
		m_AllButtons = this.GetComponentsInChildren<Button>(true);

		RegisterForTweakablesUpdate();
	}


	/// <summary>
	/// Clears any leftover focus, makes sure the coin page is showing, and applies the tutorial
	/// layout when the PlayerPrefs value is 1.
	/// </summary>
	void OnEnable()
    {
		//lose focus
		if( m_ActiveBackground != null )
		{
			m_ActiveBackground.color = m_UnFocussedColour;
			m_ActiveBackground = null;
		}
		if( m_ActiveSelection != null )
		{
			m_ActiveSelection.OnUnfocus();
			m_ActiveSelection = null;
		}

        // The coin page is shown only when it is not already active, which avoids a repeated
        // ShowPage call.
        if ( !cMasterManager.GetInstance().m_UIManager.IsPageActive(cPage.ePage.COIN_SCREEN) )
		{
			cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
		}


		// GetInt returns 0 for a missing key, so tutorial mode needs the value to be exactly 1.
		// The purchase methods later set the value to 2.
		m_bTutorial = PlayerPrefs.GetInt( "prefs_tutorial_purchase_equipment" ) == 1;
		
		if( m_bTutorial == true )
		{
			m_AcceptButton.gameObject.SetActive( false );
			m_DeclineButton.gameObject.SetActive( false );
			
			for( int i = 0, count = m_StandardBatButtons.Length; i < count; i++ )
				m_StandardBatButtons[ i ].SetActive( false );

			for( int i = 0, count = m_TutorialBatButtons.Length; i < count; i++ )
				m_TutorialBatButtons[ i ].SetActive( true );
		}
    }


    void OnDisable()
    {
        // Undoes the retargeting done when a purchase animation started, so the shared coin
        // animation goes back to its original transforms.
        cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.m_CoinCollectAnim.RestoreOriginalTargetTransforms();
    } //OnDisable()

	#endregion
	
	#region Update

	void Update()
	{

		if( m_bTutorial == true )
		{
			// This is rechecked every frame because the selected bat changes as the player
			// scrolls.
			cCharacterSelection.cSelectionItem item = m_BatSelection.GetItem( m_BatSelection.GetSelectedIndex() );

			m_StandardMoneyButtons.SetActive( item.m_bCoinDoubler || item.m_bStarDoubler );
			m_FTUECoinButton.SetActive( !item.m_bCoinDoubler && !item.m_bStarDoubler );
		}


        //animation timer for the coins to arrive before the purchase can complete
        if (m_fCoinPurchaseTimer > 0f)
        {
			m_fCoinPurchaseTimer -= Time.deltaTime;
			if (m_fCoinPurchaseTimer <= 0f)
			{
				// The lock must be released before the second call, because
				// PurchaseCurrentShownBat and PurchaseCurrentShownBall return early while
				// IsInTransaction is true. Example: with a 1.2 s animation, this branch runs after
				// about 1.2 s of frames and then finishes the unlock.
				SetTransaction(false);

				if (m_fCoinPurchaseType == cCharacterSelection.eSelectionType.BAT)
				{
					PurchaseCurrentShownBat(true);
				} //if we're purchasing a bat
				else
				if (m_fCoinPurchaseType == cCharacterSelection.eSelectionType.BALL)
				{
					PurchaseCurrentShownBall(true);
				} //if we're purchasing a ball
			} //if timer has finished
        } //if we're in the animation timer

		// Accept and decline are greyed out while a transaction runs or while any scroller is
		// still moving, so a selection in motion can't be accepted.
		bool bGreyedOut = IsInTransaction() || m_CharacterSelection.GetIsScrolling() || m_BatSelection.GetIsScrolling() || m_BallSelection.GetIsScrolling();

		// Assigning only when the value is out of date writes interactable once per change rather
		// than every frame.
		if (m_AcceptButton.interactable == bGreyedOut)
			m_AcceptButton.interactable = !bGreyedOut;

		if (m_DeclineButton.interactable == bGreyedOut)
			m_DeclineButton.interactable = !bGreyedOut;

	} //Update()
	
	#endregion
	
	#region Purchasing

	/// <summary>
	/// Moves focus to the scroller for type. The new background is tinted focused and the old one
	/// unfocused. OnFocus and OnUnfocus fire only when the selection actually changes, and NOT_SET
	/// or an unknown type clears focus.
	/// </summary>
	public void SetScrollRectFocus(cCharacterSelection.eSelectionType type)
    {
        Image oldBackground = m_ActiveBackground;
        cCharacterSelection oldSelection = m_ActiveSelection;

        switch (type)
        {
            case (cCharacterSelection.eSelectionType.CHARACTER):
                m_ActiveBackground = m_CharacterBackground;
                m_ActiveSelection = m_CharacterSelection;
                break;

            case (cCharacterSelection.eSelectionType.BAT):
                m_ActiveBackground = m_BatBackground;
                m_ActiveSelection = m_BatSelection;
                break;

            case (cCharacterSelection.eSelectionType.BALL):
                m_ActiveBackground = m_BallBackground;
                m_ActiveSelection = m_BallSelection;
                break;

            case (cCharacterSelection.eSelectionType.NOT_SET):
            default:
                m_ActiveBackground = null;
                m_ActiveSelection = null;
                break;
        }

        if (m_ActiveBackground != oldBackground)
        {
            if (m_ActiveBackground != null)
            {
                m_ActiveBackground.color = m_FocussedColour;
            }

            if (oldBackground != null)
            {
                oldBackground.color = m_UnFocussedColour;
            }
        }

        if (m_ActiveSelection != oldSelection)
        {
            if (m_ActiveSelection != null)
            {
                m_ActiveSelection.OnFocus();
            }
            
            if (oldSelection != null)
            {
                oldSelection.OnUnfocus();
            }
        }
    }


	/// <summary>
	/// Equips each of the bat, ball and character that the player owns or has unlocked. Each item
	/// that isn't owned is scrolled back to the equipped item and makes the result false, while the
	/// other items are still equipped.
	/// </summary>
	public bool OnAcceptCustomization()
	{
		//bats first
		cSaveDataComponent_Player.cSaveDataPlayer saveData = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData();

		bool success = true;

		//Bat - soomla check if the coin item is owned.
		int batIndex = m_BatSelection.GetSelectedIndex();
		// A bat with a store ID also counts as owned when the store balance for that ID is
		// positive, even if the save data doesn't mark it as owned.
		string batSpecailSoomlaId = m_BatSelection.GetItem(batIndex).m_SoomlaID;

		if (saveData.IsBatOwned(batIndex))
		{
			saveData.EquipBat(batIndex);
		}
		else if (!string.IsNullOrEmpty(batSpecailSoomlaId) && cMasterManager.GetInstance().m_StoreManager.GetItemBalance(batSpecailSoomlaId) > 0)
		{
			saveData.EquipBat(batIndex);
		}
		else
		{
			success = false;
			m_BatSelection.ReturnToEquippedItem();
		}


		//Ball
		int ballIndex = m_BallSelection.GetSelectedIndex();

		if (saveData.IsBallOwned(ballIndex))
		{
			saveData.EquipBall(ballIndex);
		}
		else
		{
			success = false;
			m_BallSelection.ReturnToEquippedItem();
		}


		//character
		int characterIndex = m_CharacterSelection.GetSelectedIndex();
		// Character ownership comes from the character manager's m_Unlocked flag, not from the
		// save data used for bats and balls.
		cCharacterManager.cCharacterItem character = cMasterManager.GetInstance().m_CharacterManager.m_Characters[ characterIndex ];

		if( character.m_Unlocked )
        {
			cMasterManager.GetInstance().m_CharacterManager.EquipCharacter(character.m_SoomlaID);
        }
        else
		{
			success = false;
			m_CharacterSelection.ReturnToEquippedItem();
		}


		// The models update even when success is false, so any items that did get equipped show at
		// once.
		cMasterManager.GetInstance().m_PlayerManager.UpdateCharacterModel();
        cMasterManager.GetInstance().m_PitchManager.UpdateBallModel();

        return success;
	} //OnAcceptCustomization()


	public void OnDiscardCustomization()
	{
		//we're not keeping these changes
	} //OnDiscardCustomization()


	/// <summary>
	/// Does nothing while any store purchase is in progress. Otherwise, for a locked character, it
	/// sets the transaction lock and starts that character's store purchase.
	/// </summary>
	public void PurchaseCurrentShownCharacter()
	{
		if (cFatStoreManager.GetInstance().IsAnyPurchaseInProgress())
			return;
			
		//check if the character is available to purchase
		int characterIndex = m_CharacterSelection.GetSelectedIndex();

		cCharacterManager.cCharacterItem character = cMasterManager.GetInstance().m_CharacterManager.m_Characters[ characterIndex ];

		//if the character is not unlocked
		if (!character.m_Unlocked)
		{
			SetTransaction(true);

			//else perform an IAP to purchase this character
			cMasterManager.GetInstance().m_CharacterManager.PurchaseCharacter(character.m_SoomlaID);
		}
	} 

	/// <summary>
	/// This runs twice per coin purchase. The button calls it with bActuallyBuy false to start the
	/// animation and take the coins, and Update calls it with true when the timer expires to unlock
	/// the bat and update the tutorial prefs. Owned bats, and any call made during a transaction,
	/// do nothing.
	/// </summary>
	public void PurchaseCurrentShownBat(bool bActuallyBuy = false)
	{
		if (IsInTransaction())
			return;

		//check if the bat is available to purchase
		cSaveDataComponent_Player.cSaveDataPlayer saveData = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData();

		int batIndex = m_BatSelection.GetSelectedIndex();
			
		if (!saveData.IsBatOwned(batIndex))
		{
			int ownedCoins = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_coins");
			// The price comes from the tweakables, keyed by the bat's display name.
			int coinCost = cMasterManager.GetInstance().m_TweakablesManager.GetBatPrice(
				m_BatSelection.GetItem(batIndex).m_DisplayName);
			
			if (ownedCoins >= coinCost)
			{
				//play a coin collect animation
				if (!bActuallyBuy)
				{
					SetTransaction(true);

					cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

					cCollectableUiObjectAnimation anim = cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.m_CoinCollectAnim;
					// Retargets the shared coin animation using its original end transform and the
					// selected bat's coin target. OnDisable restores the originals.
					anim.SetTargetTransforms(anim.m_OriginalEndTransform, m_BatSelection.GetSelectedItemCoinTarget());
					// Integer division and then a clamp: a 35-coin bat plays 3 coins, a 5-coin bat
					// plays 1, and a 250-coin bat plays 10.
					int nCollectables = Mathf.Clamp(coinCost / 10, 1, 10); //max of 10 coins tween through
					anim.PlayAnimation(nCollectables);
					// The timer is set to the full animation length for that coin count, so the
					// unlock happens after the animation finishes.
					this.m_fCoinPurchaseTimer = anim.GetTotalDuration(nCollectables);
					this.m_fCoinPurchaseType = cCharacterSelection.eSelectionType.BAT;

					//remove the coins
					cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.RemoveCoinsForPurchase(coinCost);

					cAnalyticsManager.GetInstance().LogVirtualItemPurchase( "Bats", 
																			coinCost, 
																			"currency_coins", 
																			m_BatSelection.GetItem( batIndex ).m_DisplayName );
				} //if we're playing an animation
				else
				{
					//save out their coins just in case the game crashes (would lose if not collected)
					cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.SaveToSoomla();

					//Unlock it
					saveData.UnlockBat(batIndex);
					// Redraws the bat's cell so it reflects the new owned state.
					m_BatSelection.RefreshElement(batIndex);

					//ftue - first time player purchases equipment.
					cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.EQUIPMENT_PURCHASE);

					// A value under 2 means the equipment tutorial isn't marked done. Only a value
					// of exactly 1, which is tutorial mode, logs the extended tutorial event, and
					// the key is then set to 2 so this block runs once.
					if( PlayerPrefs.GetInt( "prefs_tutorial_purchase_equipment" ) < 2 )
					{
						if( PlayerPrefs.GetInt( "prefs_tutorial_purchase_equipment" ) == 1 )
						{
							cMasterManager.GetInstance().m_AnalyticsManager.LogExtendedFTUE(	cAnalyticsManager.eFTUE.EQUIPMENT_PURCHASE, 
																								cAnalyticsManager.eExtendedFTUE.TUTORIAL );
						}
			
						PlayerPrefs.SetInt( "prefs_tutorial_purchase_equipment", 2 );
						PlayerPrefs.Save();
					}


					// Leaves tutorial mode after the first bat bought in it. It hides the tutorial
					// page and restores the standard buttons that OnEnable hid.
					if( m_bTutorial == true )
					{
						m_bTutorial = false;

						cMasterManager.GetInstance().m_UIManager.HidePage( cPage.ePage.CHARACTER_SELECT_TUTORIAL_SCREEN );

						m_AcceptButton.gameObject.SetActive( true );
						m_DeclineButton.gameObject.SetActive( true );
						
						for( int i = 0, count = m_StandardBatButtons.Length; i < count; i++ )
							m_StandardBatButtons[ i ].SetActive( true );

						for( int i = 0, count = m_TutorialBatButtons.Length; i < count; i++ )
							m_TutorialBatButtons[ i ].SetActive( false );
					}


					// If the collection-set tutorial isn't done and the bat belongs to a set, the
					// set is stored as a scroll target and the collection-set flag is set to 1.
					if( PlayerPrefs.GetInt( "prefs_tutorial_collection_sets" ) < 2 )
					{
						cCollectionSetManager.eCollectionSet set;

						if( cMasterManager.GetInstance().m_CollectionSetManager.IsBatInCollectionSet(	batIndex, 
																								 		out set ) == true )
						{
							PlayerPrefs.SetInt( "prefs_tutorial_collection_sets_scroll_target", (int)set );
							PlayerPrefs.SetInt( "prefs_tutorial_collection_sets", 1 );
							PlayerPrefs.Save();
						}
					}
				} //else finalise the puchase
			}
			else
			{
				// Not enough coins: this plays a negative sound and shows the bat scroller's
				// need-more-coins text, and no transaction starts.
				cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BUTTON_PRESS_NEGATIVE);

				m_BatSelection.m_NeedMoreCoinsText.gameObject.SetActive(true);
			}
		}
	} 


	/// <summary>
	/// Follows the same two-pass flow as PurchaseCurrentShownBat, for balls. It has no
	/// tutorial-mode exit, which only a bat purchase performs.
	/// </summary>
	public void PurchaseCurrentShownBall(bool bActuallyBuy = false)
	{
		if (IsInTransaction())
			return;

		//check if the ball is available to purchase
		cSaveDataComponent_Player.cSaveDataPlayer saveData = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData();
		int ballIndex = m_BallSelection.GetSelectedIndex();

		if (!saveData.IsBallOwned(ballIndex))
		{
			int ownedCoins = cMasterManager.GetInstance().m_StoreManager.GetItemBalance("currency_coins");
			int coinCost = cMasterManager.GetInstance().m_TweakablesManager.GetBallPrice(m_BallSelection.GetItem(ballIndex).m_DisplayName);

			if (ownedCoins >= coinCost)
			{
				//play a coin collect animation
				if (!bActuallyBuy)
				{
					SetTransaction(true);

					cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

					cCollectableUiObjectAnimation anim = cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.m_CoinCollectAnim;
					anim.SetTargetTransforms(anim.m_OriginalEndTransform, m_BallSelection.GetSelectedItemCoinTarget());
					// Same clamp as for bats: a cost of 80 plays 8 coins.
					int nCollectables = Mathf.Clamp(coinCost / 10, 1, 10); //max of 10 coins tween through
					anim.PlayAnimation(nCollectables);
					this.m_fCoinPurchaseTimer = anim.GetTotalDuration(nCollectables);
					this.m_fCoinPurchaseType = cCharacterSelection.eSelectionType.BALL;

					//remove the coins
					cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.RemoveCoinsForPurchase(coinCost);

					cAnalyticsManager.GetInstance().LogVirtualItemPurchase( "Balls",
																			coinCost,
																			"currency_coins", 
																			m_BallSelection.GetItem( ballIndex ).m_DisplayName );
				} //if we're playing an animation
				else
				{
					//save out their coins just in case the game crashes (would lose if not collected)
					cMasterManager.GetInstance().m_GameManager.m_CoinsDisplay.SaveToSoomla();

					//Unlock it
					saveData.UnlockBall(ballIndex);
					m_BallSelection.RefreshElement(ballIndex);


					//ftue - first time player purchases equipment.
					cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE(cAnalyticsManager.eFTUE.EQUIPMENT_PURCHASE);

					if( PlayerPrefs.GetInt( "prefs_tutorial_purchase_equipment" ) < 2 )
					{
						if( PlayerPrefs.GetInt( "prefs_tutorial_purchase_equipment" ) == 1 )
						{
							cMasterManager.GetInstance().m_AnalyticsManager.LogExtendedFTUE(	cAnalyticsManager.eFTUE.EQUIPMENT_PURCHASE, 
																								cAnalyticsManager.eExtendedFTUE.TUTORIAL );
						}
			
						PlayerPrefs.SetInt( "prefs_tutorial_purchase_equipment", 2 );
						PlayerPrefs.Save();
					}

					if( PlayerPrefs.GetInt( "prefs_tutorial_collection_sets" ) < 2 )
					{
						cCollectionSetManager.eCollectionSet set;

						if( cMasterManager.GetInstance().m_CollectionSetManager.IsBallInCollectionSet(	ballIndex, 
																								 		out set ) == true )
						{
							PlayerPrefs.SetInt( "prefs_tutorial_collection_sets_scroll_target", (int)set );
							PlayerPrefs.SetInt( "prefs_tutorial_collection_sets", 1 );
							PlayerPrefs.Save();
						}
					}
				} //else finalise the puchase
			}
			else
			{
				cAudioManager.GetInstance().TryPlaySound(cAudioManager.eSound.BUTTON_PRESS_NEGATIVE);

				m_BallSelection.m_NeedMoreCoinsText.gameObject.SetActive(true);
			}
		}
	} 


	/// <summary>
	/// Clears focus through NOT_SET, which unfocuses both the highlighted background and the
	/// scroller.
	/// </summary>
	public void OnCustomizationDenied()
	{
		//lose focus on elements
		SetScrollRectFocus(cCharacterSelection.eSelectionType.NOT_SET);
	}

	#endregion
	
	#region Tweakables

	public void RegisterForTweakablesUpdate()
	{
		cMasterManager.GetInstance().m_TweakablesManager.RegisterForTweakablesUpdate(this);
	}

	/// <summary>
	/// Refreshes the coin prices on the bat and ball scrollers, whose prices come from the
	/// tweakables.
	/// </summary>
	public void UpdateTweakables()
	{
		m_BallSelection.UpdateCoinPrices();
		m_BatSelection.UpdateCoinPrices();
	}

	#endregion


	#region Soomla
	
	/// <summary>
	/// After the store refreshes its market items, the character and bat scrollers re-read their
	/// store prices.
	/// </summary>
	private void onMarketItemsRefreshFinished(List<MarketItem> list)
	{
		m_CharacterSelection.UpdateSoomlaPrices();
		m_BatSelection.UpdateSoomlaPrices();
	}

	/// <summary>
	/// Starts a store purchase of the selected bat by its store ID. It stores the ID and index for
	/// OnPurchaseSuccess and disables the screen's buttons until a callback arrives. A negative
	/// index or an owned bat stops it with the ID left empty.
	/// </summary>
	public void PurchaseSpecialBat()
	{
		this.m_SpecialBatSoomla = string.Empty;
		this.m_SpecialBatIndex = m_BatSelection.GetSelectedIndex();

		if (this.m_SpecialBatIndex < 0) return;
		if (cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().IsBatOwned(this.m_SpecialBatIndex)) return;

		this.m_SpecialBatSoomla = m_BatSelection.GetItem(this.m_SpecialBatIndex).m_SoomlaID;

		cMasterManager.GetInstance().m_StoreManager.StartPurchaseItem(this.m_SpecialBatSoomla,
																	  true, 
																	  this.OnPurchaseStarted,
																	  this.OnPurchaseSuccess,
																	  this.OnPurchaseFailed);

		cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.CHARACTER_SELECT_SCREEN).SetButtonsInteractable(false);
	}

	private void OnPurchaseStarted()
	{ }

	/// <summary>
	/// Re-enables the buttons first. An empty stored ID means no special bat purchase is pending,
	/// so the event is ignored. Only a matching item ID unlocks, saves and redraws the bat, and
	/// then clears the pending state.
	/// </summary>
	private void OnPurchaseSuccess( string itemId )
	{
		cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.CHARACTER_SELECT_SCREEN).SetButtonsInteractable(true);

		if (string.IsNullOrEmpty(this.m_SpecialBatSoomla))
		{
			return;
		}

		if (itemId.Equals(this.m_SpecialBatSoomla))
		{
			cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().UnlockBat(this.m_SpecialBatIndex);

			//Save the game
			cSaveDataManager.GetInstance().SaveGame();

			m_BatSelection.RefreshElement(m_SpecialBatIndex);

			this.m_SpecialBatSoomla = string.Empty;
			this.m_SpecialBatIndex = -1;
		}
	}

	/// <summary>
	/// Clearing the pending state means a later success for this bat won't unlock anything.
	/// </summary>
	private void OnPurchaseFailed()
	{
		this.m_SpecialBatSoomla = string.Empty;
		this.m_SpecialBatIndex = -1;

		cMasterManager.GetInstance().m_UIManager.TryGetPage(cPage.ePage.CHARACTER_SELECT_SCREEN).SetButtonsInteractable(true);
	}

	public void OnMarketItemRestore( string itemId )
	{
	}

	#endregion

	// helper for button interactivity.
	public bool IsInTransaction()
	{
		return m_bTransaction;
	}


	/// <summary>
	/// Acts only when the value actually changes. It enables or disables every child button and
	/// tells each scroller whether a coin animation is playing, then stores the flag.
	/// </summary>
	public void SetTransaction( bool bTransaction )
	{
		if( m_bTransaction != bTransaction )
		{
			bool enable = !bTransaction;

			for( int i = 0, count = m_AllButtons.Length; i < count; i++ )
				m_AllButtons[ i ].interactable = enable;

			m_BatSelection.SetCoinAnimPlaying( bTransaction );
			m_BallSelection.SetCoinAnimPlaying( bTransaction );
			m_CharacterSelection.SetCoinAnimPlaying( bTransaction );

			m_bTransaction = bTransaction;
		}
	}
}
