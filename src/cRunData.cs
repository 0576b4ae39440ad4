/*
 * Holds the state of one run across levels: the current level, lives, summed stats and continue
 * use. StartNewLevel resets the run totals only when no run is in progress, then hands the level
 * to cLevelData. LevelComplete adds that level's counts, advances or ends the run, saves the level
 * and updates achievement progress. LoseLife chooses between the life-lost screen, the continue
 * screen and game over, using continue limits that UpdateTweakables copies from the tweakables
 * manager.
 */
using ElneRex;
using ElneRex.SaveData;
using UnityEngine;

public class cRunData : ITweakable
{
    public int m_nLevel = 1;
    public int m_nRunStartLevel = 1;

    public int m_nBallsHit;
    public int m_nHomeruns;
    public int m_nFireStreaks;

    public bool m_bNewBestBallsHit;
    public bool m_bNewBestHomeruns;
    public bool m_bNewBestFirestreaks;

    public int m_nLevelsCompleteThisRun;

    /// <summary>
    /// Reset to 3 at the start of every run.
    /// </summary>
    public int m_nLives = 3;

    cLevelData m_LevelData;
    bool m_bRunInProgress = false;
    int m_nContinueUsed;

    /// <summary>
    /// A value of -1 means unlimited continues, as checked in LoseLife.
    /// </summary>
    int m_nContinuesAllowed = 1;
    int m_nContinueMinLevel = 10;
    float m_fContinueMinLevelPercentage = 50;

    /// <summary>
    /// Must be called before StartNewLevel, which uses the stored cLevelData.
    /// </summary>
    public void Init(cLevelData levelData, int level)
    {
        m_LevelData = levelData;

        m_nLevel = level;

        RegisterForTweakablesUpdate();
    }

    public void StartNewLevel()
    {
        // Run totals and lives reset only at the start of a run, so later levels keep adding to
        // them.
        if (m_bRunInProgress == false)
        {
            m_nRunStartLevel = m_nLevel;
            m_nLevelsCompleteThisRun = 0;

            m_bRunInProgress = true;
            m_nBallsHit = 0;
            m_nHomeruns = 0;
            m_nFireStreaks = 0;
            m_nLives = 3;
            m_bNewBestBallsHit = false;
            m_bNewBestHomeruns = false;
            m_bNewBestFirestreaks = false;
            m_nContinueUsed = 0;

            cMasterManager.GetInstance().m_JumbotronManager.ShowLives(m_nLives);
        }

        m_LevelData.StartNewLevel(m_nLevel);
    }

    public void LevelComplete(bool levelComplete)
    {
        // The level's counts are added whether the level was won or lost.
        PullLevelData();

        if (levelComplete)
        {
            m_nLevelsCompleteThisRun++;
            cMasterManager.GetInstance().m_AnalyticsManager.LogLevelProgression(m_nLevel);

            // The level is capped at 99: 98 advances to 99, and 99 stays at 99.
            if (m_nLevel < 99)
            {
                ++m_nLevel;
            }

            cMasterManager.GetInstance().m_RateMeManager.GetRateMeRules().SetHasPassedAdditionalConditions(true);
        }
        else
        {
            // Failure ends the run, so the next StartNewLevel begins a fresh run from the current
            // level.
            m_bRunInProgress = false;
        }

        cMasterManager.GetInstance().m_SaveDataPlayer.GetSaveData().TrySetCurrentLevel(m_nLevel);

        CheckAchievements();
    }

    void PullLevelData()
    {
        m_nBallsHit += m_LevelData.m_nBallsHit;
        m_nHomeruns += m_LevelData.m_nHomeruns;
        m_nFireStreaks += m_LevelData.m_nFireStreaks;
    }

    public void LoseLife()
    {
        --m_nLives;
        cMasterManager.GetInstance().m_JumbotronManager.ShowLives(m_nLives);

        if (m_nLives == 0)
        {
            cMasterManager.GetInstance().m_AnalyticsManager.LogDeath();

            // Continues remain while fewer than the allowed number have been used, or always when
            // the allowed count is -1.
            bool bHasContinuesLeft = (m_nContinueUsed < m_nContinuesAllowed) || (m_nContinuesAllowed == -1);

            // With the defaults (1 continue, level 10, 50%), dying on level 12 after 4 of 8 hits
            // shows the continue screen once, while dying on level 9 is game over.
            if (bHasContinuesLeft
                && m_nLevel >= m_nContinueMinLevel
                && m_LevelData.LevelPercentage() >= m_fContinueMinLevelPercentage)
            {
                cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.CONTINUE_SCREEN);
            }
            else
            {
                cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.GAMEOVER);
            }
        }
        else
        {
            cMasterManager.GetInstance().m_JumbotronManager.SetState(cJumbotronManager.eScreenState.LIFE_LOST);
        }
    }

    public void ContinueForAds()
    {
        ++m_nContinueUsed;
        // Lives are set to the tweakable amount, not added to the current count.
        m_nLives = cMasterManager.GetInstance().m_TweakablesManager.m_nContinueWithLives;
        cMasterManager.GetInstance().m_JumbotronManager.ShowLives(m_nLives);

        cMasterManager.GetInstance().m_SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.VIDEO_CONTINUE, 1);
    }

    void CheckAchievements()
    {
        cSaveDataComponent_Achievements achievements = cMasterManager.GetInstance().m_Achievements;
        
        float goal = 0.0f;
        float currentValue = 0.0f;

        // Progress is passed as a ratio of each goal. For example, 10 total homeruns gives 10 for
        // HOME_RUN, 0.4 for DINGER and 0.1 for GRAND_SLAM.
        currentValue = cMasterManager.GetInstance().m_SaveDataStats.GetSaveData().GetNumberOfTotalHomeruns();

        goal = 1.0f;
        achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.HOME_RUN , (currentValue / goal));

        goal = 25.0f;
        achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.DINGER    , (currentValue / goal));

        goal = 50.0f;
        achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.MOON_SHOT, (currentValue / goal));

        goal = 100.0f;
        achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.GRAND_SLAM, (currentValue / goal));


        // Uses the level number minus one, so reaching level 6 gives ROOKIE 1.0 and PRO 0.5.
        currentValue = (float)(m_nLevel - 1);

        goal = 5.0f;
        achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.ROOKIE   , (currentValue / goal));

        goal = 10.0f;
        achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.PRO      , (currentValue / goal));

        goal = 25.0f;
        achievements.SetAchievementProgress(cSaveDataComponent_Achievements.cAchievements.eAchievements.ALL_STAR , (currentValue / goal));
    }

    public void RegisterForTweakablesUpdate()
    {
        cMasterManager.GetInstance().m_TweakablesManager.RegisterForTweakablesUpdate(this);
    }

    /// <summary>
    /// Overrides the continue defaults above with the tweakables manager's values.
    /// </summary>
    public void UpdateTweakables()
    {
        m_nContinueMinLevel = cMasterManager.GetInstance().m_TweakablesManager.m_nContinueMinLevel;
        m_fContinueMinLevelPercentage = cMasterManager.GetInstance().m_TweakablesManager.m_fContinueMinLevelPercentage;
        m_nContinuesAllowed = cMasterManager.GetInstance().m_TweakablesManager.m_nContinuesPerRun;
    }
}
