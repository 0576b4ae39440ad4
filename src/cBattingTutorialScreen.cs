/*
 * Shows the batting tutorial panel that matches the game manager's current step each time the
 * object is enabled. Steps 2, 3, 5, 8 and 10 each show one holder, steps 6 and 0 share the bombs
 * holder, and any other step shows no holder. The hand shows on every step except 6, 10 and 0.
 * Steps 2, 3, 5, 6 and 8 also log one funnel event each, and step 10 opens the coin screen when
 * the tutorial reward coins are positive.
 */
using UnityEngine;

public class cBattingTutorialScreen : MonoBehaviour 
{
	public GameObject m_HitBallHolder;
	public GameObject m_NoInputHolder;
	public GameObject m_CoinCollectHolder;
	public GameObject m_BombsHolder;
	public GameObject m_HomeRunHolder;
	public GameObject m_CompleteHolder;
	public GameObject m_Hand;

	void OnEnable()
	{
		int tutorialStep = cMasterManager.GetInstance().m_GameManager.m_bBattingTutorial;
		m_HitBallHolder.SetActive(tutorialStep == 2);
		m_NoInputHolder.SetActive(tutorialStep == 3);
		m_CoinCollectHolder.SetActive(tutorialStep == 5);
		m_BombsHolder.SetActive(tutorialStep == 6 || tutorialStep == 0);
		m_HomeRunHolder.SetActive(tutorialStep == 8);
		m_CompleteHolder.SetActive(tutorialStep == 10);
		// Example: step 2 shows the hit-ball holder with the hand, while step 6 shows the bombs
		// holder with no hand.
		m_Hand.SetActive((tutorialStep != 6 && tutorialStep != 10 && tutorialStep != 0));


		//these events are here to measure dropouts, as they are in sequence.

		if( tutorialStep == 2 )
        {
			// The else-if chain logs at most one event per enable, and any step outside these five
			// logs nothing.
			cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE( cAnalyticsManager.eFTUE.TUTORIAL_HITTING_THE_BALL_SCREEN );
        }
        else
        if( tutorialStep == 3 )
        {
            cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE( cAnalyticsManager.eFTUE.TUTORIAL_HITTING_THE_BALL_REMINDER );
        }
        else
        if( tutorialStep == 5 )
        {
            cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE( cAnalyticsManager.eFTUE.TUTORIAL_COINS_AND_BOMBS_SCREEN );
        }
        else
        if( tutorialStep == 6 )
        {
            cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE( cAnalyticsManager.eFTUE.TUTORIAL_COINS_AND_BOMBS_HIT_BOMB );
        }
        else
        if( tutorialStep == 8 )
        {
            cMasterManager.GetInstance().m_AnalyticsManager.LogFTUE( cAnalyticsManager.eFTUE.TUTORIAL_HOME_RUNS_SCREEN );
        }


		//show tutorial coins on home run :)
		if (tutorialStep == 10) {
			// A tweakable reward of zero or less skips opening the coin page.
			if (cMasterManager.GetInstance().m_TweakablesManager.m_nTutorialCompleteCoins > 0)
			{
				//show home run coin screen with tutorial coin stars count
				cMasterManager.GetInstance().m_UIManager.ShowPage(cPage.ePage.COIN_SCREEN);
			}
		}
	}
}
