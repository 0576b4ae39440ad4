using Host;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartReachesTitleAndGrantsInitialCoinsOnce()
        {
            GameHost game = Start();
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
            Assert.True(game.IsPageVisible(cPage.ePage.TITLE_SCREEN));
            Assert.True(game.IsPageVisible(cPage.ePage.COIN_SCREEN));
            Assert.Equal("MAIN_MENU", game.MusicPlaying());
            Assert.True(game.FreeGiftReady());
            int nInitialCoins = GameHost.Master.m_TweakablesManager.m_nInitialCoins;
            Assert.Equal(nInitialCoins, game.Coins);
            Assert.Equal(nInitialCoins.ToString(), game.PageText(cPage.ePage.COIN_SCREEN, "CoinsValue"));

            game = Start();
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
            Assert.Equal(nInitialCoins, game.Coins);
        }
    }
}
