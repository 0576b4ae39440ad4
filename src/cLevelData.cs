/*
 * Tracks one level's hits, homeruns and fire streaks against a required hit count, and moves the
 * game to LEVEL_COMPLETE when that count is reached. Init must run before AddBallHit, because it
 * fetches the stats save data that each hit updates. StartNewLevel sets the target from the level
 * number or the batting tutorial step and resets the counts, and cRunData later reads these
 * counts.
 */
using UnityEngine;
using ElneRex;

public class cLevelData
{
    public int m_nLevel = 1;
    public int m_nBallHitCountRequired = 1;

    public int m_nBallsHit;
    public int m_nHomeruns;
    public int m_nFireStreaks;
    cSaveDataComponent_Stats.cSaveDataStats m_StatsSaveData;
    bool m_bBattingTutorial;

    public void Init(cRunData runData)
    {
        m_StatsSaveData = cMasterManager.GetInstance().m_SaveDataStats.GetSaveData();
    }

    public void StartNewLevel(int level)
    {
        // The game manager's m_bBattingTutorial is an integer step, and a value above zero means
        // the tutorial is running.
        int tutorialStep = cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial;
        if (tutorialStep > 0)
        {
            m_bBattingTutorial = true;
            m_nLevel = 0;

            // Only steps 1, 4 and 7 set a target, so other tutorial steps keep the previous
            // required count.
            if (tutorialStep == 1)
            {
                m_nBallHitCountRequired = 3;
            }
            else if (tutorialStep == 4)
            {
                m_nBallHitCountRequired = 3;
            }
            else if (tutorialStep == 7)
            {
                m_nBallHitCountRequired = 6;
            }
        }
        else
        {
            m_bBattingTutorial = false;

            m_nLevel = level;
            // Outside the tutorial, level N needs N hits.
            m_nBallHitCountRequired = m_nLevel;
        }

        m_nBallsHit = 0;
        m_nHomeruns = 0;
        m_nFireStreaks = 0;

        cMasterManager.GetInstance().m_JumbotronManager.UpdateBallsRemainingText(m_nBallHitCountRequired);
    }

    public void AddBallHit(bool homerun, bool onFire)
    {
        ++m_nBallsHit;
        m_StatsSaveData.IncreaseNumberOfBallsHit(1);

        if (homerun)
        {
            ++m_nHomeruns;
            m_StatsSaveData.IncreaseNumberOfHomeruns(1);
        }

        // While on fire, reaching the target does not complete the level, and OnFireEnded finishes
        // it later.
        if (m_nBallsHit == m_nBallHitCountRequired && onFire == false)
        {
            if (m_bBattingTutorial)
            {
                // Advancing the step makes the next StartNewLevel pick the next tutorial target.
                cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial++;
            }

            cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.LEVEL_COMPLETE);
        }
        else
        {
            cMasterManager.GetInstance().m_JumbotronManager.UpdateBallsRemainingText(m_nBallHitCountRequired - m_nBallsHit);
        }
    }

    public void OnFireEnded()
    {
        if (m_nBallsHit == m_nBallHitCountRequired)
        {
            cMasterManager.GetInstance().m_GameManager.StartState(cGameManager.eState.LEVEL_COMPLETE);
        }
    }

    public void AddFireStreak()
    {
        ++m_nFireStreaks;
    }

    public float LevelPercentage()
    {
        // For example, 3 of 6 hits gives 50.
        return ((float)m_nBallsHit / (float)m_nBallHitCountRequired) * 100.0f;
    }

    public float BallsLeftToLevelComplete()
    {
        return (m_nBallHitCountRequired - m_nBallsHit);
    }
}
