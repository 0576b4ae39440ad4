using System.Collections.Generic;
using System.Text.Json.Serialization;
using ElneRex.FFSocial;

namespace ElneRex.SaveData
{
    /// <summary>
    /// The achievements' progress (0..1 each, 1 = unlocked), kept by achievement name. Progress
    /// only goes up. SubmitAchievements reports what rose since the last submit to the platform
    /// (cNativeSocial.Agent) when signed in. Reached through cMasterManager.m_Achievements
    /// (GetInstance).
    /// </summary>
    public class cSaveDataComponent_Achievements : cSaveDataComponent
    {
        private const string PREFS_KEY = "savedata_achievements";

        public class cAchievements
        {
            public enum eAchievements
            {
                HOME_RUN,       // 1 homerun
                DINGER,         // 25 homeruns
                MOON_SHOT,      // 50 homeruns
                GRAND_SLAM,     // 100 homeruns
                ROOKIE,         // 5 levels
                PRO,            // 10 levels
                ALL_STAR,       // 25 levels
                SWAP,           // a duplicate character won in the lockers
            }

            // Progress by achievement name, so a change in the enum order does not mix them up.
            [JsonInclude] private Dictionary<string, float> m_Progress = new Dictionary<string, float>();
            [JsonInclude] private Dictionary<string, float> m_SubmittedProgress = new Dictionary<string, float>();

            internal void EnsureDefaults()
            {
                if (m_Progress == null) m_Progress = new Dictionary<string, float>();
                if (m_SubmittedProgress == null) m_SubmittedProgress = new Dictionary<string, float>();
            }

            internal float GetProgress(eAchievements achievement)
            {
                float fProgress;
                m_Progress.TryGetValue(achievement.ToString(), out fProgress);
                return fProgress;
            }

            /// <summary>
            /// Returns true if the progress went up.
            /// </summary>
            internal bool TryRaiseProgress(eAchievements achievement, float fProgress)
            {
                if (fProgress > 1.0f) fProgress = 1.0f;
                if (fProgress <= GetProgress(achievement))
                    return false;

                m_Progress[achievement.ToString()] = fProgress;
                return true;
            }

            /// <summary>
            /// Reports every achievement whose progress rose since it was last reported to the
            /// signed-in platform, and marks it reported. Returns true if any was reported. While
            /// nobody is signed in the progress stays pending.
            /// </summary>
            internal bool Submit()
            {
                if (!cNativeSocial.AgentSet || !cNativeSocial.Agent.IsLoggedIn())
                    return false;

                bool bAnySubmitted = false;
                foreach (KeyValuePair<string, float> progress in m_Progress)
                {
                    float fSubmitted;
                    m_SubmittedProgress.TryGetValue(progress.Key, out fSubmitted);
                    if (progress.Value > fSubmitted)
                    {
                        cNativeSocial.Agent.ReportAchievementProgress(progress.Key, progress.Value);
                        m_SubmittedProgress[progress.Key] = progress.Value;
                        bAnySubmitted = true;
                    }
                }
                return bAnySubmitted;
            }
        }

        private cAchievements m_SaveData;

        public static cSaveDataComponent_Achievements GetInstance()
        {
            return cSaveDataManager.GetInstance().m_AchievementsComponent;
        }

        /// <summary>
        /// Raises the achievement's progress to fProgress (value / goal; clamped to 0..1, a lower
        /// value than saved is ignored). bSubmitNow submits the achievements at once; otherwise
        /// they are submitted at the next SubmitAchievements (e.g. when the run ends).
        /// </summary>
        public void SetAchievementProgress(cAchievements.eAchievements achievement, float fProgress, bool bSubmitNow = false)
        {
            if (m_SaveData.TryRaiseProgress(achievement, fProgress))
                Save();

            if (bSubmitNow)
                SubmitAchievements();
        }

        public void SubmitAchievements()
        {
            if (m_SaveData.Submit())
                Save();
        }

        internal override void Load()
        {
            m_SaveData = LoadFromPrefs<cAchievements>(PREFS_KEY);
            m_SaveData.EnsureDefaults();
        }

        internal override void Save()
        {
            SaveToPrefs(PREFS_KEY, m_SaveData);
        }
    }
}
