/*
 * Plays the game through the host to check that coins, locker keys and the batting tutorial behave
 * as a player would see them, and that the results survive a restart on the same save folder.
 * StartPastTutorial writes the batting-tutorial pref into the test's save folder before starting,
 * and the tests that use it expect plain levels. Play advances the game frame by frame, tapping
 * whenever a projectile sits in the reticule or the paused tutorial screen is up. InCentre reads
 * the pitch manager's private projectile list by reflection, so a homerun tap can be timed.
 * Restarting the game between phases checks what was stored rather than what is displayed.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoinsTutorialTests : GameTest
    {
        /// <summary>
        /// Read from GameHost.Master on every use, so after a Start the property refers to the new
        /// game rather than the one before the restart.
        /// </summary>
        static cGameManager Manager { get { return GameHost.Master.m_GameManager; } }

        GameHost StartPastTutorial()
        {
            // The data path is pointed at this test's folder before the pref is written and saved,
            // so the pref goes into the same folder that Start then plays from.
            Application.SetPersistentDataPath(m_DataPath);
            PlayerPrefs.SetInt("prefs_tutorial_batting", 1);
            PlayerPrefs.Save();
            return Start();
        }

        /// <summary>Plays as a player does: taps while something is in the reticule or a tutorial screen holds the game.</summary>
        static void Play(GameHost game, Func<bool> until, int maxFrames)
        {
            // Each iteration does exactly one thing, either a tap or a single frame, and the loop
            // ends once the condition holds or the frame budget runs out.
            for (int n = 0; n < maxFrames && !until(); ++n)
            {
                // A tutorial screen stops the game by setting timeScale to 0, so plain frames
                // would never move it on. A tap is needed both to hit and to dismiss it.
                if (game.ProjectileInReticule() || (Time.timeScale == 0f && game.IsPageVisible(cPage.ePage.BASEBALL_TUTORIAL_SCREEN)))
                {
                    game.Tap();
                }
                else
                {
                    game.Frames(1);
                }
            }
            // The condition is checked once more after the loop, so a run that used up maxFrames
            // without reaching it fails here instead of passing silently.
            Assert.True(until());
        }

        static bool InCentre()
        {
            // m_ActiveProjectiles is private, so it is read by reflection. If the field is
            // renamed, GetField returns null and this line throws.
            IList list = (IList)typeof(cPitchManager).GetField("m_ActiveProjectiles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameHost.Master.m_PitchManager);
            // True as soon as any active projectile is overlapping the centre, which is the moment
            // a tap scores a homerun.
            return list.Cast<cPitchManager.cProjectile>().Any(p => p.m_PositionState == cPitchManager.cProjectile.ePositionState.OVERLAPPING_CENTRE);
        }

        /// <summary>
        /// The counter shows one coin more than the store until the level completes. The store then
        /// holds the coins and keys won, and both survive a restart.
        /// </summary>
        [Fact]
        public void CoinsAndKeysHitInPlayReachTheStoreAtLevelCompleteAndSurviveARestart()
        {
            GameHost game = Start();
            int nCoins = game.Coins;
            game.Press(cButton.eButton.TITLE_SCREEN_PLAY);
            // The tutorial's second level pitches a coin first, then balls, bombs, coins and a star. A coin hit flies to
            // the counter and reaches the store when the level completes.
            Play(game, () => game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue") == (nCoins + 1).ToString(), 60 * 30);
            // At this point only the counter has moved: the hit coin is not yet in the store.
            Assert.Equal(nCoins, game.Coins);

            // Waits until the tutorial value reaches 7 and play has resumed, by which point the
            // level has completed and its winnings have been stored.
            Play(game, () => Manager.m_bBattingTutorial == 7 && game.State == cGameManager.eState.PLAYING, 60 * 30);
            int nCoinsWon = game.Coins, nKeysWon = game.Keys;
            Assert.True(nCoinsWon > nCoins && nKeysWon > 0, nCoinsWon + " coins, " + nKeysWon + " keys");

            // Restarting on the same data path shows that the winnings were saved, and that the
            // counter page starts from the stored count.
            game = Start();
            Assert.Equal(nCoinsWon, game.Coins);
            Assert.Equal(nKeysWon, game.Keys);
            Assert.Equal(nCoinsWon.ToString(), game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue"));
        }

        /// <summary>
        /// The player starts with the maximum number of keys. A homerun then leaves both the key
        /// count and the meter capped.
        /// </summary>
        [Fact]
        public void KeyMeterStopsAtTheMaximum()
        {
            GameHost game = StartPastTutorial();
            int nMax = GameHost.Master.m_TweakablesManager.m_nMaxStarCount;
            // Fills the keys to m_nMaxStarCount before play, so any key earned by the homerun
            // would go over it.
            GameHost.Master.m_StoreManager.GiveItemForFree("currency_locker_keys", nMax, "full meter", false);
            game.Press(cButton.eButton.TITLE_SCREEN_PLAY);
            // A homerun on level 1's only ball.
            game.RunUntil(InCentre, 60 * 15);
            // The tap comes while the ball overlaps the centre, which gives the homerun counted
            // below.
            game.Tap();
            game.RunUntil(() => game.Level == 2 && game.State == cGameManager.eState.PLAYING, 60 * 10);
            Assert.Equal(1, Manager.m_RunData.m_nHomeruns);
            Assert.Equal(nMax, game.Keys);
            // A fillAmount of 1 is a full meter. It must not show more than that even though the
            // homerun earned a key.
            Assert.Equal(1f, Manager.m_LockerKeyMeterDisplay.m_MeterImage.fillAmount);
        }

        /// <summary>
        /// The batting tutorial shows three steps and then a complete screen whose reward is paid
        /// at once. A later start skips the tutorial altogether.
        /// </summary>
        [Fact]
        public void BattingTutorialCompletesWithItsRewardAndIsNotShownAgain()
        {
            GameHost game = Start();
            game.Press(cButton.eButton.TITLE_SCREEN_PLAY);
            string[] steps = { "Tap when the ball is in the circle", "Hit coins to collect them", "Hit the ball in the centre for a home run" };
            for (int i = 0; i < steps.Length; ++i)
            {
                // The tutorial value passes 2, 5 and 8 for steps 0, 1 and 2 (2 + 3 × i). For
                // example, i = 1 waits for 5 with time paused. Play evaluates the lambda within
                // this iteration, so the captured i is the current one.
                Play(game, () => Manager.m_bBattingTutorial == 2 + 3 * i && Time.timeScale == 0f, 60 * 30);
                Assert.Equal(steps[i], game.PageText(cPage.ePage.BASEBALL_TUTORIAL_SCREEN, "Text"));
            }
            Play(game, () => game.FindPressable(cButton.eButton.BASEBALL_TUTORIAL_COMPLETE) != null, 60 * 30);
            Assert.Equal("Tutorial complete", game.PageText(cPage.ePage.BASEBALL_TUTORIAL_SCREEN, "Text"));
            Assert.True(game.IsPageVisible(cPage.ePage.COIN_SCREEN));

            int nCoins = game.Coins;
            // Pressing complete adds m_nTutorialCompleteCoins to the store immediately. The
            // counter catches up only after the coins have flown in.
            game.Press(cButton.eButton.BASEBALL_TUTORIAL_COMPLETE);
            int nReward = GameHost.Master.m_TweakablesManager.m_nTutorialCompleteCoins;
            Assert.Equal(nCoins + nReward, game.Coins);
            // The coins fly to the counter, then the real run starts at level 1.
            game.RunUntil(() => game.State == cGameManager.eState.PLAYING, 60 * 10);
            Assert.Equal((nCoins + nReward).ToString(), game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue"));
            Assert.False(game.IsPageVisible(cPage.ePage.BASEBALL_TUTORIAL_SCREEN));
            Assert.Equal(1, Manager.m_LevelData.m_nLevel);

            game = Start();
            game.Press(cButton.eButton.TITLE_SCREEN_PLAY);
            game.RunUntil(() => game.State == cGameManager.eState.PLAYING, 60 * 5);
            // A tutorial value of 0 after the restart means the tutorial was not started again,
            // and the run begins at level 1 with the reward kept.
            Assert.Equal(0, Manager.m_bBattingTutorial);
            Assert.Equal(1, Manager.m_LevelData.m_nLevel);
            Assert.Equal(nCoins + nReward, game.Coins);
        }

        /// <summary>
        /// With the batting tutorial done and exactly 100 coins, the title tutorial stays hidden at
        /// the starts of three runs and appears at the fourth start.
        /// </summary>
        [Fact]
        public void TitleTutorialAppearsAfterTheThirdRunStartedWith100Coins()
        {
            GameHost game = StartPastTutorial();
            // Tops the coins up to exactly 100 by giving the difference from the current balance.
            GameHost.Master.m_StoreManager.GiveItemForFree("currency_coins", 100 - game.Coins, "rich player", false);
            // Each loop restarts the game, checks that the title tutorial is hidden, and starts a
            // run. The next Start abandons that run.
            for (int nRun = 1; nRun <= 3; ++nRun)
            {
                // Each run is left by closing the game once it has started.
                game = Start();
                Assert.False(game.IsPageVisible(cPage.ePage.TITLE_TUTORIAL_SCREEN));
                game.Press(cButton.eButton.TITLE_SCREEN_PLAY);
            }
            game = Start();
            Assert.True(game.IsPageVisible(cPage.ePage.TITLE_TUTORIAL_SCREEN));
            game.Press(cButton.eButton.CHARACTER_SELECT_ENTER);
            // Waits for the UI transition to end before checking which tutorial page is visible.
            game.RunUntil(() => !GameHost.Master.m_UIManager.IsTransitioning(), 60 * 3);
            Assert.True(game.IsPageVisible(cPage.ePage.CHARACTER_SELECT_TUTORIAL_SCREEN));
            Assert.False(game.IsPageVisible(cPage.ePage.TITLE_TUTORIAL_SCREEN));
        }
    }
}
