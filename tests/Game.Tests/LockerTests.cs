/*
 * Drives the locker bonus game end to end through the test host. A save is given a full key meter
 * and the game is restarted. The free gift is then opened and left, and the locker screen that
 * follows is played by tapping cards at their projected screen positions. Key counts, owned
 * characters, page visibility and header text are read back after each step. The forced-outcome
 * check is called directly on the locker manager, with the saved stats raised in between.
 */
using Host;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LockerTests : GameTest
    {
        /// <summary>
        /// Store item id under which the keys are given before the second start.
        /// </summary>
        const string KEYS = "currency_locker_keys";

        // A player whose key meter is full: the keys are in the store when the game starts.
        GameHost StartWithFullKeyMeter()
        {
            // The first start brings up the managers and the store so the balance can be given.
            // The second start boots the game again with that balance already in place.
            Start();
            StoreInventory.GiveItem(KEYS, GameHost.Master.m_TweakablesManager.m_nMaxStarCount);
            return Start();
        }

        /// <summary>
        /// The full meter size comes from the tweakables, so the key assertions follow whatever
        /// maximum is configured.
        /// </summary>
        static int MaxKeys { get { return GameHost.Master.m_TweakablesManager.m_nMaxStarCount; } }

        static GameHost EnterLockersFromFreeGift(GameHost game)
        {
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_ENTER));
            // The leave button may appear within this bound. If it doesn't, the loop below taps
            // every half second, at most 20 times, until it does.
            game.RunUntil(() => game.FindPressable(cButton.eButton.FREE_GIFT_LEAVE) != null, 60 * 20);
            for (int i = 0; i < 20 && game.FindPressable(cButton.eButton.FREE_GIFT_LEAVE) == null; ++i)
            {
                game.Tap();
                game.Wait(0.5f);
            }
            // The pause lets the gift screen settle before leave is pressed. With a full meter,
            // that press hands over to the lockers.
            game.Wait(3f);
            Assert.True(game.Press(cButton.eButton.FREE_GIFT_LEAVE));
            game.Wait(1f);
            return game;
        }

        static int OwnedCharacters()
        {
            int owned = 0;
            foreach (cCharacterManager.cCharacterItem item in GameHost.Master.m_CharacterManager.m_Characters)
            {
                // A character counts as owned when its store balance is positive, so a win shows
                // up as this count rising by one.
                owned += GameHost.Master.m_StoreManager.GetItemBalance(item.m_SoomlaID) > 0 ? 1 : 0;
            }
            return owned;
        }

        static cLocker[] Lockers { get { return GameHost.Master.m_LockerManager.m_Lockers; } }

        // Cards are dealt, shown and shuffled before they can be picked.
        static void WaitForChoice(GameHost game)
        {
            game.Wait(12f);
        }

        static void PickCard(GameHost game, int i)
        {
            // Projects the locker's world position through the UI camera to screen pixels and taps
            // there, so the pick goes through the same input path as a finger.
            Vector3 p = GameHost.Master.m_UIManager.m_UICamera.WorldToScreenPoint(Lockers[i].transform.position);
            game.Tap(p.x, p.y);
            game.Wait(2f);
        }

        [Fact]
        public void FullKeyMeterOpensLockersAfterFreeGift()
        {
            GameHost game = EnterLockersFromFreeGift(StartWithFullKeyMeter());
            Assert.True(game.IsPageVisible(cPage.ePage.LOCKER_SCREEN));
            Assert.False(game.IsPageVisible(cPage.ePage.TITLE_SCREEN));
        }

        [Fact]
        public void FirstRoundPicksThreeCardsAndWinsACharacter()
        {
            GameHost game = EnterLockersFromFreeGift(StartWithFullKeyMeter());
            int owned = OwnedCharacters();
            WaitForChoice(game);
            PickCard(game, 0);
            // Each pick spends a third of the meter, with integer division. With a maximum of 9
            // keys, one pick leaves 9 * 2 / 3 = 6.
            Assert.Equal(MaxKeys * 2 / 3, game.Keys);
            PickCard(game, 1);
            PickCard(game, 2);
            game.Wait(2f);

            // The third pick empties the meter, and a first game wins a character whose name the
            // won page shows.
            Assert.Equal(0, game.Keys);
            Assert.Equal(owned + 1, OwnedCharacters());
            Assert.True(game.IsPageVisible(cPage.ePage.CHARACTER_WON_SCREEN));
            Assert.Equal(GameHost.Master.m_CharacterManager.GetCharacterName(GameHost.Master.m_CharacterManager.GetLastAwardedCharacter().m_SoomlaID),
                game.PageText(cPage.ePage.CHARACTER_WON_SCREEN, "CharacterName"));

            Assert.True(game.Press(cButton.eButton.SHARE_CHARACTER_LEAVE));
            game.Wait(2f);
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
        }

        [Fact]
        public void LostRoundWatchesVideoForOneMorePick()
        {
            GameHost game = StartWithFullKeyMeter();
            // Not the first locker game, so the outcome is left to the cards picked.
            GameHost.Master.m_SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_PLAYED, 1);
            GameHost.Master.m_SaveDataStats.CommitStatsToSaveData();
            EnterLockersFromFreeGift(game);
            WaitForChoice(game);
            int other = 1;
            while (Lockers[other].GetContent() == Lockers[0].GetContent()) ++other;
            int same = 1;
            while (same == other || Lockers[same].GetContent() != Lockers[0].GetContent()) ++same;
            PickCard(game, 0);
            PickCard(game, same);
            PickCard(game, other);
            Assert.Equal(I2.Loc.ScriptLocalization.UI_LockerScreen.TitleUnlucky, game.PageText(cPage.ePage.LOCKER_SCREEN, "Header"));
            Assert.Equal(0, game.Keys);

            // The video gives back one pick, a third of the meter. With 9 keys, that is 9 / 3 = 3.
            Assert.True(game.Press(cButton.eButton.LOCKERS_WATCH_AD));
            game.Wait(5f);
            Assert.Equal("Select 1 more", game.PageText(cPage.ePage.LOCKER_SCREEN, "Header"));
            Assert.Equal(MaxKeys / 3, game.Keys);

            Assert.True(game.Press(cButton.eButton.LOCKERS_CONTINUE));
            game.Wait(2f);
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
            Assert.False(game.IsPageVisible(cPage.ePage.LOCKER_SCREEN));
        }

        [Fact]
        public void OutcomeIsForcedOnTheFirstGameAndAfterEnoughLosses()
        {
            EnterLockersFromFreeGift(StartWithFullKeyMeter());
            cLockerManager lockers = GameHost.Master.m_LockerManager;
            cSaveDataComponent_Stats stats = GameHost.Master.m_SaveDataStats;
            // On a fresh save this is the first locker game, so the outcome is forced.
            Assert.True(lockers.ShouldCheat());

            stats.CommitStatsToSaveData();
            int threshold = GameHost.Master.m_TweakablesManager.m_NumberOfLockerLossesToCheat;
            // After the commit, the since-win count is raised to one short of the tweakable
            // threshold and then to it. With a threshold of 4, three losses leave the check false
            // and the fourth turns it true.
            stats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_SINCE_WIN, threshold - 1);
            Assert.False(lockers.ShouldCheat());
            stats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LOCKER_GAMES_SINCE_WIN, 1);
            Assert.True(lockers.ShouldCheat());
        }
    }
}
