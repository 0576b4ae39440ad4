using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The themed collection sets: which characters, bat and balls each one holds, the bats and balls
/// themselves, the equipped set and its environment, and the unlock of sets bought in the store.
/// </summary>
public class cCollectionSetManager : MonoBehaviour
{
	/// <summary>
	/// DEFAULT must stay 0: ints of this enum index m_CollectionSetContainers and are kept in
	/// PlayerPrefs and save data. NOT_SET stays last and counts the sets.
	/// </summary>
	public enum eCollectionSet
	{
		DEFAULT = 0,
		JUNGLE,
		SNOW,
		CANDY,
		SPACE,
		VOLCANIC,
		BEACH,
		NOT_SET,
	}

	/// <summary>
	/// One bat or ball. Its index in m_Bats or m_Balls is the number save data keeps.
	/// </summary>
	[System.Serializable]
	public class cBatBall
	{
		public string m_Name;
		public GameObject m_Prefab;
		public eCollectionSet m_Theme;
		public int m_nPrice;
		public bool m_bCoinDoubler;
		public bool m_bStarDoubler;
		/// <summary>
		/// Null means the shared locked material is used.
		/// </summary>
		public Material m_UniqueLockedMaterial;
	}

	/// <summary>
	/// What a set holds, in the left, mid and right slot order of its container. -1 or an empty id
	/// means the slot is empty.
	/// </summary>
	[System.Serializable]
	public class cCollectionSet
	{
		public eCollectionSet m_Set;
		public string[] m_CharacterSoomlaIDs = new string[ 3 ];
		public int m_nBatNumber = -1;
		public int m_nLeftBallNumber = -1;
		public int m_nRightBallNumber = -1;
	}

	public cBatBall[] m_Bats;
	public cBatBall[] m_Balls;
	public cCollectionSet[] m_CollectionSets;

	public Material m_BatLockedMaterial;
	public Material m_BallLockedMaterial;

	public GameObject m_UnlockEffectPrefab;
	private List< GameObject > m_UnlockEffectPool = new List< GameObject >();

	/// <summary>
	/// Filled by the containers themselves, by set index, when their page wakes.
	/// </summary>
	[HideInInspector]
	public cCollectionSetContainer[] m_CollectionSetContainers = new cCollectionSetContainer[ (int) eCollectionSet.NOT_SET ];
	[HideInInspector]
	public cCollectionsAutoScroll m_CollectionsAutoScroll;

	void Awake()
	{
		DontDestroyOnLoad( gameObject );

		cMasterManager.GetInstance().m_CollectionSetManager = this;
	}

	void Start()
	{
		// The stadium starts dressed for the set equipped in the last session.
		SwitchEnvironment( (eCollectionSet) GetEquippedCollectionSet() );
	}

	/// <summary>
	/// A bought set is known by its store balance. The first time it is seen here it becomes owned
	/// in save data, its characters, bat and balls are given, and its container plays the unlock.
	/// </summary>
	public void ProcessCollectionSetUnlocks()
	{
		cSaveDataComponent_Player.cSaveDataPlayer saveData = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData();
		bool bUnlocked = false;

		for ( eCollectionSet set = eCollectionSet.JUNGLE; set < eCollectionSet.NOT_SET; ++set ) {
			if ( saveData.IsCollectionSetOwned( set ) ) {
				continue;
			}
			if ( cMasterManager.GetInstance().m_StoreManager.GetItemBalance( GetCollectionSetSoomlaID( set ) ) <= 0 ) {
				continue;
			}

			saveData.UnlockCollectionSet( set );
			GiveCollectionSetContents( GetCollectionSet( set ), saveData );

			if ( m_CollectionSetContainers[ (int) set ] != null ) {
				m_CollectionSetContainers[ (int) set ].SetUnlocked();
			}
			cMasterManager.GetInstance().m_AnalyticsManager.LogCollectionSetUnlock( set );
			bUnlocked = true;
		}

		if ( bUnlocked ) {
			cMasterManager.GetInstance().m_CharacterManager.RecalculateNumUnlockedCharacters();
			ElneRex.SaveData.cSaveDataManager.GetInstance().SaveGame();
		}
	}

	private void GiveCollectionSetContents( cCollectionSet collectionSet, cSaveDataComponent_Player.cSaveDataPlayer saveData )
	{
		if ( collectionSet == null ) {
			return;
		}

		for ( int i = 0, iLen = collectionSet.m_CharacterSoomlaIDs.Length; i < iLen; ++i ) {
			string soomlaId = collectionSet.m_CharacterSoomlaIDs[ i ];
			// Characters already owned are not given twice.
			if ( !string.IsNullOrEmpty( soomlaId ) && cMasterManager.GetInstance().m_StoreManager.GetItemBalance( soomlaId ) == 0 ) {
				cMasterManager.GetInstance().m_StoreManager.GiveItemForFree( soomlaId, 1, "Collection Set Unlock", false );
			}
		}
		if ( collectionSet.m_nBatNumber >= 0 ) {
			saveData.UnlockBat( collectionSet.m_nBatNumber );
		}
		if ( collectionSet.m_nLeftBallNumber >= 0 ) {
			saveData.UnlockBall( collectionSet.m_nLeftBallNumber );
		}
		if ( collectionSet.m_nRightBallNumber >= 0 ) {
			saveData.UnlockBall( collectionSet.m_nRightBallNumber );
		}
	}

	/// <summary>
	/// The store item of a set, e.g. "collection_set_jungle" for JUNGLE.
	/// </summary>
	private string GetCollectionSetSoomlaID( eCollectionSet set )
	{
		return "collection_set_" + set.ToString().ToLowerInvariant();
	}

	private cCollectionSet GetCollectionSet( eCollectionSet set )
	{
		for ( int i = 0, iLen = m_CollectionSets.Length; i < iLen; ++i ) {
			if ( m_CollectionSets[ i ].m_Set == set ) {
				return m_CollectionSets[ i ];
			}
		}
		return null;
	}

	public void LockCollectionSetContainerButtons( bool bLocked )
	{
		for ( int i = 0, iLen = m_CollectionSetContainers.Length; i < iLen; ++i ) {
			if ( m_CollectionSetContainers[ i ] != null ) {
				m_CollectionSetContainers[ i ].SetButtonsLocked( bLocked );
			}
		}
	}

	//	Equipped set and environment
	public int GetEquippedCollectionSet()
	{
		return cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedCollectionSet();
	}

	public bool IsCollectionSetEquipped( eCollectionSet set )
	{
		return GetEquippedCollectionSet() == (int) set;
	}

	/// <summary>
	/// Kept in save data; the caller saves the game.
	/// </summary>
	public void EquipCollectionSet( eCollectionSet set )
	{
		cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().EquipCollectionSet( set );
	}

	/// <summary>
	/// Refreshes the buttons of the set that was equipped before.
	/// </summary>
	public void RefreshUI( eCollectionSet prevSet )
	{
		int nIndex = (int) prevSet;
		if ( nIndex >= 0 && nIndex < m_CollectionSetContainers.Length && m_CollectionSetContainers[ nIndex ] != null ) {
			m_CollectionSetContainers[ nIndex ].RefreshUI();
		}
	}

	public void SwitchEnvironment( eCollectionSet set )
	{
		cMasterManager.GetInstance().m_JumbotronManager.SetTheme( set );
	}

	//	Contents of the sets
	/// <summary>
	/// Slot 0, 1, 2 is left, mid, right; null when the set has no character there.
	/// </summary>
	public string GetCharacterSoomlaID( eCollectionSet set, int nSlot )
	{
		cCollectionSet collectionSet = GetCollectionSet( set );
		if ( collectionSet == null || nSlot < 0 || nSlot >= collectionSet.m_CharacterSoomlaIDs.Length ) {
			return null;
		}
		return collectionSet.m_CharacterSoomlaIDs[ nSlot ];
	}

	public int GetBatNumber( eCollectionSet set )
	{
		cCollectionSet collectionSet = GetCollectionSet( set );
		return collectionSet != null ? collectionSet.m_nBatNumber : -1;
	}

	public int GetLeftBallNumber( eCollectionSet set )
	{
		cCollectionSet collectionSet = GetCollectionSet( set );
		return collectionSet != null ? collectionSet.m_nLeftBallNumber : -1;
	}

	public int GetRightBallNumber( eCollectionSet set )
	{
		cCollectionSet collectionSet = GetCollectionSet( set );
		return collectionSet != null ? collectionSet.m_nRightBallNumber : -1;
	}

	public bool IsBatInCollectionSet( int nBat, out eCollectionSet set )
	{
		for ( int i = 0, iLen = m_CollectionSets.Length; i < iLen; ++i ) {
			if ( m_CollectionSets[ i ].m_nBatNumber == nBat ) {
				set = m_CollectionSets[ i ].m_Set;
				return true;
			}
		}
		set = eCollectionSet.NOT_SET;
		return false;
	}

	public bool IsBallInCollectionSet( int nBall, out eCollectionSet set )
	{
		for ( int i = 0, iLen = m_CollectionSets.Length; i < iLen; ++i ) {
			if ( m_CollectionSets[ i ].m_nLeftBallNumber == nBall || m_CollectionSets[ i ].m_nRightBallNumber == nBall ) {
				set = m_CollectionSets[ i ].m_Set;
				return true;
			}
		}
		set = eCollectionSet.NOT_SET;
		return false;
	}

	public bool IsCharacterInCollectionSet( string soomlaID, out eCollectionSet set )
	{
		for ( int i = 0, iLen = m_CollectionSets.Length; i < iLen; ++i ) {
			if ( System.Array.IndexOf( m_CollectionSets[ i ].m_CharacterSoomlaIDs, soomlaID ) >= 0 ) {
				set = m_CollectionSets[ i ].m_Set;
				return true;
			}
		}
		set = eCollectionSet.NOT_SET;
		return false;
	}

	//	Bats and balls
	/// <summary>
	/// Null when the bat has no locked material of its own.
	/// </summary>
	public Material GetBatLockedMaterial( int nBat )
	{
		return ( nBat >= 0 && nBat < m_Bats.Length ) ? m_Bats[ nBat ].m_UniqueLockedMaterial : null;
	}

	public Material GetBallLockedMaterial( int nBall )
	{
		return ( nBall >= 0 && nBall < m_Balls.Length ) ? m_Balls[ nBall ].m_UniqueLockedMaterial : null;
	}

	/// <summary>
	/// An out-of-range saved bat falls back to the first bat.
	/// </summary>
	public GameObject GetEquippedBatPrefab()
	{
		int nBat = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedBat();
		if ( nBat < 0 || nBat >= m_Bats.Length ) {
			nBat = 0;
		}
		return m_Bats[ nBat ].m_Prefab;
	}

	public GameObject GetEquippedBallPrefab()
	{
		int nBall = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().GetEquippedBall();
		if ( nBall < 0 || nBall >= m_Balls.Length ) {
			nBall = 0;
		}
		return m_Balls[ nBall ].m_Prefab;
	}

	/// <summary>
	/// The equipment tutorial teaches buying with coins, so it shows a random bat that is not owned
	/// and is sold for coins (the doubler bats are store purchases). With none left it shows the
	/// equipped bat.
	/// </summary>
	public int GetRandomBatIndexForTutorial()
	{
		cSaveDataComponent_Player.cSaveDataPlayer saveData = cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData();
		List< int > candidates = new List< int >();
		for ( int i = 0, iLen = m_Bats.Length; i < iLen; ++i ) {
			if ( !saveData.IsBatOwned( i ) && !m_Bats[ i ].m_bCoinDoubler && !m_Bats[ i ].m_bStarDoubler ) {
				candidates.Add( i );
			}
		}
		if ( candidates.Count == 0 ) {
			return Mathf.Max( 0, saveData.GetEquippedBat() );
		}
		return candidates[ Random.Range( 0, candidates.Count ) ];
	}

	/// <summary>
	/// An inactive effect from the pool, or a new one when all are in use. The caller activates
	/// and places it.
	/// </summary>
	public GameObject GetUnlockEffectFromPool()
	{
		for ( int i = 0, iLen = m_UnlockEffectPool.Count; i < iLen; ++i ) {
			if ( m_UnlockEffectPool[ i ] != null && !m_UnlockEffectPool[ i ].activeSelf ) {
				return m_UnlockEffectPool[ i ];
			}
		}
		GameObject effect = Instantiate( m_UnlockEffectPrefab );
		effect.SetActive( false );
		m_UnlockEffectPool.Add( effect );
		return effect;
	}
}
