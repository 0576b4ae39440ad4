/*
 * Tests the prompts and services around the title and results screens: the rate request, a remote
 * message, remote tweakables, analytics logging and sharing. Each test gets its own temporary
 * remote data folder, named through an environment variable that the constructor sets and disposal
 * restores. XML or JSON written there is what the game reads at its next start. Runs are played by
 * tapping as a ball enters the reticule. Outcomes are checked through page texts, game state,
 * coins, opened addresses and captured debug log lines.
 */
using System;
using System.IO;
using Host;
using I2.Loc;
using Soomla.Store;
using UnityEngine;
using Xunit;
using E = cButton.eButton;

namespace Game.Tests
{
    // The remote data folder is one of the test's own (GAME_REMOTE_DATA_PATH), put back afterwards.
    public class PromptTests : GameTest, IDisposable
    {
        const string REMOTE = "GAME_REMOTE_DATA_PATH";
        /// <summary>
        /// Field initializers run before the constructor body, so the caller's value is captured
        /// before it is overwritten. A null value is restored by removing the variable.
        /// </summary>
        readonly string m_OldRemote = Environment.GetEnvironmentVariable(REMOTE);
        /// <summary>
        /// A fresh GUID per instance keeps each test's remote files apart from any other run's.
        /// </summary>
        readonly string m_Remote = Path.Combine(Path.GetTempPath(), "game-remote-" + Guid.NewGuid().ToString("N"));

        public PromptTests()
        {
            Directory.CreateDirectory(m_Remote);
            Environment.SetEnvironmentVariable(REMOTE, m_Remote);
        }

        void IDisposable.Dispose()
        {
            // Runs the shared teardown first, then restores the variable and deletes the folder
            // with everything written into it, including screenshots.
            Dispose();
            Environment.SetEnvironmentVariable(REMOTE, m_OldRemote);
            Directory.Delete(m_Remote, true);
        }

        void Remote(string file, string text)
        {
            // Overwrites any earlier file of the same name, so a test can replace remote data
            // between starts.
            File.WriteAllText(Path.Combine(m_Remote, file), text);
        }

        GameHost StartPastTutorial()
        {
            Application.SetPersistentDataPath(m_DataPath);
            // Marking the batting tutorial as done before the start skips it, so runs go straight
            // to play.
            PlayerPrefs.SetInt("prefs_tutorial_batting", 1);
            PlayerPrefs.Save();
            return Start();
        }

        // From the title: hits the first `hits` balls that reach the reticule, misses the rest, and stops at the results.
        static void PlayRun(GameHost game, int hits)
        {
            Assert.True(game.Press(E.TITLE_SCREEN_PLAY));
            bool bWasIn = false;
            game.RunUntil(() =>
            {
                bool bIn = game.ProjectileInReticule();
                // Only the step where a ball newly enters the reticule counts, so each ball is
                // tapped at most once. The post-decrement taps the first `hits` entries: with hits
                // = 2, the first two balls are tapped and 0 > 0 stops the third.
                if (bIn && !bWasIn && hits-- > 0)
                {
                    game.Tap();
                }
                bWasIn = bIn;
                // The wait is bounded at 60 * 90 steps. If the results never show, a later press
                // fails.
                return game.FindPressable(E.RESULTS_SCREEN_PLAY) != null;
            }, 60 * 90);
        }

        static void ToTitle(GameHost game)
        {
            Assert.True(game.Press(E.RESULTS_SCREEN_PLAY));
            game.Wait(2f);
        }

        static bool Logged(string line)
        {
            return Debug.Lines.Exists(l => l.StartsWith(line));
        }

        [Fact]
        public void RateMeIsOfferedAfterAGoodRunAndPaysWhenRated()
        {
            // Each rate threshold is set to 1, so a single qualifying run in the first boot is
            // enough to be asked.
            Remote("tweakables.xml", "<tweakables><rateMeBootAppTimes>1</rateMeBootAppTimes><numberOfRunsForRateMe>1</numberOfRunsForRateMe><rateMeGamesWithinSession>1</rateMeGamesWithinSession></tweakables>");
            GameHost game = StartPastTutorial();
            int nCoins = game.Coins;

            PlayRun(game, 1);   // level 1 complete: a good moment
            ToTitle(game);
            Assert.Equal(cGameManager.eState.RATE_ME_SCREEN_TITLE, game.State);
            // Later closes the prompt without opening any address or paying coins.
            Assert.True(game.Press(E.RATE_ME_SCREEN_LATER));
            game.Wait(2f);
            Assert.False(game.IsPageVisible(cPage.ePage.RATE_ME_SCREEN));
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
            Assert.Empty(Application.OpenedURLs);
            Assert.Equal(nCoins, game.Coins);

            PlayRun(game, 0);   // no good moment: not asked
            ToTitle(game);
            Assert.False(game.IsPageVisible(cPage.ePage.RATE_ME_SCREEN));

            PlayRun(game, 2);   // a new best
            ToTitle(game);
            Assert.True(game.IsPageVisible(cPage.ePage.RATE_ME_SCREEN));
            // The reward isn't paid at the press; it arrives only after the wait below.
            Assert.True(game.Press(E.RATE_ME_SCREEN_OK));
            Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Application.OpenedURLs);
            Assert.Equal(nCoins, game.Coins);
            game.Wait(3f);
            Assert.False(game.IsPageVisible(cPage.ePage.RATE_ME_SCREEN));
            Assert.Equal(nCoins + GameHost.Master.m_TweakablesManager.m_RateMeRewardAmount, game.Coins);
        }

        [Fact]
        public void RemoteMessageShowsOnceAndOpensItsAddress()
        {
            Remote("ffmessage.xml", "<ffmessage><title>News</title><message>A new game</message><url>https://example.com/new</url></ffmessage>");
            GameHost game = Start();
            // The message is read from the remote file at start and shown before the title can be
            // used.
            Assert.Equal("News", game.PageText(cPage.ePage.ELNEREX_MESSAGE_SCREEN, "MessageTitle"));
            Assert.Equal("A new game", game.PageText(cPage.ePage.ELNEREX_MESSAGE_SCREEN, "MessageBody"));
            Assert.True(game.Press(E.FF_MESSAGE_OK));
            game.Wait(1f);
            Assert.Equal(new[] { "https://example.com/new" }, Application.OpenedURLs);
            Assert.False(game.IsPageVisible(cPage.ePage.ELNEREX_MESSAGE_SCREEN));
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);

            // Restarting with the same file doesn't show the message again: each message is shown
            // once.
            game = Start();
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
            Assert.False(game.IsPageVisible(cPage.ePage.ELNEREX_MESSAGE_SCREEN));

            // A new message without an address: one button, which only closes it.
            Remote("ffmessage.xml", "<ffmessage><title>Hello</title><message>Thanks for playing</message></ffmessage>");
            game = Start();
            Assert.Equal("Hello", game.PageText(cPage.ePage.ELNEREX_MESSAGE_SCREEN, "MessageTitle"));
            // Without an address the OK button isn't pressable at all; only close is.
            Assert.Null(game.FindPressable(E.FF_MESSAGE_OK));
            Assert.True(game.Press(E.FF_MESSAGE_CLOSE));
            game.Wait(1f);
            Assert.Empty(Application.OpenedURLs);
            Assert.False(game.IsPageVisible(cPage.ePage.ELNEREX_MESSAGE_SCREEN));
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
        }

        [Fact]
        public void RemoteTweakablesOverrideTheDefaults()
        {
            Remote("tweakables.xml", "<tweakables><batPrice>250</batPrice><homerunReticuleSizes>0.3|0.45</homerunReticuleSizes><reticuleSlowdown>1|0.5</reticuleSlowdown>"
                + "<waveMinQuantities>1|2|20|6</waveMinQuantities><freeGiftInterval_0>120</freeGiftInterval_0><freeGiftItem_0>2|10|20</freeGiftItem_0></tweakables>");
            // A device whose locale writes numbers with a decimal comma.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // The data writes numbers with a decimal point. They must still read as 0.3 and 0.45
            // while the current culture expects a comma.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
            try
            {
                Start();
            }
            finally
            {
                // Restored in finally so a failed start doesn't leave the culture changed for
                // later tests. The values asserted below were already read during the start.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
            cMasterManager m = GameHost.Master;
            // Pipe lists are read as pairs where the asserts show it. The four numbers of
            // waveMinQuantities make two entries, the second holding 6. The gift item's 10 and 20
            // become its amount range.
            Assert.Equal(0.5f, m.m_DifficultyManager.m_TimescaleOnReticuleEnter[0].m_fTimescale);
            Assert.Equal(250, m.m_TweakablesManager.m_BatPrice);
            Assert.Equal(100, m.m_TweakablesManager.m_BallPrice);   // not in the data
            Assert.Equal(new[] { 0.3f, 0.45f }, m.m_DifficultyManager.m_HomerunRadiusSizes);
            Assert.Equal(2, m.m_DifficultyManager.m_WaveQuantitiesCurve_Min.Count);
            Assert.Equal(6, m.m_DifficultyManager.m_WaveQuantitiesCurve_Min[1].m_nQuantity);
            Assert.Equal(120, m.m_FreeGiftManager.m_FreeGiftTimeIntervals[0]);
            Assert.Equal(10, m.m_FreeGiftManager.m_FreeGiftItems[0].m_AmountMin);
            Assert.Equal(20, m.m_FreeGiftManager.m_FreeGiftItems[0].m_AmountMax);
        }

        [Fact]
        public void AnalyticsLogsTheGamesEvents()
        {
            // The ads configuration copied next to the test assembly is placed in the remote
            // folder, so the game reads it at start.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "RemoteData", "ads.json"), Path.Combine(m_Remote, "ads.json"));
            GameHost game = StartPastTutorial();
            Assert.True(Logged("Analytics LogEvent: FTUE {Stage = FINISHED_LOADING"));
            // A second manager, as when a scene holding one loads again, is destroyed and adds no play time.
            new GameObject("AnalyticsManager").AddComponent<cAnalyticsManager>();
            Assert.InRange(long.Parse(PlayerPrefs.GetString("PLAY_TIME", "0")), 0, 60);

            Assert.True(game.Press(E.FREE_GIFT_ENTER));
            // The double-reward button appears only after some taps through the gift. Twenty
            // tries, half a second apart, bound the wait.
            for (int i = 0; i < 20 && game.FindPressable(E.FREE_GIFT_DOUBLE_REWARD) == null; ++i)
            {
                game.Tap();
                game.Wait(0.5f);
            }
            Assert.True(game.Press(E.FREE_GIFT_DOUBLE_REWARD));
            game.Wait(4f);
            Assert.True(Logged("Analytics LogEvent: Video Watched {Location = "));
            game.RunUntil(() => game.FindPressable(E.FREE_GIFT_LEAVE) != null, 60 * 10);
            Assert.True(game.Press(E.FREE_GIFT_LEAVE));
            // The free gift event is logged on leaving and records that the video was watched.
            Assert.Contains(Debug.Lines, l => l.StartsWith("Analytics Flurry: Free gift") && l.EndsWith("Watched Video = YES}"));

            game.Wait(2f);
            PlayRun(game, 0);
            Assert.True(Logged("Analytics Flurry: Results {Difficulty = 0, Video = 0, Coins = 0, Balls Hit = 0"));

            // Nothing completes this first purchase, so verification logs both a start and a
            // cancel.
            Assert.True(game.Press(E.RESULT_SCREEN_BUY_CHARACTER));
            game.Wait(2f);
            Assert.True(Logged("Analytics LogEvent: Purchase Verification {Type = STARTED"));
            Assert.True(Logged("Analytics LogEvent: Purchase Verification {Type = CANCELLED"));

            Assert.True(game.Press(E.RESULT_SCREEN_BUY_CHARACTER));
            // Completes the pending store purchase for whichever character was offered. The assert
            // holds as soon as any character's purchase completes.
            Assert.Contains(GameHost.Master.m_CharacterManager.m_Characters, c => SoomlaStore.CompleteMarketPurchase(c.m_SoomlaID));
            Assert.True(Logged("Analytics LogEvent: Purchase Verification {Type = COMPLETED"));
            Assert.True(Logged("Analytics Flurry: In-App Purchase {Type = "));
        }

        [Fact]
        public void SharingSendsTheScreenshotWithItsText()
        {
            GameHost game = StartPastTutorial();
            // Answers the native path query with the temporary folder. The screenshot is then
            // written where the test can check it, and disposal deletes it.
            AndroidDevice.Answer("getPath", m_Remote);
            PlayRun(game, 0);
            Assert.True(game.Press(E.GAME_RESULT_SHARE));
            game.Wait(0.5f);
            // The intent call carries the localized score text as its extra.
            Assert.Contains("android.content.Intent.putExtra(, " + ScriptLocalization.Sharing.ShareScore + ")", AndroidDevice.Calls);
            Assert.True(File.Exists(Path.Combine(m_Remote, "images", "screenshot_image.png")));

            // The character offered on the results, bought: the won page shares it.
            Assert.True(game.Press(E.RESULT_SCREEN_BUY_CHARACTER));
            // Buying the offered character leads to the character won page, whose share uses the
            // character text instead.
            Assert.Contains(GameHost.Master.m_CharacterManager.m_Characters, c => SoomlaStore.CompleteMarketPurchase(c.m_SoomlaID));
            game.Wait(2f);
            Assert.True(game.Press(E.SHARE_CHARACTER_SHARE));
            game.Wait(0.5f);
            Assert.Contains("android.content.Intent.putExtra(, " + ScriptLocalization.Sharing.ShareCharacter + ")", AndroidDevice.Calls);
        }
    }
}
