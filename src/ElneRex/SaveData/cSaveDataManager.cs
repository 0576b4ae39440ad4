using UnityEngine;

namespace ElneRex.SaveData
{
    /// <summary>
    /// Owns the save data components (player, stats, achievements) and saves them all on SaveGame.
    /// It lives on its own DontDestroyOnLoad object, made on first use; when that object is gone
    /// (e.g. every object destroyed for a restart) the next use makes a new one, which reads the
    /// save data back from PlayerPrefs. If a scene carries one, the first one awake is used.
    /// </summary>
    public class cSaveDataManager : MonoBehaviour
    {
        private static cSaveDataManager m_Instance = null;

        private bool m_bInitialised = false;

        internal cSaveDataComponent_Player m_PlayerComponent;
        internal cSaveDataComponent_Stats m_StatsComponent;
        internal cSaveDataComponent_Achievements m_AchievementsComponent;

        private void Awake()
        {
            if (m_Instance == null)
                m_Instance = this;
            else if (m_Instance != this)
            {
                Destroy(this);
                return;
            }

            Initialise();
        }

        private void OnDestroy()
        {
            if (m_Instance == this)
                m_Instance = null;
        }

        public static cSaveDataManager GetInstance()
        {
            if (m_Instance == null)
            {
                GameObject saveDataObject = new GameObject("cSaveDataManager");
                DontDestroyOnLoad(saveDataObject);
                m_Instance = saveDataObject.AddComponent<cSaveDataManager>();
            }

            // Awake may be deferred (an object made while a scene is built), so make sure the
            // components are loaded before anyone reads them.
            m_Instance.Initialise();
            return m_Instance;
        }

        private void Initialise()
        {
            if (m_bInitialised)
                return;
            m_bInitialised = true;

            m_PlayerComponent = new cSaveDataComponent_Player();
            m_PlayerComponent.Load();

            m_StatsComponent = new cSaveDataComponent_Stats();
            m_StatsComponent.Load();

            m_AchievementsComponent = new cSaveDataComponent_Achievements();
            m_AchievementsComponent.Load();
        }

        /// <summary>
        /// Writes every component to PlayerPrefs and PlayerPrefs to disk.
        /// </summary>
        public void SaveGame()
        {
            m_PlayerComponent.Save();
            m_StatsComponent.Save();
            m_AchievementsComponent.Save();

            PlayerPrefs.Save();
        }
    }
}
