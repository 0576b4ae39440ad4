using System.Collections.Generic;
using System.Text.Json.Serialization;
using ElneRex.SaveData;

/// <summary>
/// The player's stats. Counted stats (eStats) are first collected as temporary stats (kept for
/// this session only) and then committed into the saved stats; the lifetime totals (balls hit,
/// homeruns, completed runs) are saved as they happen. Reached through
/// cMasterManager.m_SaveDataStats (GetInstance).
/// </summary>
public class cSaveDataComponent_Stats : cSaveDataComponent
{
	private const string PREFS_KEY = "savedata_stats";

	public enum eStats
	{
		LOCKER_GAMES_PLAYED,
		LOCKER_GAMES_SINCE_WIN,
		VIDEO_LOCKER,
		VIDEO_CONTINUE,
		COINS_COLLECTED_PER_RUN,
	}

	public enum eStatType
	{
		SAVE_STAT,		// committed and saved
		TEMP_STAT,		// counted since the last commit, not saved
	}

	public class cSaveDataStats
	{
		// Saved stats by name, so a change in the enum order does not mix them up.
		[JsonInclude] private Dictionary<string, int> m_SavedStats = new Dictionary<string, int>();

		[JsonInclude] private int m_nNumberOfCompletedRuns = 0;
		[JsonInclude] private int m_nNumberOfBallsHit = 0;
		[JsonInclude] private int m_nNumberOfHomeruns = 0;

		private Dictionary<eStats, int> m_TempStats = new Dictionary<eStats, int>();
		// Temp stats whose commit replaces the saved value instead of adding to it.
		private HashSet<eStats> m_ReplaceOnCommit = new HashSet<eStats>();

		private cSaveDataComponent_Stats m_Owner;

		internal void SetOwner( cSaveDataComponent_Stats owner )
		{
			m_Owner = owner;
			if( m_SavedStats == null )
				m_SavedStats = new Dictionary<string, int>();
		}

		private void Changed()
		{
			if( m_Owner != null )
				m_Owner.Save();
		}

		internal int GetSavedStat( eStats stat )
		{
			int nValue;
			m_SavedStats.TryGetValue( stat.ToString(), out nValue );
			return nValue;
		}

		internal int GetTempStat( eStats stat )
		{
			int nValue;
			m_TempStats.TryGetValue( stat, out nValue );
			return nValue;
		}

		internal void IncreaseTempStat( eStats stat, int nAmount )
		{
			m_TempStats[ stat ] = GetTempStat( stat ) + nAmount;
		}

		internal void SetTempStat( eStats stat, int nValue, bool bReplaceSavedOnCommit )
		{
			m_TempStats[ stat ] = nValue;
			if( bReplaceSavedOnCommit )
				m_ReplaceOnCommit.Add( stat );
			else
				m_ReplaceOnCommit.Remove( stat );
		}

		/// <summary>
		/// Moves every temp stat into the saved stats (added, or replacing the saved value when it
		/// was set that way) and empties the temp stats.
		/// </summary>
		internal void CommitTempStats()
		{
			foreach( KeyValuePair<eStats, int> temp in m_TempStats )
			{
				string szName = temp.Key.ToString();
				if( m_ReplaceOnCommit.Contains( temp.Key ) )
					m_SavedStats[ szName ] = temp.Value;
				else
					m_SavedStats[ szName ] = GetSavedStat( temp.Key ) + temp.Value;
			}

			m_TempStats.Clear();
			m_ReplaceOnCommit.Clear();
			Changed();
		}

		/// <summary>
		/// Called when a run ends: counts the run as completed, commits the temp stats and submits
		/// the achievements' progress.
		/// </summary>
		public void CommitStatsToSaveDataWithAchievements()
		{
			++m_nNumberOfCompletedRuns;
			CommitTempStats();

			cSaveDataComponent_Achievements.GetInstance().SubmitAchievements();
		}

		public int GetNumberOfCompletedRuns()
		{
			return m_nNumberOfCompletedRuns;
		}

		public void IncreaseNumberOfBallsHit( int nAmount )
		{
			m_nNumberOfBallsHit += nAmount;
			Changed();
		}

		public void IncreaseNumberOfHomeruns( int nAmount )
		{
			m_nNumberOfHomeruns += nAmount;
			Changed();
		}

		public int GetNumberOfTotalHomeruns()
		{
			return m_nNumberOfHomeruns;
		}
	}

	private cSaveDataStats m_SaveData;

	public static cSaveDataComponent_Stats GetInstance()
	{
		return cSaveDataManager.GetInstance().m_StatsComponent;
	}

	public cSaveDataStats GetSaveData()
	{
		return m_SaveData;
	}

	public int GetNumberOfCompletedRuns()
	{
		return m_SaveData.GetNumberOfCompletedRuns();
	}

	public int GetStatAsInt( eStats stat, eStatType type )
	{
		if( type == eStatType.TEMP_STAT )
			return m_SaveData.GetTempStat( stat );

		return m_SaveData.GetSavedStat( stat );
	}

	public void IncreaseTempStat( eStats stat, int nAmount )
	{
		m_SaveData.IncreaseTempStat( stat, nAmount );
	}

	/// <summary>
	/// Sets a temp stat. With bReplaceSavedOnCommit the commit replaces the saved value with it
	/// (e.g. a losing streak reset to 0) instead of adding it.
	/// </summary>
	public void SetTempStat( eStats stat, int nValue, bool bReplaceSavedOnCommit )
	{
		m_SaveData.SetTempStat( stat, nValue, bReplaceSavedOnCommit );
	}

	public void CommitStatsToSaveData()
	{
		m_SaveData.CommitTempStats();
	}

	internal override void Load()
	{
		m_SaveData = LoadFromPrefs<cSaveDataStats>( PREFS_KEY );
		m_SaveData.SetOwner( this );
	}

	internal override void Save()
	{
		SaveToPrefs( PREFS_KEY, m_SaveData );
	}
}
