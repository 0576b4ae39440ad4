using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using ElneRex.SaveData;

/// <summary>
/// The player's save data: level, personal bests, owned and equipped bats and balls, owned
/// collection sets, player settings and free-gift data. Reached through
/// cMasterManager.m_SaveDataPlayer (GetInstance).
/// </summary>
public class cSaveDataComponent_Player : cSaveDataComponent
{
	private const string PREFS_KEY = "savedata_player";

	/// <summary>
	/// On/off settings; all start false. The DISBLED spellings are the game's own.
	/// </summary>
	public enum ePlayerSettings
	{
		PLAYER_HAS_DISBLED_AUDIO,			// music off
		PLAYER_HAS_DISBLED_SFX,				// sound effects off
		PLAYER_HAS_DISABLED_ADVERTS,
		PLAYER_HAS_ENABLED_REPLAYKIT,
		PLAYER_HAS_LIKED_FB_PAGE,
		PLAYER_HAS_RECEIVED_INITIAL_GEMS,
	}

	public class cSaveDataPlayer
	{
		// Bat and ball numbers index cCollectionSetManager.m_Bats / m_Balls; number 0 is the
		// starting bat and ball, always owned.
		private const int DEFAULT_BAT = 0;
		private const int DEFAULT_BALL = 0;

		[JsonInclude] private int m_nCurrentLevel = 1;

		[JsonInclude] private int m_nMostBallsHit = 0;
		[JsonInclude] private int m_nMostHomeruns = 0;
		[JsonInclude] private int m_nMostFirestreaks = 0;

		[JsonInclude] private int m_nEquippedBat = DEFAULT_BAT;
		[JsonInclude] private int m_nEquippedBall = DEFAULT_BALL;
		[JsonInclude] private List<int> m_OwnedBats = new List<int>();
		[JsonInclude] private List<int> m_OwnedBalls = new List<int>();
		[JsonInclude] private List<int> m_OwnedCollectionSets = new List<int>();
		[JsonInclude] private int m_nEquippedCollectionSet = (int)cCollectionSetManager.eCollectionSet.DEFAULT;

		// Settings by name, so a change in the enum order does not mix up saved settings.
		[JsonInclude] private Dictionary<string, bool> m_PlayerSettings = new Dictionary<string, bool>();

		// -1 for both number and index means no free gift was ever given.
		[JsonInclude] private int m_nLastFreeGiftNumber = -1;
		[JsonInclude] private int m_nLastFreeGiftIndex = -1;
		[JsonInclude] private long m_lLastFreeGiftTime = 0;		// Unix time in seconds (UTC)
		[JsonInclude] private int m_nFreeGiftsReceived = 0;

		private cSaveDataComponent_Player m_Owner;

		internal void SetOwner( cSaveDataComponent_Player owner )
		{
			m_Owner = owner;
		}

		/// <summary>
		/// What a fresh game starts with is always owned: the first bat and ball and the DEFAULT
		/// collection set.
		/// </summary>
		internal void EnsureDefaults()
		{
			if( m_OwnedBats == null ) m_OwnedBats = new List<int>();
			if( m_OwnedBalls == null ) m_OwnedBalls = new List<int>();
			if( m_OwnedCollectionSets == null ) m_OwnedCollectionSets = new List<int>();
			if( m_PlayerSettings == null ) m_PlayerSettings = new Dictionary<string, bool>();

			if( !m_OwnedBats.Contains( DEFAULT_BAT ) ) m_OwnedBats.Add( DEFAULT_BAT );
			if( !m_OwnedBalls.Contains( DEFAULT_BALL ) ) m_OwnedBalls.Add( DEFAULT_BALL );
			if( !m_OwnedCollectionSets.Contains( (int)cCollectionSetManager.eCollectionSet.DEFAULT ) )
				m_OwnedCollectionSets.Add( (int)cCollectionSetManager.eCollectionSet.DEFAULT );

			if( m_nCurrentLevel < 1 ) m_nCurrentLevel = 1;
		}

		private void Changed()
		{
			if( m_Owner != null )
				m_Owner.Save();
		}

		//	Level
		public int GetCurrentLevel()
		{
			return m_nCurrentLevel;
		}

		/// <summary>
		/// Keeps the level the next run starts from; only a higher level replaces the saved one.
		/// </summary>
		public void TrySetCurrentLevel( int nLevel )
		{
			if( nLevel > m_nCurrentLevel )
			{
				m_nCurrentLevel = nLevel;
				Changed();
			}
		}

		//	Personal bests; each Try only replaces a lower best.
		public int GetMostBallsHit()
		{
			return m_nMostBallsHit;
		}

		public void TrySetMostBallsHit( int nValue )
		{
			if( nValue > m_nMostBallsHit )
			{
				m_nMostBallsHit = nValue;
				Changed();
			}
		}

		public int GetMostHomeruns()
		{
			return m_nMostHomeruns;
		}

		public void TrySetMostHomeruns( int nValue )
		{
			if( nValue > m_nMostHomeruns )
			{
				m_nMostHomeruns = nValue;
				Changed();
			}
		}

		public int GetMostFirestreaks()
		{
			return m_nMostFirestreaks;
		}

		public void TrySetMostFirestreaks( int nValue )
		{
			if( nValue > m_nMostFirestreaks )
			{
				m_nMostFirestreaks = nValue;
				Changed();
			}
		}

		//	Bats and balls
		public int GetEquippedBat()
		{
			return m_nEquippedBat;
		}

		public void EquipBat( int nBat )
		{
			m_nEquippedBat = nBat;
			Changed();
		}

		public int GetEquippedBall()
		{
			return m_nEquippedBall;
		}

		public void EquipBall( int nBall )
		{
			m_nEquippedBall = nBall;
			Changed();
		}

		public bool IsBatOwned( int nBat )
		{
			return m_OwnedBats.Contains( nBat );
		}

		public bool IsBallOwned( int nBall )
		{
			return m_OwnedBalls.Contains( nBall );
		}

		public void UnlockBat( int nBat )
		{
			if( !m_OwnedBats.Contains( nBat ) )
			{
				m_OwnedBats.Add( nBat );
				Changed();
			}
		}

		public void UnlockBall( int nBall )
		{
			if( !m_OwnedBalls.Contains( nBall ) )
			{
				m_OwnedBalls.Add( nBall );
				Changed();
			}
		}

		//	Collection sets
		public bool IsCollectionSetOwned( cCollectionSetManager.eCollectionSet set )
		{
			return m_OwnedCollectionSets.Contains( (int)set );
		}

		public void UnlockCollectionSet( cCollectionSetManager.eCollectionSet set )
		{
			if( !m_OwnedCollectionSets.Contains( (int)set ) )
			{
				m_OwnedCollectionSets.Add( (int)set );
				Changed();
			}
		}

		/// <summary>
		/// The equipped collection set as an int (an eCollectionSet value); DEFAULT on a fresh save.
		/// </summary>
		public int GetEquippedCollectionSet()
		{
			return m_nEquippedCollectionSet;
		}

		public void EquipCollectionSet( cCollectionSetManager.eCollectionSet set )
		{
			m_nEquippedCollectionSet = (int)set;
			Changed();
		}

		//	Settings
		public bool GetPlayerSetting( ePlayerSettings setting )
		{
			bool bValue;
			return m_PlayerSettings.TryGetValue( setting.ToString(), out bValue ) && bValue;
		}

		public void SetPlayerSetting( ePlayerSettings setting, bool bValue )
		{
			m_PlayerSettings[ setting.ToString() ] = bValue;
			Changed();
		}

		//	Free gifts
		/// <summary>
		/// giftNumber: the number of the last gift given (1 for the first), and lastIndexGiven: the
		/// interval index it was given at; both -1 if no gift was ever given.
		/// lastGivenTimeStamp: when the last gift was given, in Unix seconds (UTC) (0 if none was).
		/// </summary>
		public void GetLastFreeGiftData( out int giftNumber, out int lastGivenTimeStamp, out int lastIndexGiven )
		{
			giftNumber = m_nLastFreeGiftNumber;
			lastIndexGiven = m_nLastFreeGiftIndex;
			lastGivenTimeStamp = (int)m_lLastFreeGiftTime;
		}

		/// <summary>
		/// Records a gift given now, at interval index lastIndexGiven.
		/// </summary>
		public void SetLastFreeGiftData( int lastIndexGiven )
		{
			m_nLastFreeGiftIndex = lastIndexGiven;
			m_nLastFreeGiftNumber = m_nFreeGiftsReceived;
			m_lLastFreeGiftTime = GetUnixTimeNow();
			Changed();
		}

		public void IncreaseFreeGiftReceived()
		{
			++m_nFreeGiftsReceived;
			Changed();
		}

		/// <summary>
		/// How many free gifts were ever received.
		/// </summary>
		public int GetFreeGiftReceivedCount()
		{
			return m_nFreeGiftsReceived;
		}

		private static long GetUnixTimeNow()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}

	private cSaveDataPlayer m_SaveData;

	public static cSaveDataComponent_Player GetInstance()
	{
		return cSaveDataManager.GetInstance().m_PlayerComponent;
	}

	public cSaveDataPlayer GetSaveData()
	{
		return m_SaveData;
	}

	internal override void Load()
	{
		m_SaveData = LoadFromPrefs<cSaveDataPlayer>( PREFS_KEY );
		m_SaveData.EnsureDefaults();
		m_SaveData.SetOwner( this );
	}

	internal override void Save()
	{
		SaveToPrefs( PREFS_KEY, m_SaveData );
	}
}
