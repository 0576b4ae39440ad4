/*
 * Checks the game's start-up and its menu music through a GameHost that is stepped by frames and
 * seconds. The first test starts the game twice. It expects the title and coin pages, the menu
 * music, a ready free gift, and coins equal to the tweakable initial amount after both starts. The
 * second test drives the audio manager directly to check a fade-in from silence and stopping with
 * fading turned off.
 */
using System.Linq;
using Host;
using UnityEngine;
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

            // A second Start must leave coins at the initial amount, not double it.
            game = Start();
            Assert.Equal(cGameManager.eState.TITLE_SCREEN, game.State);
            Assert.Equal(nInitialCoins, game.Coins);
        }

        [Fact]
        public void MenuMusicFadesInFromSilenceAndStopsWhereItPlays()
        {
            GameHost game = Start();
            cAudioManager audio = cAudioManager.GetInstance();
            // As a run's start fades the music out, and the title then plays it again.
            audio.StopMusic(true, 0.5f, false);
            game.Wait(1f);
            Assert.Null(game.MusicPlaying());
            audio.PlayMusic(cAudioManager.eMusic.MAIN_MENU);
            game.Frames(2);
            // Single throws unless exactly one source whose name starts with Music_ is playing, so
            // the fade-in must not leave two sources running.
            AudioSource source = audio.GetComponentsInChildren<AudioSource>().Single(s => s.name.StartsWith("Music_") && s.isPlaying);
            // Two frames into the fade-in, the volume has left silence but is still no more than
            // half.
            Assert.InRange(source.volume, 0.01f, 0.5f);
            game.Wait(1f);
            Assert.Equal(1f, source.volume);

            // Without fading, each switch plays on the source that the next stop stops.
            audio.m_MusicShouldFadeInOut = false;
            audio.StopMusic();
            audio.PlayMusic(cAudioManager.eMusic.MAIN_MENU);
            Assert.Equal("MAIN_MENU", game.MusicPlaying());
            audio.StopMusic();
            Assert.Null(game.MusicPlaying());
            // The same stop must also silence music started with these explicit arguments.
            audio.PlayMusic(cAudioManager.eMusic.MAIN_MENU, false, 0f);
            audio.StopMusic();
            Assert.Null(game.MusicPlaying());
        }
    }
}
