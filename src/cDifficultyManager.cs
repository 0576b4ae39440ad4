/*
 * Picks which pitch wave comes next at each level and supplies the tuning values that change with
 * the level. Inspector lists of waves and level curves can be overwritten by the remote
 * "tweakables" block, which is parsed from pipe-separated and underscore-separated strings. Per
 * level, CalculateLevelQuantities and PopulateWaveShuffleBags read m_RunData.m_nLevel to set the
 * quantity range and fill weighted shuffle bags with wave indices. GetNewWave then alternates
 * standard and breakup waves and records each breakup type used. SaveBreakupWaveCount adds those
 * types to PlayerPrefs counters, which decide which breakup waves may join the random pool. Start
 * must run before these calls, because it sets m_RunData and builds the introduction-level
 * dictionary.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;

using System.Xml;

public class cDifficultyManager : MonoBehaviour {

	/// <summary>
	/// Key prefix for the per-pattern-type PlayerPrefs counters; the full key is this prefix plus
	/// the enum name.
	/// </summary>
	private const string PREFS_WAVE_COUNT_PREFIX = "prefs_wave_count_";

	[HeaderAttribute("PATTERN INTRODUCTION LEVELS")]
	public List<sPatternTypeIntroductionLevel> m_PatternIntroductionLevels = new List<sPatternTypeIntroductionLevel>();
	/// <summary>
	/// Built in Start from m_PatternIntroductionLevels. Dictionary.Add throws if the list holds the
	/// same pattern type twice. PopulateWaveShuffleBags indexes it directly, so every breakup
	/// wave's type and RANDOM must have an entry.
	/// </summary>
	public Dictionary<cPitchManager.ePitchPatternType,int> m_PatternIntroductionLevelsDictionary = new Dictionary<cPitchManager.ePitchPatternType, int> ();

	[HeaderAttribute("STANDARD WAVES")]
	public List<cWave> m_StandardWaves = new List<cWave>();
	/// <summary>
	/// Holds indices into m_StandardWaves, not waves, added with each wave's m_nWeighting.
	/// </summary>
	private cShuffleBag<int> m_StandardWavesShuffleBag = new cShuffleBag<int>();
	
	/// <summary>
	/// Level-to-quantity curves read by CalculateLevelQuantities. Entries are expected in ascending
	/// m_nLevel order, because the lookup takes the last entry whose level has been reached.
	/// </summary>
	public List<sWaveQuantity> m_WaveQuantitiesCurve_Min = new List<sWaveQuantity>();
	public List<sWaveQuantity> m_WaveQuantitiesCurve_Max = new List<sWaveQuantity>();
	
	[HeaderAttribute("BREAKUP WAVES")]
	public List<cWave> m_BreakupWaves = new List<cWave>();
	private cShuffleBag<int> m_BreakupWavesShuffleBag = new cShuffleBag<int>();
	/// <summary>
	/// Indices into m_BreakupWaves of the waves that a RANDOM breakup wave may resolve to.
	/// </summary>
	private cShuffleBag<int> m_RandomWavesShuffleBag = new cShuffleBag<int>();
	
	[HeaderAttribute("ON FIRE WAVE")]
	public int m_nMinOnFireQuantity = 3;
	public int m_nMaxOnFireQuantity = 5;
	public float m_fOnFireDuration = 5;

	public float m_fOnFire_PreDelay = 1;
	public float m_fOnFire_PostDelay = 1;

	public List<cWave> m_OnFireWaves = new List<cWave>();
	private cShuffleBag<int> m_OnFireWavesShuffleBag = new cShuffleBag<int>();
		
	[HeaderAttribute("TUTORIAL WAVE")]
	public cWave m_TutorialWave = new cWave();
	
	[HeaderAttribute("TARGET RETICULE SIZES")]
	public float m_fHitBoxStandardStartingRadius = 0.3f;
	public float m_fHitBoxStandardFinalRadius = 0.125f;
	/// <summary>
	/// Number of hits over which the reticule radius goes from the starting size to the final size;
	/// remote data sets it from "reticuleStartToFinalStageCount".
	/// </summary>
	public int m_fStartToFinalRadiusHitsRequired = 5;
	public float m_fHitBoxStandardOnFireRadius = 0.45f;
	
	[HeaderAttribute("HOMERUN RADIUS SIZES")]
	public List<float> m_HomerunRadiusSizes = new List<float>();	

	[HeaderAttribute("RETICULE TIMESCALE")]
	public List<sReticuleTimescale> m_TimescaleOnReticuleEnter = new List<sReticuleTimescale>();
		
	[HeaderAttribute("OVERRIDE LEVEL ( 0 = OFF )")]
	public int m_nOverrideLevel = 0;
	
	[HeaderAttribute("PROJECTILE WEIGHTINGS")]
	public List<cPitchManager.sProjectileWeighting> m_ProjectileWeightings = new List<cPitchManager.sProjectileWeighting>();
	
	public int m_nAlternateProjectilesIntroductionLevel = 3;
	
	/// <summary>
	/// A breakup wave type must have been recorded at least this many times in PlayerPrefs before
	/// its waves join the random pool.
	/// </summary>
	public int m_nTimesWaveChosenToIncludeInRandom = 2;

	/// <summary>
	/// Breakup types returned by GetNewWave since the last SaveBreakupWaveCount; duplicates are
	/// kept so they can be counted.
	/// </summary>
	List<cPitchManager.ePitchPatternType> m_BreakupTypesUsedThisLevel = new List<cPitchManager.ePitchPatternType>();
	
	/// <summary>
	/// Reused buffer for building PlayerPrefs keys from PREFS_WAVE_COUNT_PREFIX and a type name.
	/// </summary>
	cSpeedString m_BreakupPrefsString = new cSpeedString(40);

	cWave m_PreviewWave = null;
	
	/// <summary>
	/// Inclusive quantity range for standard waves, set by CalculateLevelQuantities and used by
	/// GetNewWave.
	/// </summary>
	private int m_nCurrentLevelMinQuantity = 0;
	private int m_nCurrentLevelMaxQuantity = 0;
	
	/// <summary>
	/// Alternation flag: a standard wave sets it true and a breakup wave sets it false, so the two
	/// kinds take turns.
	/// </summary>
	private bool m_bChooseFromBreakupWaveShuffleBag = false;
	
	cRunData m_RunData;
		
	
	private void Awake()
	{
		// Registers itself with the master manager, which other components use to reach it.
		cMasterManager.GetInstance ().m_DifficultyManager = this;

		// Creates a zero counter key for each pattern type for which IsBreakupWaveType returns
		// false. Types it reports true are skipped, and existing counters are never reset.
		int count = (int)cPitchManager.ePitchPatternType.COUNT;
		for (int i = 0; i < count; i++) 
		{
			cPitchManager.ePitchPatternType type = (cPitchManager.ePitchPatternType)i;
			if (IsBreakupWaveType (type))
				continue;

			m_BreakupPrefsString.Clear ();
			m_BreakupPrefsString.Append (PREFS_WAVE_COUNT_PREFIX);
			m_BreakupPrefsString.Append (type.ToString ());
			if (!PlayerPrefs.HasKey (m_BreakupPrefsString.string_base))
				PlayerPrefs.SetInt (m_BreakupPrefsString.string_base, 0);
		}
	}

	// Use this for initialization
	void Start () 
	{		
		// Registers for the remote "tweakables" block, which onRemoteDataProcessed applies on top
		// of the inspector values.
		ElneRex.RemoteData.cRemoteDataManager.RegisterComponent(new System.Action<ElneRex.RemoteData.cRemoteData, string>(onRemoteDataProcessed), "tweakables");

		// Cached so the level-based methods can read the current level.
		m_RunData = cMasterManager.GetInstance().m_GameManager.m_RunData;

		for (int i = 0; i < m_PatternIntroductionLevels.Count; i++) 
		{
			m_PatternIntroductionLevelsDictionary.Add(m_PatternIntroductionLevels[i].m_PitchPatternType, m_PatternIntroductionLevels[i].m_nIntroductionLevel);
		}
	}
	
	void OnDestroy()
	{
		ElneRex.RemoteData.cRemoteDataManager.UnregisterComponent(new System.Action<ElneRex.RemoteData.cRemoteData, string>(onRemoteDataProcessed));
	}

	void onRemoteDataProcessed(ElneRex.RemoteData.cRemoteData remoteData, string crcName)
	{
		// Only the "tweakables" block is handled; other names are ignored. Each lookup passes the
		// current field as its default, so a missing entry keeps the existing value.
		if (string.Compare(crcName, "tweakables") == 0)
		{
			//! Get the standard pitch node from the xml
			XmlNode pNode = remoteData.GetNodeFromXML(crcName, null);

			m_fOnFireDuration = remoteData.GetFloatFromXml("onFireDuration", pNode, m_fOnFireDuration);
			
			m_fHitBoxStandardStartingRadius = remoteData.GetFloatFromXml("reticuleStartingSize", pNode, m_fHitBoxStandardStartingRadius);
			m_fHitBoxStandardFinalRadius = remoteData.GetFloatFromXml("reticuleFinalSize", pNode, m_fHitBoxStandardFinalRadius);
			m_fStartToFinalRadiusHitsRequired = remoteData.GetIntFromXml("reticuleStartToFinalStageCount", pNode, m_fStartToFinalRadiusHitsRequired);
			
			m_fHitBoxStandardOnFireRadius = remoteData.GetFloatFromXml("reticuleOnFireSize", pNode, m_fHitBoxStandardOnFireRadius);
			
			
			//! homerun reticule radii
			string radii = remoteData.GetStringFromXml ("homerunReticuleSizes", pNode, string.Empty);
			
			// An empty string leaves the list alone; any other value replaces it entirely. For
			// example, "0.5|0.4|0.3" gives three radii, parsed with the invariant culture so a dot
			// is always the decimal separator.
			if (string.Compare (radii, string.Empty) != 0) {
				m_HomerunRadiusSizes.Clear ();
				string[] arrRadii = radii.Split ('|');
				for (int a = 0, aa = arrRadii.Length; a < aa; a++) 
				{
					m_HomerunRadiusSizes.Add (float.Parse (arrRadii [a], CultureInfo.InvariantCulture));
				}
			}
			string reticule_slowdown = remoteData.GetStringFromXml ("reticuleSlowdown", pNode, string.Empty);
			
			// Read as level|timescale pairs, so "1|0.8|10|0.5" gives {1, 0.8} and {10, 0.5}. Pairs
			// should run in ascending level order, because GetReticuleTimescale scans from the
			// end.
			if (string.Compare (reticule_slowdown, string.Empty) != 0) {
				m_TimescaleOnReticuleEnter.Clear ();
				string[] arrSlowDown = reticule_slowdown.Split ('|');
				
				for (int i = 0, ii = arrSlowDown.Length; i < ii; i += 2) {
					sReticuleTimescale newReticuleTimescale = new sReticuleTimescale ();
					newReticuleTimescale.m_nLevel = int.Parse (arrSlowDown [i]);
					float newTimescale = float.Parse (arrSlowDown [i + 1].ToString (), CultureInfo.InvariantCulture);
					newReticuleTimescale.m_fTimescale = newTimescale;
					m_TimescaleOnReticuleEnter.Add (newReticuleTimescale);
				}
			}

			string strProjectileWeightings = remoteData.GetStringFromXml ("projectileWeightings", pNode, string.Empty);
			// Positional values: the i-th number replaces only the weighting of the i-th existing
			// entry and keeps its projectile type. Values beyond the existing count are ignored,
			// and the list never grows here.
			if (string.Compare (strProjectileWeightings, string.Empty) != 0) {
				string[] arrProjectileWeightings = strProjectileWeightings.Split ('|');
				int length = Mathf.Min (arrProjectileWeightings.Length, m_ProjectileWeightings.Count);
				for (int i = 0; i < length; i++) {
					cPitchManager.sProjectileWeighting newProjectileWeighting = new cPitchManager.sProjectileWeighting ();
					cPitchManager.sProjectileWeighting currentProjectileWeighting = m_ProjectileWeightings [i];
					newProjectileWeighting.m_ProjectileType = currentProjectileWeighting.m_ProjectileType;
					newProjectileWeighting.m_nWeighting = int.Parse (arrProjectileWeightings [i].ToString ());
					m_ProjectileWeightings [i] = newProjectileWeighting;
				}
			}

			string waveMinQuantities = remoteData.GetStringFromXml ("waveMinQuantities", pNode, string.Empty);
			
			// Read as level|quantity pairs in the same layout as the slowdown string, for example
			// "1|3|5|4".
			if (string.Compare (waveMinQuantities, string.Empty) != 0) {
				m_WaveQuantitiesCurve_Min.Clear ();
				string[] arrMinQuantities = waveMinQuantities.Split ('|');
				
				for (int i = 0, ii = arrMinQuantities.Length; i < ii; i += 2) {
					sWaveQuantity newWaveMinQuantity = new sWaveQuantity ();
					newWaveMinQuantity.m_nLevel = int.Parse (arrMinQuantities [i]);
					newWaveMinQuantity.m_nQuantity = int.Parse (arrMinQuantities [i + 1].ToString ());
					m_WaveQuantitiesCurve_Min.Add (newWaveMinQuantity);
				}
			}

			string waveMaxQuantities = remoteData.GetStringFromXml ("waveMaxQuantities", pNode, string.Empty);
			
			if (string.Compare (waveMaxQuantities, string.Empty) != 0) {
				m_WaveQuantitiesCurve_Max.Clear ();
				string[] arrMaxQuantities = waveMaxQuantities.Split ('|');
				
				for (int i = 0, ii = arrMaxQuantities.Length; i < ii; i += 2) {
					sWaveQuantity newWaveQuantity = new sWaveQuantity ();
					newWaveQuantity.m_nLevel = int.Parse (arrMaxQuantities [i]);
					newWaveQuantity.m_nQuantity = int.Parse (arrMaxQuantities [i + 1].ToString ());
					m_WaveQuantitiesCurve_Max.Add (newWaveQuantity);
				}
			}

			string pattern_introduction_levels = remoteData.GetStringFromXml ("patternIntroductionLevels", pNode, string.Empty);
			
			// Each pair is level then type, for example "4|7". A type equal to NONE or at or above
			// COUNT drops the pair. Only the list is replaced here; the dictionary built in Start
			// is not rebuilt by this method.
			if (string.Compare (pattern_introduction_levels, string.Empty) != 0) {
				m_PatternIntroductionLevels.Clear ();
				string[] arrIntroductionLevels = pattern_introduction_levels.Split ('|');
				
				for (int i = 0, ii = arrIntroductionLevels.Length; i < ii; i += 2) {
					sPatternTypeIntroductionLevel newPatternIntroductionLevel = new sPatternTypeIntroductionLevel ();
					newPatternIntroductionLevel.m_nIntroductionLevel = int.Parse (arrIntroductionLevels [i]);
					int patternType = int.Parse (arrIntroductionLevels [i + 1].ToString ());
					if (patternType == (int)cPitchManager.ePitchPatternType.NONE  || patternType >= (int)cPitchManager.ePitchPatternType.COUNT)
							continue;
					newPatternIntroductionLevel.m_PitchPatternType = (cPitchManager.ePitchPatternType)patternType;
					m_PatternIntroductionLevels.Add (newPatternIntroductionLevel);
				}
			}

			// Entries are separated by '_'. Each entry has eight '|' fields: index, type,
			// projectile delay, post-wave delay, time to target, weighting, introduction level and
			// exit level. An entry with another field count logs an error and is skipped.
			string strStandardWaves = remoteData.GetStringFromXml ("standardWaves_v2", pNode, string.Empty);
			if (string.Compare (strStandardWaves, string.Empty) != 0) {
				string[] arrStandardEntries = strStandardWaves.Split ('_');
				int count = arrStandardEntries.Length;
				for (int i = 0; i < count; i++) {
					string[] arrStandardWaveData = arrStandardEntries [i].Split ('|');

					if (arrStandardWaveData.Length != 8) {
						Debug.LogError ("Remote Data for standard wave " + i + " does not contain the correct amount of values");
						continue;
					}

					int standardWaveIndex = int.Parse (arrStandardWaveData [0]);
					int standardWaveType = int.Parse (arrStandardWaveData [1]);

					if (standardWaveType == (int)cPitchManager.ePitchPatternType.NONE  || standardWaveType >= (int)cPitchManager.ePitchPatternType.COUNT)
							continue;

					cDifficultyManager.cWave standardWave;
					// An index past the end appends a new wave rather than placing it at that
					// index: index 9 with 3 waves becomes element 3. Otherwise the existing wave
					// is edited in place, keeping fields not in the string, such as
					// m_bIncludeInRandomWave.
					if (standardWaveIndex >= m_StandardWaves.Count) {
						standardWave = new cDifficultyManager.cWave ();
						m_StandardWaves.Add (standardWave);
					} else {
						standardWave = m_StandardWaves [standardWaveIndex];
					}
				
					standardWave.m_PitchPatternType = (cPitchManager.ePitchPatternType)standardWaveType;
					standardWave.m_fProjectileDelay = float.Parse (arrStandardWaveData [2], CultureInfo.InvariantCulture);
					standardWave.m_fPostWaveDelay = float.Parse (arrStandardWaveData [3], CultureInfo.InvariantCulture);
					standardWave.m_fTimeToTarget = float.Parse (arrStandardWaveData [4], CultureInfo.InvariantCulture);
					standardWave.m_nWeighting = int.Parse (arrStandardWaveData [5]);
					standardWave.m_nIntroductionLevel = int.Parse (arrStandardWaveData [6]);
					standardWave.m_nExitLevel = int.Parse (arrStandardWaveData[7]);
				}
			}

			// Same eight-field layout and append-or-edit rule as the standard waves, applied to
			// m_BreakupWaves.
			string strBreakupWaves = remoteData.GetStringFromXml ("breakupWaves_v2", pNode, string.Empty);
			if (string.Compare (strBreakupWaves, string.Empty) != 0) {
				string[] arrBreakupEntries = strBreakupWaves.Split ('_');
				int count = arrBreakupEntries.Length;
				for (int i = 0; i < count; i++) {
					string[] arrBreakupWaveData = arrBreakupEntries [i].Split ('|');
					
					if (arrBreakupWaveData.Length != 8) {
						Debug.LogError ("Remote Data for breakup wave " + i + " does not contain the correct amount of values");
						continue;
					}
					
					int breakupWaveIndex = int.Parse (arrBreakupWaveData [0]);
					int breakupWaveType = int.Parse (arrBreakupWaveData [1]);
					
					if (breakupWaveType == (int)cPitchManager.ePitchPatternType.NONE  || breakupWaveType >= (int)cPitchManager.ePitchPatternType.COUNT)
							continue;

					cDifficultyManager.cWave breakupWave;
					if (breakupWaveIndex >= m_BreakupWaves.Count) {
						breakupWave = new cDifficultyManager.cWave ();
						m_BreakupWaves.Add (breakupWave);
					} else {
						breakupWave = m_BreakupWaves [breakupWaveIndex];
					}
					
					breakupWave.m_PitchPatternType = (cPitchManager.ePitchPatternType)breakupWaveType;
					breakupWave.m_fProjectileDelay = float.Parse (arrBreakupWaveData [2], CultureInfo.InvariantCulture);
					breakupWave.m_fPostWaveDelay = float.Parse (arrBreakupWaveData [3], CultureInfo.InvariantCulture);
					breakupWave.m_fTimeToTarget = float.Parse (arrBreakupWaveData [4], CultureInfo.InvariantCulture);
					breakupWave.m_nWeighting = int.Parse (arrBreakupWaveData [5]);
					breakupWave.m_nIntroductionLevel = int.Parse (arrBreakupWaveData [6]);
					breakupWave.m_nExitLevel = int.Parse (arrBreakupWaveData[7]);
				}
			}
		}
	}		
	
	/// <summary>
	/// Adds this level's breakup usage to the PlayerPrefs counters and empties the record. Each
	/// type is counted once per occurrence, then written with one read-add-write per distinct type.
	/// </summary>
	public void SaveBreakupWaveCount()
	{
		if (m_BreakupTypesUsedThisLevel.Count > 0)
		{
			// Takes the last entry, then removes and counts every earlier equal entry,
			// decrementing i for each so the outer index stays valid. For [A, B, A]: A counts 2
			// and the list becomes [B], then B counts 1.
			for (int i = m_BreakupTypesUsedThisLevel.Count - 1; i >= 0; i--)
			{
				cPitchManager.ePitchPatternType currentType = m_BreakupTypesUsedThisLevel[i];
				m_BreakupTypesUsedThisLevel.RemoveAt(i);
				
				int patternTypeCount = 1;
				for (int j = i - 1; j >= 0; j--)
				{
					if (m_BreakupTypesUsedThisLevel[j] == currentType)
					{
						patternTypeCount++;
						i--;
						m_BreakupTypesUsedThisLevel.RemoveAt(j);
					}
				}
			
				m_BreakupPrefsString.Clear();
				m_BreakupPrefsString.Append(PREFS_WAVE_COUNT_PREFIX);
				m_BreakupPrefsString.Append(currentType.ToString());
				int prefsWaveCount = PlayerPrefs.GetInt(m_BreakupPrefsString.string_base);
				PlayerPrefs.SetInt (m_BreakupPrefsString.string_base, prefsWaveCount + patternTypeCount);
			}
			
			m_BreakupTypesUsedThisLevel.Clear();
			
			// Saved only when something was recorded; an empty record writes nothing.
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Rebuilds every shuffle bag for the current level. A wave qualifies when its introduction
	/// level has been reached and either its exit level is 0 or the level is still below it. For
	/// example, introduction 3 and exit 6 qualify at levels 3, 4 and 5.
	/// </summary>
	public void PopulateWaveShuffleBags()
	{
		int currentlevel = m_RunData.m_nLevel;
		
		//STANDARD WAVES
		m_StandardWavesShuffleBag.Clear();
		for (int i = 0; i < m_StandardWaves.Count; i++)
		{
			//Check introduction level
			if (m_StandardWaves[i].m_nIntroductionLevel > currentlevel)
				continue;

			//Check exit level, if 0 is set, the wave never exits
			if ((m_StandardWaves[i].m_nExitLevel > 0) && (currentlevel >= m_StandardWaves[i].m_nExitLevel))
				continue;

			m_StandardWavesShuffleBag.Add(i, m_StandardWaves[i].m_nWeighting);
		}
		
		//BREAKUP WAVES
		m_BreakupWavesShuffleBag.Clear();
		m_RandomWavesShuffleBag.Clear();
		for (int i = 0; i < m_BreakupWaves.Count; i++)
		{
			//Check introduction level
			if (m_PatternIntroductionLevelsDictionary[m_BreakupWaves[i].m_PitchPatternType] > currentlevel)
				continue;

			//Check if wave has reached it's introduction level
			if (m_BreakupWaves[i].m_nIntroductionLevel > currentlevel)
				continue;

			//Check exit level, if 0 is set, the wave never exits
			if ((m_BreakupWaves[i].m_nExitLevel > 0) && (currentlevel >= m_BreakupWaves[i].m_nExitLevel))
				continue;

			m_BreakupWavesShuffleBag.Add(i, m_BreakupWaves[i].m_nWeighting);

			// A breakup wave joins the random pool only when it is not itself RANDOM, is flagged
			// for inclusion, RANDOM has been introduced, and its type's saved counter has reached
			// m_nTimesWaveChosenToIncludeInRandom. It is added without a weighting argument.
			if ((m_BreakupWaves[i].m_PitchPatternType != cPitchManager.ePitchPatternType.RANDOM ) && (m_BreakupWaves[i].m_bIncludeInRandomWave == true) &&
				(m_PatternIntroductionLevelsDictionary[cPitchManager.ePitchPatternType.RANDOM] <= currentlevel))
			{
				m_BreakupPrefsString.Clear();
				m_BreakupPrefsString.Append(PREFS_WAVE_COUNT_PREFIX);
				m_BreakupPrefsString.Append(m_BreakupWaves[i].m_PitchPatternType.ToString());
				int prefsWaveCount = PlayerPrefs.GetInt(m_BreakupPrefsString.string_base);
				if (prefsWaveCount >= m_nTimesWaveChosenToIncludeInRandom)
				{
					m_RandomWavesShuffleBag.Add(i);
				}
			}
		}
				
		//ON FIRE WAVES
		m_OnFireWavesShuffleBag.Clear();
		for (int i = 0; i < m_OnFireWaves.Count; i++)
		{
			//Check introduction level
			if (m_OnFireWaves[i].m_nIntroductionLevel > currentlevel)
				continue;

			//Check exit level, if 0 is set, the wave never exits
			if ((m_OnFireWaves[i].m_nExitLevel > 0) && (currentlevel >= m_OnFireWaves[i].m_nExitLevel))
				continue;

			m_OnFireWavesShuffleBag.Add(i, m_OnFireWaves[i].m_nWeighting);
		}
	}
	
	/// <summary>
	/// Returns a shared cWave from the lists, not a copy, and writes m_nQuantity onto it. Priority
	/// order is preview, tutorial, on-fire, then standard or breakup by turn. Tutorial and on-fire
	/// waves do not change the alternation flag.
	/// </summary>
	public cWave GetNewWave(bool forceStandardWave, bool forceOnFireWave, bool forceTutorialWave)
	{
		if (m_PreviewWave != null)
			return m_PreviewWave;

		cWave newWave;
		if (forceTutorialWave)
		{
			newWave = m_TutorialWave;
			newWave.m_nQuantity = 1;
			return newWave;
		}
		
		if (forceOnFireWave)
		{
			newWave = m_OnFireWaves[m_OnFireWavesShuffleBag.GetNext()];
			// Random.Range with int arguments excludes the maximum, so the +1 makes the range
			// inclusive: 3 and 5 give 3, 4 or 5.
			newWave.m_nQuantity = UnityEngine.Random.Range(m_nMinOnFireQuantity, m_nMaxOnFireQuantity + 1);
			return newWave;
		}
		
		// A forced standard wave still sets the flag, so the next unforced call returns a breakup
		// wave.
		if (forceStandardWave || !m_bChooseFromBreakupWaveShuffleBag)
		{
			newWave = m_StandardWaves[m_StandardWavesShuffleBag.GetNext()];
			newWave.m_nQuantity = UnityEngine.Random.Range(m_nCurrentLevelMinQuantity, m_nCurrentLevelMaxQuantity + 1);
			m_bChooseFromBreakupWaveShuffleBag = true;
			return newWave;
		}

		m_bChooseFromBreakupWaveShuffleBag = false;
		// Breakup waves keep the m_nQuantity they last had; only standard, on-fire and tutorial
		// waves get one assigned here.
		newWave = m_BreakupWaves[m_BreakupWavesShuffleBag.GetNext()];
		// A RANDOM entry is a placeholder: it is replaced by a wave drawn from the random pool,
		// and that wave's type is the one recorded below.
		if (newWave.m_PitchPatternType == cPitchManager.ePitchPatternType.RANDOM)
		{
			newWave = m_BreakupWaves[m_RandomWavesShuffleBag.GetNext()];
			
			cMasterManager.GetInstance().m_PitchManager.m_bJumbotronRandomAnimation = true;
		}
		
		//Keep track of the breakup wave types used
		m_BreakupTypesUsedThisLevel.Add(newWave.m_PitchPatternType);
		
		return newWave;
	}
	
	/// <summary>
	/// Finds the quantity range for the current level. Each curve is scanned from its last entry
	/// for the first whose level has been reached. With {1,3}, {5,4}, {10,6} at level 7 the result
	/// is 4; below level 1 it is the first entry's 3. An empty curve gives 3. -1 marks that nothing
	/// matched yet.
	/// </summary>
	public void CalculateLevelQuantities()
	{
		int level = m_RunData.m_nLevel;
		
		m_nCurrentLevelMinQuantity = -1;
		m_nCurrentLevelMaxQuantity = -1;
		
		int count = m_WaveQuantitiesCurve_Min.Count;			
		//standard and breakup wave quantities
		for (int i = count - 1; i >= 0; i--)
		{
			if (level >= m_WaveQuantitiesCurve_Min[i].m_nLevel)
			{
				m_nCurrentLevelMinQuantity = m_WaveQuantitiesCurve_Min[i].m_nQuantity;
				break;
			}
		}
		
		if (m_nCurrentLevelMinQuantity == -1)
		{
			if (count > 0)
			{
				m_nCurrentLevelMinQuantity = m_WaveQuantitiesCurve_Min[0].m_nQuantity;
			}
			else
			{
				//fall back quantity
				m_nCurrentLevelMinQuantity = 3;
			}
		}
		
		count = m_WaveQuantitiesCurve_Max.Count;			
		//standard and breakup wave quantities
		for (int i = count - 1; i >= 0; i--)
		{
			if (level >= m_WaveQuantitiesCurve_Max[i].m_nLevel)	
			{
				m_nCurrentLevelMaxQuantity = m_WaveQuantitiesCurve_Max[i].m_nQuantity;
				break;
			}
		}
		
		if (m_nCurrentLevelMaxQuantity == -1)
		{
			if (count > 0)
			{
				m_nCurrentLevelMaxQuantity = m_WaveQuantitiesCurve_Max[0].m_nQuantity;
			}
			else
			{
				//fall back quantity
				m_nCurrentLevelMaxQuantity = 3;
			}
		}
	}
			
	/// <summary>
	/// Same lookup as the quantity curves: the last entry whose level has been reached, else the
	/// first entry, else 1.0, meaning normal speed.
	/// </summary>
	public float GetReticuleTimescale()
	{
		int slowdownCount = m_TimescaleOnReticuleEnter.Count;
		int level = m_RunData.m_nLevel;
		//reticule slowdown
		for (int i = slowdownCount-1 ; i >= 0 ; i--)
		{
			if ( level >= m_TimescaleOnReticuleEnter[i].m_nLevel )
			{
				sReticuleTimescale pSlowdown = m_TimescaleOnReticuleEnter[i];
				return pSlowdown.m_fTimescale;
			}
		}
		
		//if the level is smaller than the minimum level return the fist entry
		if ( slowdownCount > 0 )
			return m_TimescaleOnReticuleEnter[0].m_fTimescale;
		else //or if there are no entries in the xml found return a default timescale
			return 1.0f;
	}
	
	/// <summary>
	/// Returns false for NONE, COUNT, the standard pitch and hit types, and the homerun, on-fire,
	/// zig-zag and bounce-ball types; every other type counts as a breakup type.
	/// </summary>
	bool IsBreakupWaveType(cPitchManager.ePitchPatternType typeToCheck)
	{
		switch (typeToCheck) {
		case cPitchManager.ePitchPatternType.NONE:
		case cPitchManager.ePitchPatternType.STANDARD_PITCH:
		case cPitchManager.ePitchPatternType.STANDARD_HIT:
		case cPitchManager.ePitchPatternType.HOMERUN:
		case cPitchManager.ePitchPatternType.ON_FIRE:
		case cPitchManager.ePitchPatternType.ZIG_ZAG:
		case cPitchManager.ePitchPatternType.BOUNCE_BALL:
		case cPitchManager.ePitchPatternType.COUNT:
			return false;
		default:
			return true;
		}
	}

	[Serializable]
	public class cWave
	{
		// NOTE: This member is only used for documentation purposes in the gameobject inspector
		// It has no function within the game.
		public string editorNotes;
	
		public bool m_bPreviewWave = false;
		
		public cPitchManager.ePitchPatternType m_PitchPatternType;
		
		public float m_fProjectileDelay;
		public float m_fPostWaveDelay;
		public float m_fTimeToTarget;
		
		/// <summary>
		/// 0 means the wave never exits; otherwise it stops qualifying once the level reaches this
		/// value.
		/// </summary>
		public int m_nExitLevel = 0;
	
		public bool m_bIncludeInRandomWave = false;

		/// <summary>
		/// Set by GetNewWave each time the wave is chosen, so it is hidden from the inspector.
		/// </summary>
		[HideInInspector]
		public int m_nQuantity = 1;
		/// <summary>
		/// Weight passed to the shuffle bags when the wave qualifies for the current level.
		/// </summary>
		public int m_nWeighting = 1;
		public int m_nIntroductionLevel = 1;
	}
	
	[Serializable]
	public struct sPatternTypeIntroductionLevel
	{
		public cPitchManager.ePitchPatternType m_PitchPatternType;
		public int m_nIntroductionLevel;
	}

	[Serializable]
	public struct sReticuleTimescale
	{
		public int m_nLevel;
		public float m_fTimescale;
	}
	
	[Serializable]
	public struct sWaveQuantity
	{
		public int m_nLevel;
		public int m_nQuantity;
	}
}
