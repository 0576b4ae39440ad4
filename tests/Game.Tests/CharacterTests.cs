/*
 * Each test starts a game through GameTest, enters the screen with Enter and steers the carousels
 * by clicking or dragging named objects. It reads back what the screen shows with Shown, and reads
 * store balances and save data through GameHost.Master. Screen and Save look up the live objects
 * on each access, so they follow a new Start. Store purchases are paid only when
 * CompleteMarketPurchase is called. Otherwise they fail after SoomlaStore.MarketAnswerSeconds and
 * grant nothing. Several tests call Start again at the end to check that purchases and equips were
 * saved.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Soomla.Store;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The customisation screen as a player uses it: browse the three carousels, buy with coins or
    // through the app store stand-in, equip and accept.
    public class CharacterTests : GameTest
    {
        /// <summary>
        /// Both read through GameHost.Master on every access, so after a second Start they reach
        /// the new game's screen and save data, not the old ones.
        /// </summary>
        static cCharacterSelectScreen Screen { get { return GameHost.Master.m_GameManager.m_CharacterSelectScreen; } }
        static cSaveDataComponent_Player.cSaveDataPlayer Save { get { return GameHost.Master.m_SaveDataPlayer.GetSaveData(); } }

        /// <summary>The text the carousel shows on its object of that name; null when hidden.</summary>
        static string Shown(cCharacterSelection carousel, string name)
        {
            // Passing false leaves out inactive objects, so a hidden label gives null. If several
            // share the name, the first one found wins.
            foreach (TMP_Text text in carousel.GetComponentsInChildren<TMP_Text>(false))
            {
                if (text.gameObject.name == name)
                {
                    return text.text;
                }
            }
            return null;
        }

        /// <summary>The id of the character the batter in the stadium wears, and its bat's name.</summary>
        static string Batter()
        {
            // The batter is the first child of the player manager. The result joins its character
            // object's name and the name of the bat holder's first child, for example
            // "character_default(Clone) #Wooden(Clone)".
            cCharacterSetup setup = GameHost.Master.m_PlayerManager.transform.GetChild(0).GetComponentInChildren<cCharacterSetup>();
            return setup.name + " " + setup.m_BatHolder.transform.GetChild(0).name;
        }

        /// <summary>A start with that many coins more in the store (the coin display reads the store at start).</summary>
        GameHost StartWithCoins(int nCoins)
        {
            // The first Start only brings up a store to give the coins to. The game returned is
            // the second one, which shows them.
            Start();
            GameHost.Master.m_StoreManager.GiveItemForFree("currency_coins", nCoins, "test", true);
            return Start();
        }

        /// <summary>The character is owned and equipped in the store.</summary>
        static void AssertOwnsAndWears(string id)
        {
            Assert.Equal(1, GameHost.Master.m_StoreManager.GetItemBalance(id));
            // "Characters" is the store category whose equipped item is the worn character.
            Assert.Equal(id, GameHost.Master.m_StoreManager.GetEquippedItem("Characters"));
        }

        static GameHost Enter(GameHost game)
        {
            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_ENTER));
            // Half a second lets the screen come in before its buttons are used.
            game.Wait(0.5f);
            return game;
        }

        [Fact]
        public void StarterCharacterIsOwnedAndEquippedOnFirstStart()
        {
            GameHost game = Start();
            AssertOwnsAndWears("character_default");
            Assert.Equal("character_default(Clone) #Wooden(Clone)", Batter());

            Enter(game);
            Assert.Equal("#Rookie", Shown(Screen.m_CharacterSelection, "Name"));
            // Only the starter is owned, so Owned reads 1 over the total number of characters.
            Assert.Equal("1/" + GameHost.Master.m_CharacterManager.m_Characters.Length, Shown(Screen.m_CharacterSelection, "Owned"));
        }

        [Fact]
        public void BrowseShowsNameOwnershipAndPrice()
        {
            GameHost game = Enter(Start());
            cCharacterSelectScreen screen = Screen;

            // One step right reaches Baltimore, which is bought with money. Its Owned label is
            // empty, and its price is the store's cost text, starting with a dollar sign.
            Assert.True(game.Click("Characters/Right"));
            game.Wait(1f);
            Assert.Equal("#Baltimore", Shown(screen.m_CharacterSelection, "Name"));
            Assert.Equal("", Shown(screen.m_CharacterSelection, "Owned"));
            Assert.Equal(GameHost.Master.m_StoreManager.GetItemCost("character_baltimore"), Shown(screen.m_CharacterSelection, "Price"));
            Assert.StartsWith("$", Shown(screen.m_CharacterSelection, "Price"));

            // Three steps right on the bats reach Metal, priced at 100 coins, with its coin
            // purchase button.
            game.Click("Bats/Right");
            game.Click("Bats/Right");
            game.Click("Bats/Right");
            game.Wait(1f);
            Assert.Equal("#Metal", Shown(screen.m_BatSelection, "Name"));
            Assert.Equal("100", Shown(screen.m_BatSelection, "Price"));
            Assert.NotNull(game.FindPressable(cButton.eButton.CHARACTER_SELECT_PURCHASE_BAT));

            // A swipe of less than half an item springs back; a longer one moves on.
            Assert.True(game.Drag("Balls", -60f));
            game.Wait(1f);
            Assert.Equal("#Baseball", Shown(screen.m_BallSelection, "Name"));
            Assert.Equal("1/" + GameHost.Master.m_CollectionSetManager.m_Balls.Length, Shown(screen.m_BallSelection, "Owned"));
            Assert.True(game.Drag("Balls", -150f));
            game.Wait(1f);
            Assert.Equal("#Softball", Shown(screen.m_BallSelection, "Name"));
            Assert.Equal("100", Shown(screen.m_BallSelection, "Price"));
            Assert.Equal("", Shown(screen.m_BallSelection, "Owned"));
        }

        [Fact]
        public void BuyBallWithCoins()
        {
            // 250 coins on top of the start make sure there is enough for the 100-coin ball.
            GameHost game = Enter(StartWithCoins(250));
            int nCoins = game.Coins;
            game.Click("Balls/Right");
            game.Wait(1f);

            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_BALL));
            game.Wait(0.5f);
            // The coins fly off the counter; the purchase lands when the last one arrives.
            Assert.True(Screen.IsInTransaction());
            // The counter drops by 100 at once while the transaction runs. The balance itself is
            // checked after the transaction has ended.
            Assert.Equal((nCoins - 100).ToString(), game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue"));
            game.RunUntil(() => !Screen.IsInTransaction(), 600);
            Assert.Equal(nCoins - 100, game.Coins);
            Assert.True(Save.IsBallOwned(1));
            Assert.Equal("2/" + GameHost.Master.m_CollectionSetManager.m_Balls.Length, Shown(Screen.m_BallSelection, "Owned"));
            // A ball that is owned no longer offers a purchase button.
            Assert.Null(game.FindPressable(cButton.eButton.CHARACTER_SELECT_PURCHASE_BALL));

            // A second Start checks that the ball and the charge were saved.
            game = Start();
            Assert.True(Save.IsBallOwned(1));
            Assert.Equal(nCoins - 100, game.Coins);
        }

        [Fact]
        public void AcceptEquipsWhatIsShownAndTheStadiumUsesIt()
        {
            GameHost game = Start();
            // Everything browsed to below is owned beforehand, so Accept has only owned items to
            // equip.
            GameHost.Master.m_StoreManager.GiveItemForFree("character_baltimore", 1, "test", true);
            GameHost.Master.m_StoreManager.GiveItemForFree("baseball_bat_golden", 1, "test", true);
            Save.UnlockBall(1);
            Enter(game);
            game.Click("Characters/Right");
            game.Click("Bats/Right");
            game.Click("Balls/Right");
            game.Wait(1f);

            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_LEAVE_ACCEPT));
            Assert.True(game.RunUntil(game.AtTitle, 600) < 600);
            // The golden bat shows as #Karat in the stadium.
            Assert.Equal("character_baltimore(Clone) #Karat(Clone)", Batter());
            // The pooled balls are the new ball now, still pooled, and the old ones are gone.
            Transform[] pooled = GameHost.Master.m_PitchManager.GetComponentsInChildren<SphereCollider>(true).Select(c => c.transform).ToArray();
            // Three inactive Softball clones are expected and no Baseball at all, so the pool now
            // holds the new ball.
            Assert.Equal(3, pooled.Count(t => t.name == "#Softball(Clone)" && !t.gameObject.activeSelf));
            Assert.DoesNotContain(pooled, t => t.name.StartsWith("#Baseball"));
            Assert.True(GameHost.Master.m_GameManager.m_bCoinDoubler);
            Assert.True(game.Press(cButton.eButton.TITLE_SCREEN_PLAY));
            // The test waits for an active ball to appear.
            game.RunUntil(() => GameHost.Master.m_PitchManager.GetComponentsInChildren<SphereCollider>(false).Length > 0, 600);
            Assert.Equal("#Softball(Clone)", GameHost.Master.m_PitchManager.GetComponentsInChildren<SphereCollider>(false)[0].name);
            // The pitch is taken from the pool.
            Assert.Equal(3, GameHost.Master.m_PitchManager.GetComponentsInChildren<SphereCollider>(true).Count(c => c.name == "#Softball(Clone)"));

            // A fresh Start reads back the saved outfit: the character in the store, and bat 1 and
            // ball 1 in the save.
            Start();
            AssertOwnsAndWears("character_baltimore");
            Assert.Equal(1, Save.GetEquippedBat());
            Assert.Equal(1, Save.GetEquippedBall());
        }

        [Fact]
        public void CancelDiscardsAndAcceptingAnItemNotOwnedIsRefused()
        {
            GameHost game = Start();
            // Ball 1 is owned, so the cancel is the only reason it stays unequipped.
            Save.UnlockBall(1);
            Enter(game);
            game.Click("Balls/Right");
            game.Wait(1f);
            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_LEAVE_CANCEL));
            Assert.True(game.RunUntil(game.AtTitle, 600) < 600);
            Assert.Equal(0, Save.GetEquippedBall());

            Enter(game);
            // Re-entering shows the equipped ball again, not the one browsed before cancelling.
            Assert.Equal("#Baseball", Shown(Screen.m_BallSelection, "Name"));
            game.Click("Characters/Right");
            game.Wait(1f);
            // Baltimore isn't owned, and its background has the focussed colour. Accept is
            // refused: the screen stays up, the background turns unfocussed and the carousel
            // returns to Rookie.
            Assert.Equal(Screen.m_FocussedColour, Screen.m_CharacterBackground.color);
            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_LEAVE_ACCEPT));
            game.Wait(1f);
            Assert.Equal(cGameManager.eState.CHARACTER_SELECT_DISPLAY, game.State);
            Assert.Equal(Screen.m_UnFocussedColour, Screen.m_CharacterBackground.color);
            Assert.Equal("#Rookie", Shown(Screen.m_CharacterSelection, "Name"));
            AssertOwnsAndWears("character_default");
        }

        [Fact]
        public void CharacterFromTheStoreIsGrantedOnlyWhenPaid()
        {
            GameHost game = Enter(Start());
            game.Click("Characters/Right");
            game.Click("Bats/Right");
            game.Wait(1f);

            // The special-bat purchase starts. While it waits for the market, a second store
            // purchase is refused (false).
            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_SPECIAL_BAT));
            Assert.False(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_CHARACTER));
            // With no CompleteMarketPurchase within the answer time, the purchase fails and grants
            // nothing.
            game.Wait(SoomlaStore.MarketAnswerSeconds + 0.5f);
            Assert.Equal(0, GameHost.Master.m_StoreManager.GetItemBalance("baseball_bat_golden"));
            Assert.True(game.Click("Bats/Left"));
            // Bats/Left returns to an owned bat. The character purchase now starts, and Accept is
            // hidden while it waits.
            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_CHARACTER));
            Assert.Null(game.FindPressable(cButton.eButton.CHARACTER_SELECT_LEAVE_ACCEPT));
            game.Wait(SoomlaStore.MarketAnswerSeconds + 0.5f);
            Assert.Equal(0, GameHost.Master.m_StoreManager.GetItemBalance("character_baltimore"));
            Assert.NotNull(game.FindPressable(cButton.eButton.CHARACTER_SELECT_LEAVE_ACCEPT));

            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_CHARACTER));
            // Paying grants the character and brings in the won page with its name.
            Assert.True(SoomlaStore.CompleteMarketPurchase("character_baltimore"));
            game.Wait(1f);
            Assert.True(game.IsPageVisible(cPage.ePage.CHARACTER_WON_SCREEN));
            Assert.Equal(GameHost.Master.m_CharacterManager.GetCharacterName("character_baltimore"), game.PageText(cPage.ePage.CHARACTER_WON_SCREEN, "CharacterName"));

            Assert.True(game.Press(cButton.eButton.SHARE_CHARACTER_LEAVE));
            game.Wait(1f);
            Assert.Equal("#Baltimore", Shown(Screen.m_CharacterSelection, "Name"));
            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_LEAVE_ACCEPT));
            Assert.True(game.RunUntil(game.AtTitle, 600) < 600);
            AssertOwnsAndWears("character_baltimore");
            Assert.StartsWith("character_baltimore", Batter());
        }

        [Fact]
        public void CoinPurchaseWithTooFewCoinsBuysNothing()
        {
            GameHost game = Enter(Start());
            int nCoins = game.Coins;
            // The start's coins must be below the bat price, or this test would check nothing.
            Assert.True(nCoins < GameHost.Master.m_TweakablesManager.m_BatPrice);
            for (int i = 0; i < 3; ++i)
            {
                game.Click("Bats/Right");
            }
            game.Wait(1f);

            // The press is accepted but no transaction starts. Coins stay the same, bat 3 stays
            // unowned and the NeedMoreCoins label is visible.
            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_BAT));
            game.Wait(2f);
            Assert.False(Screen.IsInTransaction());
            Assert.Equal(nCoins, game.Coins);
            Assert.False(Save.IsBatOwned(3));
            Assert.NotNull(Shown(Screen.m_BatSelection, "NeedMoreCoins"));
        }

        [Fact]
        public void BatChargeFollowsBatPrice()
        {
            GameHost game = Enter(Start());
            int nCoins = game.Coins;
            // Example: with 40 coins the bat price becomes 39, so the purchase leaves exactly 1
            // coin, showing that the charge follows m_BatPrice rather than the shown 100.
            GameHost.Master.m_TweakablesManager.m_BatPrice = nCoins - 1;
            for (int i = 0; i < 3; ++i)
            {
                game.Click("Bats/Right");
            }
            game.Wait(1f);

            Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_BAT));
            game.RunUntil(() => !Screen.IsInTransaction(), 600);
            Assert.Equal(1, game.Coins);
            Assert.True(Save.IsBatOwned(3));
        }

        [Fact]
        public void RemotePricesAreShownAsTheyAreCharged()
        {
            string remote = Path.Combine(m_DataPath, "remote-data");
            Directory.CreateDirectory(remote);
            // The remote tweakables set the ball price to 60 and the bat price to 150. They are
            // written before Start so the game finds them as it comes up.
            File.WriteAllText(Path.Combine(remote, "tweakables.xml"), "<tweakables><ballPrice>60</ballPrice><batPrice>150</batPrice></tweakables>");
            Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_PATH", remote);
            try
            {
                GameHost game = Enter(StartWithCoins(250));
                int nCoins = game.Coins;
                game.Click("Balls/Right");
                for (int i = 0; i < 3; ++i)
                {
                    game.Click("Bats/Right");
                }
                game.Wait(1f);
                Assert.Equal("60", Shown(Screen.m_BallSelection, "Price"));
                Assert.Equal("150", Shown(Screen.m_BatSelection, "Price"));

                Assert.True(game.Press(cButton.eButton.CHARACTER_SELECT_PURCHASE_BALL));
                game.RunUntil(() => !Screen.IsInTransaction(), 600);
                // The charge matches the 60 shown, not the 100 seen elsewhere.
                Assert.Equal(nCoins - 60, game.Coins);
            }
            finally
            {
                // This is cleared in finally so the process-wide variable doesn't reach later
                // tests.
                Environment.SetEnvironmentVariable("GAME_REMOTE_DATA_PATH", null);
            }
        }
    }
}
