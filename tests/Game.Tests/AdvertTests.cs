/*
 * Drives the game through GameHost as a player would, to check adverts: the continue video, the
 * free-coins video on the title, interstitials after lost runs with the disable-ads popup, the
 * remove-ads offer and the ShouldShowAdverts rules. StartPlayed writes prefs and save data before
 * Start, so the game comes up as if played before. Most steps wait for a page or state with
 * RunUntil, Wait or Press before asserting, because pages arrive through transitions. Several
 * tests change tweakables on the live GameHost.Master or set GAME_REMOTE_DATA_PATH, which finally
 * blocks clear so later tests don't see it.
 */
using System;
using System.IO;
using ElneRex;
using ElneRex.SaveData;
using Host;
using Soomla.Store;
using UnityEngine;
using Xunit;
using E = cButton.eButton;
using S = cGameManager.eState;

namespace Game.Tests
{
    public class AdvertTests : GameTest
    {
        /// <summary>
        /// This calls GetInstance on each use, so after another Start it reaches whatever instance
        /// the framework then hands out.
        /// </summary>
        static AdFrameworkInterface Ads { get { return AdFrameworkInterface.GetInstance(); } }

        /// <summary>Starts as after earlier runs: the batting tutorial done, the saved level reached, maybe the ads popup seen.</summary>
        GameHost StartPlayed(int level = 1, bool adsPopupSeen = false)
        {
            // The data path is set before the save data is touched, so the level written below
            // goes under this test's folder, where Start then finds it.
            Application.SetPersistentDataPath(m_DataPath);
            // Prefs are written before Start, so the game reads them as it comes up rather than
            // having them changed under a running game.
            PlayerPrefs.SetInt("prefs_tutorial_batting", 1);
            if (adsPopupSeen)
            {
                PlayerPrefs.SetInt("prefs_disable_ads_popup_seen", 1);
            }
            // The result of TrySetCurrentLevel isn't checked here, but
            // ContinueByVideoRestoresLivesAndPlaysOn asserts game.Level is 10 at the end, which
            // shows the level took.
            cSaveDataComponent_Player.GetInstance().GetSaveData().TrySetCurrentLevel(level);
            return Start();
        }

        /// <summary>Presses the button once its page has come in.</summary>
        static void Press(GameHost game, E button)
        {
            // Buttons come in with page transitions, so pressing at once could miss. The wait ends
            // as soon as the button can be found, and the Assert fails the test if it still can't
            // be pressed once the limit of 600 runs out.
            game.RunUntil(() => game.FindPressable(button) != null, 600);
            Assert.True(game.Press(button));
        }

        static void Play(GameHost game)
        {
            Press(game, E.TITLE_SCREEN_PLAY);
        }

        /// <summary>Starts a run from the title and lets every ball through.</summary>
        static void LoseRun(GameHost game)
        {
            Play(game);
            // No tap is made, so every ball passes and the run ends. The limit of 60 * 60 is far
            // above the 600 used for a page, because a whole lost run takes longer.
            game.RunUntil(() => game.State == S.GAMEOVER, 60 * 60);
            // The extra second lets the results page come in, so a caller can press
            // RESULTS_SCREEN_PLAY at once.
            game.Wait(1);
        }

        /// <summary>Hits balls until half the level is done, then lets them through until lives run out.</summary>
        static void PlayToContinue(GameHost game)
        {
            Play(game);
            game.RunUntil(() => game.State == S.PLAYING, 600);
            // At most 60 balls are played. The loop also stops as soon as the state leaves
            // RUN_STARTING and PLAYING, which is how reaching the continue screen ends it.
            for (int i = 0; i < 60 && (game.State == S.RUN_STARTING || game.State == S.PLAYING); ++i)
            {
                // This also stops on a change of state, so a finished run doesn't wait out the
                // limit for a ball that never comes.
                game.RunUntil(() => game.ProjectileInReticule() || game.State != S.PLAYING, 600);
                // Example: at 49% done the ball is tapped; from 50% on it is let through, so lives
                // run out only after half the level, when the Assert below expects the continue
                // screen.
                if (game.State == S.PLAYING && GameHost.Master.m_GameManager.m_LevelData.LevelPercentage() < 50f)
                {
                    game.Tap();
                }
                // Waiting for the ball to leave the reticule keeps the next pass from seeing the
                // same ball again and tapping it twice.
                game.RunUntil(() => !game.ProjectileInReticule(), 600);
            }
            Assert.Equal(S.CONTINUE_SCREEN, game.State);
            game.Wait(1);
        }

        static int RemoveAdsBalance()
        {
            // The remove-ads offers grant this item, so 0 means nothing was bought and 1 means the
            // purchase landed.
            return GameHost.Master.m_StoreManager.GetItemBalance("remove_adverts_01");
        }

        static void ResultsAgain(GameHost game)
        {
            // Going to settings and back brings the results page in again. Each showing turns the
            // results offer on by one, as the remove-ads test relies on.
            Press(game, E.SETTINGS_SCREEN_ENTER);
            Press(game, E.SETTINGS_SCREEN_LEAVE);
            game.RunUntil(() => game.FindPressable(E.RESULTS_SCREEN_PLAY) != null, 600);
        }

        static void LeaveCharacterSelect(GameHost game)
        {
            // Entering and cancelling character select returns to the title. The interstitials
            // test uses this as the moment the disable-ads popup is expected to come, or not.
            Press(game, E.CHARACTER_SELECT_ENTER);
            Press(game, E.CHARACTER_SELECT_LEAVE_CANCEL);
        }

        [Fact]
        public void ContinueByVideoRestoresLivesAndPlaysOn()
        {
            // Level 10 is asserted again at the end, to show the continued run keeps its level.
            GameHost game = StartPlayed(10);
            PlayToContinue(game);
            Assert.True(game.IsPageVisible(cPage.ePage.CONTINUE_SCREEN));
            // Lives are 0 on the continue screen; the video is what restores them.
            Assert.Equal(0, GameHost.Master.m_GameManager.m_RunData.m_nLives);

            Assert.True(game.Press(E.CONTINUE_WATCH_AD));
            Assert.True(Ads.IsActive());
            game.RunUntil(() => !Ads.IsActive(), 600);
            // Two frames let the reward land after the advert ends, before lives are read.
            game.Frames(2);
            Assert.Equal(GameHost.Master.m_TweakablesManager.m_nContinueWithLives, GameHost.Master.m_GameManager.m_RunData.m_nLives);
            // After the video the countdown shows while the state is still CONTINUE_SCREEN. Play
            // resumes only once the state moves on.
            Assert.True(GameHost.Master.m_JumbotronManager.IsCountdownShowing());
            Assert.Equal(S.CONTINUE_SCREEN, game.State);
            game.RunUntil(() => game.State != S.CONTINUE_SCREEN, 600);
            Assert.Equal(S.PLAYING, game.State);
            Assert.Equal(10, game.Level);
        }

        [Fact]
        public void UnavailableVideoShowsNativeAlertThenContinuePageTakesLeave()
        {
            // Remote data points at an empty folder for this test. With it, the game is expected
            // to have no continue video and to show the native "Video Unavailable" alert instead.
            string noData = Path.Combine(m_DataPath, "no-remote-data");
            Directory.CreateDirectory(noData);
            Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_PATH", noData);
            try
            {
                GameHost game = StartPlayed(10);
                PlayToContinue(game);

                Assert.True(game.Press(E.CONTINUE_WATCH_AD));
                Assert.True(RalsaTro.GetInstance().IsShowingNativeDialog());
                // AndroidDevice.Calls records the native calls, so the alert's text can be found
                // there.
                Assert.Contains(AndroidDevice.Calls, c => c.Contains("Video Unavailable"));
                // While the alert shows, pressing leave is accepted but the state stays
                // CONTINUE_SCREEN. The tap after it dismisses the alert, and only then does leave
                // reach GAMEOVER.
                Assert.True(game.Press(E.CONTINUE_LEAVE));
                Assert.Equal(S.CONTINUE_SCREEN, game.State);

                Assert.True(game.Tap());
                Assert.False(RalsaTro.GetInstance().IsShowingNativeDialog());
                Assert.True(game.IsPageVisible(cPage.ePage.CONTINUE_SCREEN));
                Assert.True(game.Press(E.CONTINUE_LEAVE));
                Assert.Equal(S.GAMEOVER, game.State);
            }
            finally
            {
                // Environment variables are process-wide, so this is cleared in finally to keep it
                // from reaching later tests.
                Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_PATH", null);
            }
        }

        [Fact]
        public void FreeCoinsVideoShowsOnceAdsPopupSeenAndPaysReward()
        {
            GameHost game = Start();
            game.Wait(3.5f);
            // Until the popup pref is set, the free-coins button is still absent after 3.5
            // seconds.
            Assert.Null(game.FindPressable(E.TITLE_SCREEN_FREE_COINS));

            // As the disable-ads popup marks it when it first shows.
            PlayerPrefs.SetInt("prefs_disable_ads_popup_seen", 1);
            // The button doesn't appear at once after the pref is set. These seconds give it time,
            // and Press below also waits for it.
            game.Wait(3.5f);
            int reward = Ads.GetRewardValueForLocation("FreeCoins");
            // The reward must be positive, or the coin check below would pass without any payout.
            Assert.True(reward > 0);
            // Two videos in a row check that the button and the reward work again after the first
            // one.
            for (int video = 0; video < 2; ++video)
            {
                int coins = game.Coins;
                Press(game, E.TITLE_SCREEN_FREE_COINS);
                Assert.True(Ads.IsActive());
                game.RunUntil(() => !Ads.IsActive(), 600);
                game.Wait(1);
                // Example: with 100 coins and a reward of 25, the balance must read 125 one second
                // after the advert closes.
                Assert.Equal(coins + reward, game.Coins);
                Assert.True(game.AtTitle());

                // The counter on the title catches up once the coins have flown in.
                game.Wait(3);
                Assert.Equal(game.Coins.ToString(), game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue"));
            }

            // While no video can be shown (another advert plays) the button fades out, and it comes back once one can.
            UnityEngine.UI.Button button = GameHost.Master.m_GameManager.m_FreeCoinsVideoAdsButton.GetComponentInChildren<UnityEngine.UI.Button>(true);
            // Each pass starts an interstitial whenever none plays, so adverts keep running until
            // the button turns non-interactable. The limit of 60 * 150 is much longer than
            // elsewhere to allow for this.
            game.RunUntil(() =>
            {
                if (!Ads.IsActive())
                {
                    Ads.ShowInterstitial("FreeCoins");
                }
                return !button.interactable;
            }, 60 * 150);
            Assert.False(button.interactable);
            game.RunUntil(() => !Ads.IsActive(), 600);
            // After the last advert ends, four seconds give the button time to come back.
            game.Wait(4);
            Assert.NotNull(game.FindPressable(E.TITLE_SCREEN_FREE_COINS));
        }

        [Fact]
        public void InterstitialsAfterRunCountThroughDisableAdsPopup()
        {
            GameHost game = StartPlayed();
            // Example: if this tweakable is 3, the first two lost runs go straight to the title
            // with no advert, and the third goes to SHOWING_ADS.
            int runs = GameHost.Master.m_TweakablesManager.m_nNumberOfRunsBeforeFirstInterstitial;
            for (int i = 1; i < runs; ++i)
            {
                LoseRun(game);
                Assert.True(game.Press(E.RESULTS_SCREEN_PLAY));
                Assert.Equal(S.TITLE_SCREEN, game.State);
                Assert.False(Ads.IsActive());
            }
            LoseRun(game);
            Assert.True(game.Press(E.RESULTS_SCREEN_PLAY));
            Assert.Equal(S.SHOWING_ADS, game.State);
            game.Wait(1);

            // Remove goes from the popup to the remove-ads page, and back returns to the popup,
            // not to the title.
            Assert.True(game.Press(E.WATCH_ADS_REMOVE));
            Assert.True(game.IsPageVisible(cPage.ePage.REMOVE_ADS_SCREEN));
            game.Wait(1);
            Assert.True(game.Press(E.REMOVE_ADS_BACK));
            Assert.True(game.IsPageVisible(cPage.ePage.DISABLE_ADS_SCREEN));
            game.Wait(1);
            // The popup's remove-ads purchase goes unpaid: it fails and the popup's buttons come back.
            Assert.True(game.Click("RemoveAdsPurchase"));
            game.Wait(2);
            Assert.Equal(0, RemoveAdsBalance());

            // No thanks: an interstitial, then on to the title; then none while its block time lasts.
            Press(game, E.WATCH_ADS_NO_THANKS);
            // RunUntil's result is compared with its limit, so this asserts that an interstitial
            // started before 120 ran out.
            Assert.True(game.RunUntil(() => Ads.IsActive(), 120) < 120);
            game.RunUntil(() => game.State == S.TITLE_SCREEN, 600);
            // A positive block time after the interstitial is why the next leave from character
            // select stays at the title.
            Assert.True(Ads.GetInterstitialBlockTime() > 0);
            LeaveCharacterSelect(game);
            Assert.Equal(S.TITLE_SCREEN, game.State);
            Assert.False(Ads.IsActive());

            // Once it has run out the popup comes again (its cool-down is a remote tweakable); its video blocks adverts.
            GameHost.Master.m_TweakablesManager.m_DisableAdsPopupTime = 0;
            // With the cool-down at 0, the popup can come as soon as the block time is over; 60 *
            // 70 is allowed for that to happen.
            game.RunUntil(() => Ads.GetInterstitialBlockTime() == 0, 60 * 70);
            game.Wait(1);
            LeaveCharacterSelect(game);
            Assert.Equal(S.SHOWING_ADS, game.State);
            game.Wait(1);
            Assert.True(game.Press(E.WATCH_ADS_WATCH_AD));
            game.RunUntil(() => game.State == S.TITLE_SCREEN, 600);
            // The popup's video sets the block time to the DisableAds reward times 60, compared
            // within 1, and adverts are off while it lasts.
            Assert.Equal(Ads.GetRewardForNonPremiumCurrency("DisableAds") * 60, Ads.GetInterstitialBlockTime(), 1f);
            Assert.False(GameHost.Master.ShouldShowAdverts());
        }

        [Fact]
        public void RemoveAdsOfferFailsUnpaidAndPaidGivesNoBatAndNoAdverts()
        {
            GameHost game = StartPlayed(1, true);
            // Adverts from the first run, as the remote tweakables may set it.
            GameHost.Master.m_TweakablesManager.m_nNumberOfRunsBeforeFirstInterstitial = 0;
            LoseRun(game);
            cSaveDataComponent_Player.cSaveDataPlayer player = GameHost.Master.m_SaveDataPlayer.GetSaveData();
            // The equipped bat is kept so the test can show the remove-ads purchase leaves it
            // alone.
            int bat = player.GetEquippedBat();

            // The offer turns each time the results page shows: the third is remove-ads.
            ResultsAgain(game);
            ResultsAgain(game);
            Assert.True(game.Press(E.RESULT_SCREEN_BUY_REMOVE_ADS));
            // While the purchase waits, the results play button is gone. Two seconds later the
            // unpaid purchase has failed, the offer button is back and adverts still show.
            Assert.Null(game.FindPressable(E.RESULTS_SCREEN_PLAY));
            game.Wait(2);
            Assert.Equal(0, RemoveAdsBalance());
            Assert.NotNull(game.FindPressable(E.RESULT_SCREEN_BUY_REMOVE_ADS));
            Assert.True(GameHost.Master.ShouldShowAdverts());

            // Round again past the special bat offer to remove-ads, and pay.
            for (int i = 0; i < 6; ++i)
            {
                ResultsAgain(game);
            }
            Assert.True(game.Press(E.RESULT_SCREEN_BUY_REMOVE_ADS));
            // The test expects true here, meaning a remove-ads purchase was waiting to be paid.
            Assert.True(SoomlaStore.CompleteMarketPurchase("remove_adverts_01"));
            game.Wait(1);
            Assert.Equal(1, RemoveAdsBalance());
            Assert.Equal(bat, player.GetEquippedBat());
            // Bat 0 is skipped. Every other bat must still be unowned, so no bat came with the
            // purchase.
            for (int i = 1; i < GameHost.Master.m_CollectionSetManager.m_Bats.Length; ++i)
            {
                Assert.False(player.IsBatOwned(i));
            }
            Assert.False(GameHost.Master.ShouldShowAdverts());
            // With adverts off, play from results goes straight to the title and no advert starts.
            Assert.True(game.Press(E.RESULTS_SCREEN_PLAY));
            Assert.Equal(S.TITLE_SCREEN, game.State);
            Assert.False(Ads.IsActive());
        }

        [Fact]
        public void ShouldShowAdvertsRules()
        {
            GameHost game = Start();
            cMasterManager master = GameHost.Master;
            // Each CommitStatsToSaveDataWithAchievements call counts as one more finished run.
            // Adverts stay off until the count reaches the tweakable.
            for (int i = 0; i < master.m_TweakablesManager.m_nNumberOfRunsBeforeFirstInterstitial; ++i)
            {
                Assert.False(master.ShouldShowAdverts());
                master.m_SaveDataStats.GetSaveData().CommitStatsToSaveDataWithAchievements();
            }
            Assert.True(master.ShouldShowAdverts());

            // A block time of 1 turns adverts off, and waiting 1.1 seconds outlasts it.
            Ads.SetInterstitialBlockTime(1);
            Assert.False(master.ShouldShowAdverts());
            game.Wait(1.1f);
            Assert.True(master.ShouldShowAdverts());

            // Owning remove_adverts_01 turns adverts off even once the run count and the block
            // time allow them.
            master.m_StoreManager.GiveItemForFree("remove_adverts_01", 1, "test", true);
            Assert.False(master.ShouldShowAdverts());
        }
    }
}
