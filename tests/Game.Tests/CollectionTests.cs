/*
 * Drives the collections screen through the host. Enter and Leave press its buttons and assert the
 * resulting state; Box looks up a set's container by enum value; FrameShown looks in the scene for
 * the stadium frame of a set. Each set is checked through its CollectionSet text, which lists the
 * three character states, the bat, the two balls and the button label. Purchases go through the
 * SoomlaStore used here: CompleteMarketPurchase answers paid, and without it the store answers
 * unpaid after MarketAnswerSeconds. A bought set only shows as owned after the title has been
 * passed, and an equipped set survives a restart.
 */
using Host;
using Soomla.Store;
using UnityEngine;
using Xunit;
using E = cButton.eButton;
using S = cCollectionSetManager.eCollectionSet;

namespace Game.Tests
{
    // The collections screen: its set containers, equipping, buying and unlocking sets, and its tutorial.
    public class CollectionTests : GameTest
    {
        /// <summary>
        /// Expected text of the JUNGLE set while it is locked. Used both after an unpaid purchase
        /// and right after a paid one, before the title has been passed.
        /// </summary>
        const string JungleLocked = "JUNGLE: locked locked locked, bat locked, balls locked locked, Buy";

        static cCollectionSetContainer Box(S set)
        {
            // Indexes the containers by the enum's integer value, so this depends on the container
            // array following the enum's order.
            return GameHost.Master.m_CollectionSetManager.m_CollectionSetContainers[(int)set];
        }

        static bool FrameShown(S set)
        {
            // Looks for an object named "Frame_" plus the set's enum name, for example
            // "Frame_JUNGLE". Unity's GameObject.Find only returns active objects, so a hidden
            // frame counts as not shown.
            return GameObject.Find("Frame_" + set) != null;
        }

        static void Enter(GameHost game)
        {
            Assert.True(game.Press(E.COLLECTION_SETS_ENTER));
            // The half-second wait lets the transition finish before the state and page are
            // checked.
            game.Wait(0.5f);
            Assert.Equal(cGameManager.eState.COLLECTION_SETS, game.State);
            Assert.True(game.IsPageVisible(cPage.ePage.COLLECTIONS_SCREEN));
        }

        static void Leave(GameHost game)
        {
            Assert.True(game.Press(E.COLLECTION_SETS_LEAVE));
            // RunUntil gives up after 600 frames without failing, so the next line asserts that
            // the title was actually reached.
            game.RunUntil(game.AtTitle, 600);
            Assert.True(game.AtTitle());
        }

        /// <summary>Buys JUNGLE on the collections screen, the app store answering paid.</summary>
        static void BuyJunglePaid(GameHost game)
        {
            Assert.True(game.Click("JUNGLESet/Buy"));
            // Makes the store answer the pending purchase as paid, and the balance check after the
            // wait confirms that the item was granted.
            Assert.True(SoomlaStore.CompleteMarketPurchase("collection_set_jungle"));
            game.Wait(0.5f);
            Assert.Equal(1, GameHost.Master.m_StoreManager.GetItemBalance("collection_set_jungle"));
        }

        [Fact]
        public void EnterShowsEachSetOwnedOrLockedWithItsButton()
        {
            GameHost game = Start();
            Enter(game);
            Assert.False(game.IsPageVisible(cPage.ePage.TITLE_SCREEN));
            Assert.Equal("DEFAULT: - owned -, bat owned, balls owned owned, Equipped", game.CollectionSet(S.DEFAULT));
            // Walks every set after DEFAULT up to NOT_SET, excluding it. This depends on the enum
            // listing DEFAULT first and ending with NOT_SET.
            for (S set = S.JUNGLE; set < S.NOT_SET; ++set)
            {
                // Concatenating the enum gives its name, so the expected text starts with "SNOW: "
                // for SNOW, for example.
                Assert.Equal(set + ": locked locked locked, bat locked, balls locked locked, Buy", game.CollectionSet(set));
            }
        }

        /// <summary>
        /// While a purchase is in progress, the other buy buttons and scrolling are disabled. An
        /// unanswered purchase grants nothing and gives them back.
        /// </summary>
        [Fact]
        public void BuyingASetUnpaidGrantsNothingAndGivesTheScreenBack()
        {
            GameHost game = Start();
            Enter(game);
            Assert.True(game.Click("JUNGLESet/Buy"));
            Assert.True(game.IsPageVisible(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN));
            Assert.False(Box(S.SNOW).m_BuyButtonComponent.interactable);
            Assert.False(GameHost.Master.m_CollectionSetManager.m_CollectionsAutoScroll.m_ScrollRect.enabled);

            // No CompleteMarketPurchase is made, so waiting past MarketAnswerSeconds lets the
            // store answer unpaid.
            game.Wait(SoomlaStore.MarketAnswerSeconds + 0.5f);
            Assert.False(game.IsPageVisible(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN));
            Assert.True(GameHost.Master.m_CollectionSetManager.m_CollectionsAutoScroll.m_ScrollRect.enabled);
            Assert.True(Box(S.SNOW).m_BuyButtonComponent.interactable);
            Assert.Equal(0, GameHost.Master.m_StoreManager.GetItemBalance("collection_set_jungle"));
            Leave(game);
            // Re-entering shows that the set is still locked, not just left unchanged on the open
            // screen.
            Enter(game);
            Assert.Equal(JungleLocked, game.CollectionSet(S.JUNGLE));
        }

        [Fact]
        public void APaidSetUnlocksOnTheNextTitleAndPlaysItsUnlock()
        {
            GameHost game = Start();
            Enter(game);
            BuyJunglePaid(game);
            // Even when paid, the set still shows as locked until the title is passed.
            Assert.Equal(JungleLocked, game.CollectionSet(S.JUNGLE));

            Leave(game);
            // Leaving to the title is what records the set as owned in the save data.
            Assert.True(GameHost.Master.m_SaveDataPlayer.GetSaveData().IsCollectionSetOwned(S.JUNGLE));
            Enter(game);
            Assert.Equal("JUNGLE: owned owned owned, bat owned, balls owned owned, Equip", game.CollectionSet(S.JUNGLE));
            // The unlock: the stadium animation, then the set's characters fidget.
            Assert.True(Box(S.JUNGLE).m_StadiumUnlockAnimation.isPlaying);
            int nFidget = Animator.StringToHash("Collection_Screen_Left_Fidget");
            Animator left = Box(S.JUNGLE).m_CharacterAnimators[0];
            // RunUntil returns the number of frames it ran, so a value under 120 means the fidget
            // state was reached before the limit.
            Assert.True(game.RunUntil(() => left.GetCurrentAnimatorStateInfo(0).shortNameHash == nFidget, 120) < 120);

            Leave(game);
            // DEFAULT's text shows one owned character ("- owned -") and JUNGLE's shows three,
            // giving 4 unlocked characters.
            Assert.Equal(4, GameHost.Master.m_CharacterManager.GetNumUnlockedCharacters());
            // The carousels show the set's bat (fifth) and first ball (third) as owned: a count, no price.
            Assert.True(game.Press(E.CHARACTER_SELECT_ENTER));
            game.Wait(1f);
            // Four steps right on the bats carousel reach the fifth bat, and two on the balls
            // carousel reach the third ball, each followed by a wait for the carousel to move.
            foreach (string arrow in new[] { "Bats/Right", "Bats/Right", "Bats/Right", "Bats/Right", "Balls/Right", "Balls/Right" })
            {
                Assert.True(game.Click(arrow));
                game.Wait(0.5f);
            }
            // Joins the page's Owned texts, in page order, with spaces.
            Assert.Equal("1/49 5/10 3/14", string.Join(" ", game.PageTexts(cPage.ePage.CHARACTER_SELECT_SCREEN).FindAll(t => t.Key == "Owned").ConvertAll(t => t.Value)));
            // An owned bat shows no purchase button.
            Assert.Null(game.FindPressable(E.CHARACTER_SELECT_PURCHASE_BAT));
        }

        /// <summary>
        /// Equipping swaps the stadium frame and the button labels and returns to the title without
        /// Leave being pressed. The choice is saved across a restart.
        /// </summary>
        [Fact]
        public void EquippingAnOwnedSetSavesItSwitchesTheStadiumAndReturnsToTitle()
        {
            GameHost game = Start();
            Assert.True(FrameShown(S.DEFAULT));
            Enter(game);
            BuyJunglePaid(game);
            Leave(game);
            Enter(game);
            Assert.True(game.Click("JUNGLESet/Equip"));
            // As soon as JUNGLE is equipped, DEFAULT's button goes back from Equipped to Equip.
            Assert.Equal("DEFAULT: - owned -, bat owned, balls owned owned, Equip", game.CollectionSet(S.DEFAULT));
            Assert.True(FrameShown(S.JUNGLE));
            Assert.False(FrameShown(S.DEFAULT));
            game.RunUntil(game.AtTitle, 600);
            Assert.True(game.AtTitle());
            Assert.False(game.IsPageVisible(cPage.ePage.COLLECTIONS_SCREEN));

            game = Start();
            Assert.True(FrameShown(S.JUNGLE));
            Enter(game);
            Assert.Equal("JUNGLE: owned owned owned, bat owned, balls owned owned, Equipped", game.CollectionSet(S.JUNGLE));
            Assert.True(game.Click("DEFAULTSet/Equip"));
            Assert.True(FrameShown(S.DEFAULT));
        }

        /// <summary>
        /// Buying a set's bat from character select shows the title tutorial. Entering collections
        /// then replaces it with the collection set tutorial, which scrolls to the set and is shown
        /// only once.
        /// </summary>
        [Fact]
        public void BuyingASetBatShowsTheCollectionSetTutorial()
        {
            GameHost game = Start();
            // The first free gift tops the coins up to a bat's price.
            Assert.True(game.Press(E.FREE_GIFT_ENTER));
            game.Wait(1f);
            game.Tap();
            game.Wait(3f);
            game.Tap();
            game.Wait(3f);
            Assert.True(game.Press(E.FREE_GIFT_LEAVE));
            game.RunUntil(game.AtTitle, 600);
            Assert.True(game.Coins >= 100);

            Assert.True(game.Press(E.CHARACTER_SELECT_ENTER));
            game.Wait(1f);
            // Four steps right land on JUNGLE's bat. Find then takes the first Name text ending in
            // "Bat".
            for (int i = 0; i < 4; ++i)
            {
                Assert.True(game.Click("Bats/Right"));
                game.Wait(0.5f);
            }
            Assert.Equal("#JUNGLEBat", game.PageTexts(cPage.ePage.CHARACTER_SELECT_SCREEN).Find(t => t.Key == "Name" && t.Value.EndsWith("Bat")).Value);
            Assert.True(game.Press(E.CHARACTER_SELECT_PURCHASE_BAT));
            game.Wait(3f);
            Assert.True(game.Press(E.CHARACTER_SELECT_LEAVE_ACCEPT));
            game.RunUntil(game.AtTitle, 600);
            Assert.True(game.IsPageVisible(cPage.ePage.TITLE_TUTORIAL_SCREEN));

            Enter(game);
            Assert.True(game.IsPageVisible(cPage.ePage.COLLECTION_SET_TUTORIAL_SCREEN));
            Assert.False(game.IsPageVisible(cPage.ePage.TITLE_TUTORIAL_SCREEN));
            // Only the bat is owned here: the set itself and its characters stay locked.
            Assert.Equal("JUNGLE: locked locked locked, bat owned, balls locked locked, Buy", game.CollectionSet(S.JUNGLE));
            UnityEngine.UI.ScrollRect scroll = GameHost.Master.m_CollectionSetManager.m_CollectionsAutoScroll.m_ScrollRect;
            game.Wait(2f);
            // After the automatic scroll settles, the position is 0.875 to three decimal places,
            // and scrolling stays disabled while the tutorial is up.
            Assert.Equal(0.875f, scroll.verticalNormalizedPosition, 3);
            Assert.False(scroll.enabled);

            Assert.True(game.Press(E.COLLECTIONS_SCREEN_TUTORIAL_CLOSE));
            game.Wait(0.5f);
            Assert.False(game.IsPageVisible(cPage.ePage.COLLECTION_SET_TUTORIAL_SCREEN));
            // Closing the tutorial gives scrolling back to the player.
            Assert.True(scroll.enabled);
            Leave(game);
            Assert.False(game.IsPageVisible(cPage.ePage.TITLE_TUTORIAL_SCREEN));
            Enter(game);
            // The collection set tutorial does not come back on a second visit.
            Assert.False(game.IsPageVisible(cPage.ePage.COLLECTION_SET_TUTORIAL_SCREEN));
        }

        [Fact]
        public void LeavingReturnsToTitle()
        {
            GameHost game = Start();
            Enter(game);
            Leave(game);
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
            Assert.False(game.IsPageVisible(cPage.ePage.COLLECTIONS_SCREEN));
            Assert.True(game.IsPageVisible(cPage.ePage.COIN_SCREEN));
            // Entering again shows that the screen can be reopened after a Leave.
            Enter(game);
        }
    }
}
