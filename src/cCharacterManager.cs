/*
 * Keeps the list of playable characters, tracks which ones the player owns, and tracks which one
 * is equipped, using store balances as the record of ownership. Awake builds two lookup tables
 * between store IDs and array positions. Start subscribes to store events and grants the starter
 * character. Purchases, free awards and restores each lead to a recount of owned characters and
 * usually an equip call. Every equip re-reads the equipped item through GetEquippedCharacter. A
 * trial character ID, when set, overrides the store's equipped item until it is cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using ElneRex.Store;

[RequireComponent(typeof(cCharacterStyleLookup))]
public class cCharacterManager : MonoBehaviour
{
	[HideInInspector]
	public	cCharacterItem[]			m_Characters;

	[HideInInspector]
	public	cCharacterItem				m_EquippedCharacter;

	/// <summary>
	/// Array position of the entry whose ID is character_default; the locker picks never return it.
	/// </summary>
	private	int							m_StarterCharacterIndex;
	/// <summary>
	/// Cached count; zero means not counted yet, so GetNumUnlockedCharacters recounts on demand.
	/// </summary>
	private	int							m_NumUnlockedCharacters;
	private	string						m_LastAwardedCharacterID = string.Empty;
	private	cShuffleBag<int>			m_RandomLockedCharacter = new cShuffleBag<int>();
	/// <summary>
	/// IDs awarded or bought since EnterCharacterScreen last cleared the list.
	/// </summary>
	private	List<string>				m_CharactersToRefresh = new List<string>();
	/// <summary>
	/// Set by a purchase made on the character select screen, so the next exit from that screen
	/// skips one interstitial.
	/// </summary>
	private	bool						m_BlockInterstitialOnClose = false;

	private	Dictionary<string, int>		m_SoomlaIDToIndex = new Dictionary<string, int>();
	private	Dictionary<int, string>		m_IndexToSoomlaID = new Dictionary<int, string>();

	public	cCharacterStyleLookup		m_CharacterStyleLookup;

	/// <summary>
	/// When non-empty, GetEquippedCharacter uses this ID instead of asking the store.
	/// </summary>
	private	string						m_TriallingCharacter = string.Empty;

	
	[System.Serializable]
	public class										cCharacterItem
	{
		public	string										m_SoomlaID;
		public	GameObject									m_CharacterPrefab;
		public	Material									m_Material;
		public	Material									m_LockedMaterial;
		public	cCollectionSetManager.eCollectionSet		m_Theme;
		
		[HideInInspector]
		public	bool										m_Unlocked = false;
	};
	
	void Awake()
	{
		DontDestroyOnLoad( gameObject );

		cMasterManager.GetInstance().m_CharacterManager = this;
		SetupCharacters();
		
		// Throws KeyNotFoundException if no entry has this ID, so it must run after
		// SetupCharacters and the array must contain that ID.
		m_StarterCharacterIndex = m_SoomlaIDToIndex["character_default"];
		if (m_CharacterStyleLookup == null)
			m_CharacterStyleLookup = gameObject.GetComponent<cCharacterStyleLookup>();
		m_CharacterStyleLookup.Setup();
	}

	private void SetupCharacters()
	{
		for (int i = 0, imax = m_Characters.Length; i < imax; i++)
		{
			// Dictionary.Add throws on a duplicate key, so every m_SoomlaID must be unique.
			m_SoomlaIDToIndex.Add(m_Characters[i].m_SoomlaID, i);
			m_IndexToSoomlaID.Add(i, m_Characters[i].m_SoomlaID);
		}
	}

	void Start ()
	{
		// Each handler added here is removed in OnDestroy.
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactions;
		StoreEvents.OnGoodEquipped += onGoodEquipped;
		cFatStoreManager.OnItemRestorePurchase += onItemRestorePurchase;

		// Grant our the initial characters
		cMasterManager.GetInstance().m_StoreManager.GiveItemForFreeIfNotOwned( m_Characters[m_StarterCharacterIndex].m_SoomlaID,
																"Initial Character", true, true );
		
		GetEquippedCharacter();

	}

	void OnDestroy()
	{
		StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactions;
		StoreEvents.OnGoodEquipped -= onGoodEquipped;
		cFatStoreManager.OnItemRestorePurchase -= onItemRestorePurchase;
	}

	private void onGoodEquipped( EquippableVG evg )
	{
		if( evg == null )
		{
			return;
		}

		// check if this event was in the right category
		VirtualCategory category = StoreInfo.GetCategoryForVirtualGood( evg.ItemId );
		if( category == null )
		{
			return;
		}

		// Case-insensitive match, so only goods in the Characters category refresh the model.
		if( string.Compare( category.Name, "Characters", true ) == 0 )
		{
			GetEquippedCharacter();
			
			UpdateCharacterModel();
		}
	}

	private void onRestoreTransactions( bool success )
	{
		if( success )
		{
			RecalculateNumUnlockedCharacters();
		}
	}

	public int GetNumUnlockedCharacters( bool includeRookie = true)
	{
		// Zero also means not counted yet, so an inventory with no characters recounts on every
		// call.
		if(m_NumUnlockedCharacters == 0)
		{
			RecalculateNumUnlockedCharacters();
		}

		if( includeRookie == true )
		{
			return( m_NumUnlockedCharacters );
		}

		// For example, 4 owned gives 3; with nothing owned this returns -1.
		return( m_NumUnlockedCharacters - 1 );			// do not include the starting character
	}

	public int GetNumOfCharacters()
	{
		return (m_Characters.Length);
	}

	public void RecalculateNumUnlockedCharacters()
	{
		bool bAchievementStatusChanged = false;
	
		// Counts every entry with a positive store balance and marks it unlocked; entries with a
		// zero balance keep whatever flag they already had.
		m_NumUnlockedCharacters = 0;
		int num = m_Characters.Length;
		cFatStoreManager storeManager=cMasterManager.GetInstance().m_StoreManager;
		for( int i = 0; i < num; i++ )
		{
			if (storeManager.GetItemBalance(m_Characters[i].m_SoomlaID) > 0)
			{
				m_Characters[i].m_Unlocked = true;
				m_NumUnlockedCharacters ++;
			}
		}
		
		ProcessCharacterUnlockAchievements( bAchievementStatusChanged );
	}
	
	private void IncreaseNumUnlockedCharacters( string SoomlaID )
	{
		// Resetting the count makes the full recount from store balances run. That recount also
		// marks the new character unlocked once its balance is positive.
		m_NumUnlockedCharacters=0;
		//----------------------
		// Initial check to see how many characters are already owned
		//----------------------
		if(m_NumUnlockedCharacters == 0)
		{
			RecalculateNumUnlockedCharacters();
		}
		else
		{
			//----------------------
			// Mark this character as unlocked
			//----------------------
			int numCharacters = m_Characters.Length;
			for(int i = 0; i < numCharacters; i ++)
			{
				if(string.Compare(SoomlaID, m_Characters[i].m_SoomlaID) == 0)
				{
					m_Characters[i].m_Unlocked = true;
					break;
				}
			}
			
			//----------------------
			// Otherwise increase the number of characters unlocked
			//----------------------
			m_NumUnlockedCharacters ++;
		}
		
		// force the inventory control to be for every character you own - or else the user has no way of reverting back to another character since it's out of sight/out of mind
		EquipCharacter(SoomlaID);
		
		// let's tell the user they won the event
		cMasterManager.GetInstance().m_UIManager.ShowPage( cPage.ePage.CHARACTER_WON_SCREEN );
		// The won screen is shown even if the equip above refused because the balance was still
		// zero; the locker and character select pages are hidden after it.
		cMasterManager.GetInstance().m_UIManager.HidePage( cPage.ePage.LOCKER_SCREEN );
		cMasterManager.GetInstance().m_UIManager.HidePage( cPage.ePage.CHARACTER_SELECT_SCREEN );
	}
	
	private void ProcessCharacterUnlockAchievements( bool bAchievementStatusChanged )
	{
		if( bAchievementStatusChanged == true )
		{
			cMasterManager.GetInstance().m_Achievements.SubmitAchievements();
		}
	}
	
	/// <summary>
	/// Resolves m_EquippedCharacter from the trial ID if one is set, otherwise from the store's
	/// equipped Characters item. It falls back to element 0 of the array, which need not be the
	/// character_default entry.
	/// </summary>
	public void GetEquippedCharacter()
	{
		// default to the rookie character
		m_EquippedCharacter = m_Characters[0];

		string result = string.Empty;

		try
		{
			// An empty trial ID means no trial is running, so the store is queried.
			if( string.Compare( m_TriallingCharacter, string.Empty ) == 0 )
			{
				result = cMasterManager.GetInstance().m_StoreManager.GetEquippedItem("Characters");
			}
			else
			{
				result = m_TriallingCharacter;
			}
		}
		catch( NotEnoughGoodsException )
		{
			// user never had any character, award them the rookie one
			cMasterManager.GetInstance().m_StoreManager.GiveItemForFreeIfNotOwned( m_EquippedCharacter.m_SoomlaID,
																	"Initial Character", true, true );
			// A NotEnoughGoodsException from the store query is handled by granting element 0 and
			// treating it as equipped.
			result = m_EquippedCharacter.m_SoomlaID;
		}

		// An empty answer grants element 0 and returns with it already set as equipped.
		if (result.Length == 0) {
			// user never had any character, award them the rookie one
			cMasterManager.GetInstance().m_StoreManager.GiveItemForFreeIfNotOwned( m_EquippedCharacter.m_SoomlaID,
																	"Initial Character", true, true );
			return;
		}
		
		int numCharacters = m_Characters.Length;
		// Linear scan by ID; an ID that is not in the array leaves element 0 equipped.
		for(int i = 0; i < numCharacters; i ++)
		{
			if(string.Compare(result, m_Characters[i].m_SoomlaID) == 0)
			{
				m_EquippedCharacter = m_Characters[i];
				break;
			}
		}
	}

	public int GetEquippedCharacterIndex ()
	{
		// Looks up by ID rather than by reference; an unknown ID maps to 0.
		return (GetCharacterIndexWithSoomlaID (GetEquippedCharacterItem ().m_SoomlaID));
	}
	
	public cCharacterItem GetEquippedCharacterItem()
	{
		return( m_EquippedCharacter );
	}
	
	/// <summary>
	/// Returns false when the store balance is zero. Otherwise it equips through the store and
	/// re-resolves m_EquippedCharacter, which a set trial ID still overrides.
	/// </summary>
	public bool EquipCharacter( string SoomlaID )
	{
		// get this character and save it as the player's character
		if(cMasterManager.GetInstance().m_StoreManager.GetItemBalance(SoomlaID) == 0)
		{
			// can't equip a character that they don't own!!!
			return false;
		}
		
		cMasterManager.GetInstance().m_StoreManager.EquipItem (SoomlaID, false);
		GetEquippedCharacter();
		return( true );
	}

	public void EquipTrialCharacter( bool equip )
	{
		if( equip == true )
		{
			// This ID replaces the store's answer on the next GetEquippedCharacter call, which
			// UpdateCharacterModel makes.
			m_TriallingCharacter = "bsnow_premium_tron";
		}
		else
		{
			m_TriallingCharacter = string.Empty;
		}

		UpdateCharacterModel();
	}
	
	public cCharacterItem GetRandomCharacter()
	{
		int numCharacters = m_Characters.Length;
		if(numCharacters == 1)
		{
			return m_Characters[0];
		}
		
		// Random.Range with ints excludes the upper bound, so this never returns element 0; with 4
		// characters it returns index 1, 2 or 3.
		int index = Random.Range(1, numCharacters);
		return( m_Characters[index] );
	}
	
	public cCharacterItem GetRandomLockersCharacter( cCharacterItem excludeItem = null )
	{
		const int maximumNumberOfTriesToAvoidDuplicates = 8;
		
		int numCharacters = m_Characters.Length;
		int index = -1;

		// Up to eight random draws; a draw is rejected when it hits the starter or the excluded
		// ID.
		for (int t = 0; t < maximumNumberOfTriesToAvoidDuplicates; t++)
		{
			index = Random.Range(0, numCharacters);

			if (index != m_StarterCharacterIndex)    // the starter character is always prop number 1
			{
				if (excludeItem != null && excludeItem.m_SoomlaID.Equals(m_Characters[index].m_SoomlaID))
				{
					// we've been asked to exclude a certain character, so pick another
					continue;
				}

				return (m_Characters[index]);
			}
		}

		// if we get here do as close a job as possible by starting randomly from another
		// index away if we can

		int searchIndex = 0;
		index = Random.Range(0, numCharacters);

		for (int t = 0; t < numCharacters; t++)
		{
			// Visits each index once from a random start, wrapping around; with 5 characters and a
			// start of 3 it checks 3, 4, 0, 1, 2.
			searchIndex = (index + t) % numCharacters;

			if (searchIndex != m_StarterCharacterIndex) 
			{
				if (excludeItem != null && excludeItem.m_SoomlaID.Equals(m_Characters[searchIndex].m_SoomlaID))
				{
					// we've been asked to exclude a certain character, so pick another
					continue;
				}

				return (m_Characters[searchIndex]);
			}
		}

		// we really shouldn't get here
		Debug.LogError("[cCharacterManager] Could not find a random character that is not the starter!");

		// Reached only when every entry is either the starter or the excluded ID, for example a
		// two-entry array where one is the starter and the other is excluded.
		return (m_Characters[0]);
	}
	
	public cCharacterItem GetRandomLockedCharacter()
	{
		int num = m_Characters.Length;
		
		cFatStoreManager store = cMasterManager.GetInstance().m_StoreManager;
		
		// The bag is rebuilt on each call from entries with a zero balance, so it matches current
		// ownership; if nothing is locked, the result is null.
		m_RandomLockedCharacter.Clear();
		
		for( int i = 0; i < num; i ++)
		{
			if( store.GetItemBalance( m_Characters[i].m_SoomlaID ) == 0 )
			{
				m_RandomLockedCharacter.Add( i );
			}
		}
		
		cCharacterItem result = null;
		if( m_RandomLockedCharacter.GetNumberOfElements() > 0 )
		{
			result = m_Characters[m_RandomLockedCharacter.GetNext()];
		}
		
		return( result );
	}
	
	public int GetRandomLockedCharacterIndex()
	{
		int num = m_Characters.Length;
		
		cFatStoreManager store = cMasterManager.GetInstance().m_StoreManager;
		
		m_RandomLockedCharacter.Clear();
		
		for( int i = 0; i < num; i ++)
		{
			if( store.GetItemBalance( m_Characters[i].m_SoomlaID ) == 0 )
			{
				m_RandomLockedCharacter.Add( i );
			}
		}
		
		// -1 means every character is owned.
		int result = -1;
		if( m_RandomLockedCharacter.GetNumberOfElements() > 0 )
		{
			result = m_RandomLockedCharacter.GetNext();
		}
		
		return( result );
	}
	
	public void GiveCharacterForFree( string SoomlaID, string why )
	{
		// An owned character is left alone, so no won screen appears and m_LastAwardedCharacterID
		// keeps its old value.
		if(cMasterManager.GetInstance().m_StoreManager.GetItemBalance(SoomlaID) > 0)
		{
			// don't double award in-case  we already own it!
			return;
		}
		
		cMasterManager.GetInstance().m_StoreManager.GiveItemForFree(SoomlaID, 1, why, false);
		
		m_LastAwardedCharacterID = SoomlaID;
		
		m_CharactersToRefresh.Add( SoomlaID );
		
		// Recounts, equips the new character and shows the won screen.
		IncreaseNumUnlockedCharacters( SoomlaID );
	}

	public void PurchaseCharacter( string SoomlaID )
	{
		//----------------------
		// If a cash purchase is already in progress exit - don't want to allow user to purchase another
		// item at the same time as all kinds of crazyness with SOOMLA
		//----------------------
		if(cFatStoreManager.GetInstance().IsAnyPurchaseInProgress () == true)
		{
			// Only one store purchase may run at a time; an already owned character also returns
			// without starting one.
			return;
		}

		// don't double buy, just let the player equip it
		if (cMasterManager.GetInstance ().m_StoreManager.GetItemBalance (SoomlaID) > 0) {
			return;
		}


		// only allow 1 purchase at a time
		cMasterManager.GetInstance().m_StoreManager.StartPurchaseItem(SoomlaID,
		                                                              true,
		                                                              PurchaseStarted,
		                                                              PurchaseSuccess,
		                                                              PurchaseFailed);
	}

	public void PurchasePremiumCharacter( string SoomlaID )
	{

	}

	public cCharacterItem GetLastAwardedCharacter()
	{
		// Null when nothing has been awarded or bought since startup, or when the ID is not in the
		// array.
		if(string.IsNullOrEmpty(m_LastAwardedCharacterID) == true)
		{
			return( null );
		}

		int numCharacters = m_Characters.Length;
		for(int i = 0; i < numCharacters; i ++)
		{
			if(string.Compare(m_Characters[i].m_SoomlaID, m_LastAwardedCharacterID) == 0)
			{
				return m_Characters[i];
			}
		}

		return( null );
	}
	
	private void PurchaseStarted()
	{
	}
	
	private void PurchaseFailed()
	{
		// Re-enables the results screen buttons and ends the character select transaction state,
		// for whichever of those pages is open.
		if( cMasterManager.GetInstance().m_UIManager != null )
		{
			//----------------------
			// Kinda hacky but if we are on the `result` screen then let the buttons take interaction again.
			// i really should have a more common method than this - but this works at the moment
			//----------------------
			if( cMasterManager.GetInstance().m_UIManager.IsPageActive( cPage.ePage.RESULTS_SCREEN ) == true )
			{
				cMasterManager.GetInstance().m_UIManager.TryGetPage( cPage.ePage.RESULTS_SCREEN ).SetButtonsInteractable( true );
			}
			
			if( cMasterManager.GetInstance().m_UIManager.IsPageActive( cPage.ePage.CHARACTER_SELECT_SCREEN ) == true )
			{
				if( cMasterManager.GetInstance().m_GameManager != null && cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen != null )
				{
					cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.SetTransaction( false );
				}
			}
		}
	}
	
	private void PurchaseSuccess( string itemId )
	{
		string currentCharacter = string.Empty;
		
		// Recorded first because the unlock flow and the refresh list below both read it.
		m_LastAwardedCharacterID = itemId;
		
		// purchase is successful - if we brought this on the character screen
		// then hide the character screen off and on
		if( cMasterManager.GetInstance().m_UIManager != null )
		{
			if( cMasterManager.GetInstance().m_UIManager.IsPageActive( cPage.ePage.CHARACTER_SELECT_SCREEN ) == true )
			{
				// we do NOT want to try and show an advert on exit of the character screen
				m_BlockInterstitialOnClose = true;

				cMasterManager.GetInstance().m_UIManager.HidePage( cPage.ePage.COIN_SCREEN );
				
				// store the character that we are using
				if( m_EquippedCharacter != null )
				{
					// Remembered so the player's previous choice can be re-equipped after the
					// unlock flow equips the new character.
					currentCharacter = m_EquippedCharacter.m_SoomlaID;
				}
				
				if( cMasterManager.GetInstance().m_GameManager != null && cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen != null )
				{
					cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.SetTransaction( false );
				}
			}
			else if( cMasterManager.GetInstance().m_UIManager.IsPageActive( cPage.ePage.RESULTS_SCREEN ) == true )
			{
				cMasterManager.GetInstance().m_UIManager.HidePage( cPage.ePage.RESULTS_SCREEN );
			}
		}
		
		// Equips the purchased character, shows the won screen and hides the character select
		// page.
		IncreaseNumUnlockedCharacters(m_LastAwardedCharacterID);
		
		m_CharactersToRefresh.Add( m_LastAwardedCharacterID );
		
		// restore the current selected character
		if( !string.IsNullOrEmpty( currentCharacter ) && cMasterManager.GetInstance().m_UIManager != null && cMasterManager.GetInstance().m_UIManager.IsPageActive( cPage.ePage.CHARACTER_SELECT_SCREEN ) == true )
		{
			// Re-equips the remembered character, then asks the three selection lists to keep
			// their current view index.
			EquipCharacter( currentCharacter );

			if( cMasterManager.GetInstance().m_GameManager != null && cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen != null )
			{
				
				cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.m_CharacterSelection.KeepCurrentViewIndexForReturningFromCharacterUnlockScreen();
				cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.m_BallSelection.KeepCurrentViewIndexForReturningFromCharacterUnlockScreen();
				cMasterManager.GetInstance().m_GameManager.m_CharacterSelectScreen.m_BatSelection.KeepCurrentViewIndexForReturningFromCharacterUnlockScreen();
			}
		}
		
		RecalculateNumUnlockedCharacters();
		
		// The purchased item is equipped last, after the recount, so it is the store's equipped
		// item whenever its balance is positive.
		EquipCharacter( itemId );
	}
	
	private void onItemRestorePurchase( string itemId )
	{
		// Only restored items that are characters trigger a recount.
		if( m_SoomlaIDToIndex.ContainsKey( itemId ) )
		{
			RecalculateNumUnlockedCharacters();
		}
	}
	
	public void UpdateCharacterModel( bool force = false )
	{
		// Re-resolves the equipped character before the player and game managers are told to
		// refresh; both calls happen only when a game manager exists.
		GetEquippedCharacter();

		if( cMasterManager.GetInstance().m_GameManager != null)
		{

			if (cMasterManager.GetInstance ().m_PlayerManager != null)
			{
				cMasterManager.GetInstance ().m_PlayerManager.UpdateCharacterModel ();
			}

			cMasterManager.GetInstance().m_GameManager.Cleanup();
		}
	}
	
	public void EnterCharacterScreen()
	{
		// Opening the character screen resets both the interstitial block and the refresh list.
		m_BlockInterstitialOnClose = false;
		
		m_CharactersToRefresh.Clear();
	}
	
	public void ShowInterstitalOnExitCharacterSelectScreen()
	{
		// The block works once: it suppresses a single interstitial and then clears itself.
		if( m_BlockInterstitialOnClose == true )
		{
			m_BlockInterstitialOnClose = false;
			return;
		}
		
		AdFrameworkManager.GetInstance().ShowInterstitial( "CharSelect" );
	}
	
	public cCharacterItem GetSecondTeamForLocker( cCharacterItem currentTeam )
	{
		// Fills a bag with every index whose ID differs from currentTeam's, so the result is never
		// the same character.
		cShuffleBag<int> tempShuffleBag = new cShuffleBag<int>();
		
		for( int i = 0; i < m_Characters.Length; i++ )
		{
			bool exclude = false;
			if (m_Characters[i].m_SoomlaID == currentTeam.m_SoomlaID) {
				exclude = true;
			}

			if( exclude == false)
			{
				tempShuffleBag.Add(i);
			}
		}
		
		return( m_Characters[tempShuffleBag.GetNext()] );
	}
	
	public string GetCharacterName(int characterID)
	{
		// characterID is an array index, not a store ID.
		return cMasterManager.GetInstance ().m_StoreManager.GetItemName( m_Characters [characterID].m_SoomlaID, false );
	}

	public string GetCharacterName(string soomlaId)
	{
		for (int i = 0, imax = m_Characters.Length; i < imax; i++)
		{
			if (soomlaId.Equals(m_Characters[i].m_SoomlaID))
			{
				return GetCharacterName(i);
			}
		}
		// Returned when no entry has this ID.
		return "<NAME_NOT_FOUND>";
	}
	
	#region Seocnd Maximus Architecture
	public cCharacterItem GetCharacterWithSoomlaID(string soomlaID)
	{
		if (m_SoomlaIDToIndex.ContainsKey(soomlaID))
		{
			int index = m_SoomlaIDToIndex[soomlaID];
			return m_Characters[index];
		}
		return null;
	}

	public int GetCharacterIndexWithSoomlaID(string soomlaID)
	{
		if (m_SoomlaIDToIndex.ContainsKey(soomlaID))
		{
			return m_SoomlaIDToIndex[soomlaID];
		}
		// Unknown IDs map to 0, so callers such as GetCharacterTheme fall back to the first entry
		// instead of failing.
		return 0;
	}

	public Material GetLockedMaterial(string soomlaID)
	{
		cCharacterItem character = GetCharacterWithSoomlaID(soomlaID);
		Material result = null;

		if (character != null)
		{
			result = character.m_LockedMaterial;
		}

		return result;
	}

	public Material GetUnlockedMaterial(string soomlaID)
	{
		cCharacterItem character = GetCharacterWithSoomlaID(soomlaID);
		Material result = null;
		
		if (character != null)
		{
			result = character.m_Material;
		}
		
		return result;
	}

	public List<string> GetCharactersToRefresh()
	{
		// Returns the list itself, so later awards and EnterCharacterScreen change what a caller
		// holds.
		return (m_CharactersToRefresh);
	}

	public cCollectionSetManager.eCollectionSet GetCharacterTheme (string soomlaID)
	{
		int index = GetCharacterIndexWithSoomlaID (soomlaID);
		return m_Characters[index].m_Theme;
	}

	public cCollectionSetManager.eCollectionSet GetCharacterTheme ( int index)
	{
		return (m_Characters[index].m_Theme);
	}

	public cCollectionSetManager.eCollectionSet GetCurrentlyEquippedCharacterTheme()
	{
		// Reads whichever entry GetEquippedCharacter resolved last.
		return (m_EquippedCharacter.m_Theme);
	}
	#endregion
}
