/*
 * Claims free gifts through the gift screen and checks the rewards, the wait between gifts, double
 * rewards and the reminder alarms scheduled on pause. OpenGift enters the gift, taps it open and
 * waits until the leave button exists and the coin counter matches the store. ClaimTwoGifts builds
 * on it to claim a coin gift and then a key gift, passing through the lockers. AlarmsSetOnPause
 * clears the device's recorded calls, pauses the app and parses the fire times of the alarms set
 * during that pause. The timing checks compare m_FreeGiftTimeIntervals against wall-clock time,
 * with small tolerances for frame timing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using ElneRex;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FreeGiftTests : GameTest
    {
        /// <summary>
        /// Read from GameHost.Master on every use, so after a restart it refers to the new game's
        /// gift manager.
        /// </summary>
        static cFreeGiftManager Gifts { get { return GameHost.Master.m_FreeGiftManager; } }

        // From the title: enter the gift, tap it open and wait until the prize has flown in and it may be left.
        static void OpenGift(GameHost game)
        {
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_ENTER));
            Assert.True(game.IsPageVisible(cPage.ePage.FREE_GIFT_SCREEN));
            game.Wait(1f);
            Assert.Equal("Tap to open", game.PageText(cPage.ePage.FREE_GIFT_SCREEN, "Reward"));
            game.Tap();
            game.RunUntil(() => game.FindPressable(cButton.eButton.FREE_GIFT_LEAVE) != null, 60 * 15);
            // Waits for the counter to catch up with the stored coins, so callers can compare the
            // two straight away.
            game.RunUntil(() => game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue") == game.Coins.ToString(), 60 * 5);
        }

        // Two gifts claimed (coins, then keys, which fill the meter and lead to the lockers), then back to the title.
        // Returns when the second was claimed (Unix ms).
        static long ClaimTwoGifts(GameHost game)
        {
            OpenGift(game);
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_LEAVE));
            game.RunUntil(game.AtTitle, 60 * 2);
            // One claimed gift is not yet enough for the notifications prompt.
            Assert.False(game.IsPageVisible(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN));
            OpenGift(game);
            // Taken after the gift has opened and before leaving. The reminder test allows 3000 ms
            // before and 1000 ms after this moment.
            long nClaimed = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_LEAVE));
            // Leaving after the key gift goes to the lockers instead of the title, so their
            // continue button is pressed to get back.
            game.RunUntil(() => game.FindPressable(cButton.eButton.LOCKERS_CONTINUE) != null, 60 * 3);
            Assert.True(game.Press(cButton.eButton.LOCKERS_CONTINUE));
            game.Wait(1f);
            return nClaimed;
        }

        // The device's alarms set while the game goes to the background: their fire times (Unix ms).
        static List<long> AlarmsSetOnPause()
        {
            // Clears earlier calls first so that only calls made during this pause are counted.
            AndroidDevice.Calls.Clear();
            Engine.ApplicationPause(true);
            List<long> fireTimes = new List<long>();
            foreach (string call in AndroidDevice.Calls)
            {
                if (call.Contains(".set(1, "))
                {
                    // Takes the second field of the call split on ", ". For example, "a.set(1,
                    // 5000, p)" gives "5000". The fire time is parsed with the invariant culture.
                    fireTimes.Add(long.Parse(call.Split(", ")[1], CultureInfo.InvariantCulture));
                }
            }
            return fireTimes;
        }

        [Fact]
        public void GiftsGiveCoinsThenKeysAndLeaveToTitleThenLockers()
        {
            GameHost game = Start();
            int nCoins = game.Coins;
            OpenGift(game);
            int nGiven = game.Coins - nCoins;
            // The first gift brings the total into the range 100 to 105, and the dialog reports
            // the same amount as the one the store gained.
            Assert.InRange(game.Coins, 100, 105);
            Assert.Equal(game.Coins.ToString(), game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue"));
            Assert.Equal("You got " + nGiven + " Gems!", game.PageText(cPage.ePage.FREE_GIFT_SCREEN, "Reward"));
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_LEAVE));
            game.RunUntil(game.AtTitle, 60 * 2);
            Assert.True(game.AtTitle());

            OpenGift(game);
            int nMaxKeys = GameHost.Master.m_TweakablesManager.m_nMaxStarCount;
            // The second gift gives exactly m_nMaxStarCount keys, which fills the meter and sends
            // the player to the lockers.
            Assert.Equal(nMaxKeys, game.Keys);
            Assert.Equal("You got " + nMaxKeys + " Locker Keys!", game.PageText(cPage.ePage.FREE_GIFT_SCREEN, "Reward"));
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_LEAVE));
            Assert.True(game.IsPageVisible(cPage.ePage.LOCKER_SCREEN));
            Assert.False(game.IsPageVisible(cPage.ePage.TITLE_SCREEN));
        }

        [Fact]
        public void NextGiftIsReadyOnlyWhenItsIntervalHasPassed()
        {
            GameHost game = Start();
            Assert.True(game.FreeGiftReady());
            // Shortens the first interval to 4 seconds so the test can wait it out.
            Gifts.m_FreeGiftTimeIntervals[0] = 4; // as the remote tweakable freeGiftInterval_0 would
            OpenGift(game);
            Assert.False(game.FreeGiftReady());
            int nLeft = Gifts.GetTimeTillNextFreeGift(false);
            game.Wait(2f);
            Assert.False(game.FreeGiftReady());
            // After a 2-second wait the remaining time has dropped by 1 to 3 seconds. For example,
            // with nLeft = 4 the value is expected between 1 and 3.
            Assert.InRange(Gifts.GetTimeTillNextFreeGift(false), nLeft - 3, nLeft - 1);
            // Waiting the full nLeft seconds on top of the 2 already waited covers what was left,
            // so the gift must be ready.
            game.Wait(nLeft);
            Assert.True(game.FreeGiftReady());
        }

        [Fact]
        public void TimerCountsFromTheClaimAcrossARestart()
        {
            GameHost game = Start();
            OpenGift(game);
            Stopwatch sinceClaim = Stopwatch.StartNew();

            game = Start();
            Assert.False(game.FreeGiftReady());
            int nInterval = Gifts.m_FreeGiftTimeIntervals[0];
            // The remaining time allows for the seconds elapsed since the claim plus 2 of slack.
            // For example, with an interval of 600 and 5 seconds elapsed, it must lie between 593
            // and 600.
            Assert.InRange(Gifts.GetTimeTillNextFreeGift(false), nInterval - (int)sinceClaim.Elapsed.TotalSeconds - 2, nInterval);
        }

        [Fact]
        public void DoubleRewardDoublesTheCoinsAndRecordsTheGiftOnce()
        {
            GameHost game = Start();
            int nCoins = game.Coins;
            OpenGift(game);
            int nGiven = game.Coins - nCoins;
            Assert.Equal(nGiven, Gifts.m_nLastRewardAmount);

            // Doubling goes through the video loading screen, then adds the same amount again.
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_DOUBLE_REWARD));
            Assert.True(game.IsPageVisible(cPage.ePage.VIDEO_LOADING_SCREEN));
            game.RunUntil(() => game.FindPressable(cButton.eButton.FREE_GIFT_LEAVE) != null, 60 * 15);
            game.RunUntil(() => game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue") == game.Coins.ToString(), 60 * 5);
            // The store ends with the gift counted twice, and m_nLastRewardAmount reports the
            // doubled amount.
            Assert.Equal(nCoins + 2 * nGiven, game.Coins);
            Assert.Equal(2 * nGiven, Gifts.m_nLastRewardAmount);
            Assert.Equal(game.Coins.ToString(), game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue"));
            Assert.Null(game.FindPressable(cButton.eButton.FREE_GIFT_DOUBLE_REWARD));

            // Doubling is not counted as a second gift: the received count stays at 1, and the
            // timer still runs from the original claim.
            Assert.Equal(1, GameHost.Master.m_SaveDataPlayer.GetSaveData().GetFreeGiftReceivedCount());
            Assert.InRange(Gifts.GetTimeTillNextFreeGift(true), 1, Gifts.m_FreeGiftTimeIntervals[0]);
        }

        [Fact]
        public void AllowNotificationsPromptAfterTwoGiftsAndLaterSchedulesNothing()
        {
            GameHost game = Start();
            ClaimTwoGifts(game);
            Assert.True(game.IsPageVisible(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN));
            Assert.True(game.IsPageVisible(cPage.ePage.TITLE_SCREEN));
            Assert.True(game.Press(cButton.eButton.ALLOW_NOTIFICATIONS_LATER));
            game.Wait(1f);
            Assert.True(game.AtTitle());
            Assert.False(game.IsPageVisible(cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN));
            // Choosing Later means that pausing sets no alarms.
            Assert.Empty(AlarmsSetOnPause());
        }

        [Fact]
        public void PauseSchedulesTheGiftReminderWhenNotificationsAllowed()
        {
            GameHost game = Start();
            long nClaimed = ClaimTwoGifts(game);
            Assert.True(game.Press(cButton.eButton.ALLOW_NOTIFICATIONS_OK));
            game.Wait(1f);
            Assert.True(game.AtTitle());

            List<long> fireTimes = AlarmsSetOnPause();
            Assert.Equal(2, fireTimes.Count);
            // The first alarm fires when the third gift becomes ready: the claim time plus
            // m_FreeGiftTimeIntervals[1] seconds, converted to milliseconds.
            long nReady = nClaimed + Gifts.m_FreeGiftTimeIntervals[1] * 1000L;
            Assert.InRange(fireTimes[0], nReady - 3000, nReady + 1000);
            // The second alarm comes 10800 × 1000 = 10,800,000 ms after the first, give or take
            // 100 ms.
            Assert.InRange(fireTimes[1] - fireTimes[0], 10800 * 1000L - 100, 10800 * 1000L + 100);
            List<string> texts = new List<string>();
            // Builds the putExtra suffix expected for each notification option's translated
            // message.
            foreach (string term in GameHost.Master.m_NotificationManager.GetComponent<cLocalNotificationFreeGift>().m_NotificationOptions)
            {
                texts.Add(".putExtra(, " + cUserNotificationManager.GetInstance().GetTranslatedMessage(term) + ")");
            }
            // Exactly two recorded calls carry one of those messages, one for each alarm.
            Assert.Equal(2, AndroidDevice.Calls.FindAll(call => texts.Exists(call.EndsWith)).Count);
        }
    }
}
