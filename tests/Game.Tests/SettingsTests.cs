/*
 * Checks the settings page and the pages reached from it. Each test begins at the results of a run
 * with no hits and enters settings from there. Presses wait until the button takes input, and
 * waits are bounded and then asserted, since transitions run on scaled time. Saved player
 * settings, audio state, toggle sprites, page texts, quality and screen values, opened addresses
 * and debug log lines are read back. Several tests restart the game to show that a choice survives
 * a new start.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using E = cButton.eButton;
using S = cSaveDataComponent_Player.ePlayerSettings;

namespace Game.Tests
{
    // The settings page (GOOGLE_SETTINGS), reached from the results screen after a run.
    public class SettingsTests : GameTest
    {
        const cPage.ePage Settings = cPage.ePage.GOOGLE_SETTINGS;

        GameHost StartPastTutorial()
        {
            Application.SetPersistentDataPath(m_DataPath);
            PlayerPrefs.SetInt("prefs_tutorial_batting", 1);
            PlayerPrefs.Save();
            return Start();
        }

        /// <summary>Presses the button once it takes presses (pages take them when their transition ends).</summary>
        static void Press(GameHost game, E button)
        {
            game.RunUntil(() => game.FindPressable(button) != null, 600);
            // The button name is the failure message, so a failed press says which button it was.
            Assert.True(game.Press(button), button.ToString());
        }

        /// <summary>From the title: starts a run, hits the first `hits` balls, lets the rest through and waits for the results.</summary>
        static void PlayRun(GameHost game, int hits)
        {
            Until(game, game.AtTitle);
            // Taps repeat, at most 60 times, until the state leaves the title.
            for (int i = 0; i < 60 && game.State == cGameManager.eState.TITLE_SCREEN; ++i)
            {
                game.Tap();
            }
            for (int i = 0; i < hits; ++i)
            {
                // Each hit waits up to 1200 steps for a ball in the reticule, then taps once.
                game.RunUntil(game.ProjectileInReticule, 1200);
                game.Tap();
            }
            // The settings button becoming pressable on the results marks the end of the run. The
            // wait is bounded at 60 * 60 steps.
            game.RunUntil(() => game.FindPressable(E.SETTINGS_SCREEN_ENTER) != null, 60 * 60);
        }

        GameHost StartAtSettings()
        {
            GameHost game = StartPastTutorial();
            PlayRun(game, 0);
            Press(game, E.SETTINGS_SCREEN_ENTER);
            Until(game, () => game.FindPressable(E.SETTINGS_SCREEN_LEAVE) != null);
            return game;
        }

        /// <summary>Runs until done holds (page transitions run on scaled time, which a run may leave slowed).</summary>
        static void Until(GameHost game, System.Func<bool> done)
        {
            game.RunUntil(done, 600);
            // RunUntil can stop at its bound, so the condition is checked again to fail the test
            // at this point.
            Assert.True(done());
        }

        static bool Setting(S setting)
        {
            return GameHost.Master.m_SaveDataPlayer.GetSaveData().GetPlayerSetting(setting);
        }

        static GameObject ToggleSprite(E button, bool on)
        {
            // Single fails unless exactly one toggle of that button type is loaded.
            cButtonToggle toggle = Object.FindObjectsOfType<cButtonToggle>().Single(t => t.m_ButtonType == button);
            return on ? toggle.m_ToggleOnSprite : toggle.m_ToggleOffSprite;
        }

        static void AssertNoExceptions()
        {
            // Any debug line that starts with "Exception" fails the test.
            Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void MusicAndSoundTogglesAreSavedAndHoldAfterARestart()
        {
            GameHost game = StartAtSettings();
            Assert.Equal("On", game.PageText(Settings, "SETTINGS_MUSIC"));
            // On a fresh save music is on, so the toggle shows its off sprite.
            Assert.True(ToggleSprite(E.TOGGLE_MUSIC, false).activeSelf);

            Press(game, E.TOGGLE_MUSIC);
            Press(game, E.TOGGLE_SFX);
            // Each toggle sets the matching disable flag in the save and turns that audio off at
            // once.
            Assert.True(Setting(S.PLAYER_HAS_DISBLED_AUDIO) && Setting(S.PLAYER_HAS_DISBLED_SFX));
            Assert.False(cAudioManager.GetInstance().IsMusicEnabled() || cAudioManager.GetInstance().IsAudioEnabled());
            // The toggle's "on" sprite stands for the setting that turns the audio off.
            Assert.True(ToggleSprite(E.TOGGLE_MUSIC, true).activeSelf && !ToggleSprite(E.TOGGLE_MUSIC, false).activeSelf);
            Assert.True(ToggleSprite(E.TOGGLE_SFX, true).activeSelf);
            Assert.Equal("Off", game.PageText(Settings, "SETTINGS_MUSIC"));
            Assert.Equal("Off", game.PageText(Settings, "SETTINGS_SFX"));

            // After a restart no music plays and both kinds of audio stay disabled, read back from
            // the save.
            game = Start();
            Assert.Null(game.MusicPlaying());
            Assert.False(cAudioManager.GetInstance().IsMusicEnabled() || cAudioManager.GetInstance().IsAudioEnabled());
            AssertNoExceptions();
        }

        [Fact]
        public void GraphicsQualityChosenOnTheSliderIsSetOnLeavingAndActsAtTheNextStart()
        {
            GameHost game = StartAtSettings();
            Assert.NotNull(GameObject.Find("Crowd"));
            // The slider's value is the quality enum cast to float, and it starts at medium.
            Assert.Equal((float)cMasterManager.eQuality.MEDIUM, Object.FindObjectsOfType<UnityEngine.UI.Slider>().Single().value);

            Assert.True(game.Slide("GraphicsQuality", (float)cMasterManager.eQuality.LOW));
            // The chosen level is applied only on leaving, which also sets the resolution and a
            // frame rate of 30.
            Press(game, E.SETTINGS_SCREEN_LEAVE);
            Assert.Equal(cMasterManager.eQuality.LOW, GameHost.Master.GetQualityLevel());
            // Half the screen's original 1080 x 1920, not of the medium level's 810 x 1440.
            Assert.Equal(540, Screen.width);
            Assert.Equal(960, Screen.height);
            Assert.Equal(30, Application.targetFrameRate);

            // The next start keeps low quality and leaves out the crowd object.
            Start();
            Assert.Equal(cMasterManager.eQuality.LOW, GameHost.Master.GetQualityLevel());
            Assert.Null(GameObject.Find("Crowd"));
            AssertNoExceptions();
        }

        [Fact]
        public void CreditsShowTheBundleAndBuildVersions()
        {
            GameHost game = StartAtSettings();
            Press(game, E.CREDITS_SCREEN_ENTER);
            // Waits for settings to be hidden, since the credits page takes its place.
            Until(game, () => !game.IsPageVisible(Settings));
            Assert.Equal("1.0 - 4127", game.PageText(cPage.ePage.CREDITS_SCREEN, "Version"));

            Press(game, E.CREDITS_SCREEN_LEAVE);
            Until(game, () => game.IsPageVisible(Settings) && !game.IsPageVisible(cPage.ePage.CREDITS_SCREEN));
        }

        [Fact]
        public void SignedInRunsSendTheirScoreAndAchievements()
        {
            GameHost game = StartAtSettings();
            // Before sign-in, the run's score is kept but not submitted.
            Assert.Contains("Google Play: score 1 for leaderboard Main kept (not signed in), best 1", Debug.Lines);
            Assert.Equal("Sign In", game.PageText(Settings, "SignIn"));
            Press(game, E.NATIVE_SERVICE_LOGIN);
            // The label polls the sign-in state once a second (of scaled time).
            Until(game, () => game.PageText(Settings, "SignIn") == "Sign Out");
            // While signed in, the achievement and leaderboard buttons only log what they would
            // show.
            Press(game, E.VIEW_ACHIEVEMENTS);
            Press(game, E.SHOW_LEADERBOARDS);
            Assert.Contains("Google Play: would show the achievements: none reported yet", Debug.Lines);
            Assert.Contains("Google Play: would show leaderboard Main, your best 1", Debug.Lines);

            // A run that completes level 1 reaches level 2.
            Press(game, E.SETTINGS_SCREEN_LEAVE);
            // Pressing play on the results returns to the title, where PlayRun starts the next
            // run.
            Press(game, E.RESULTS_SCREEN_PLAY);
            PlayRun(game, 1);
            // Completing level 1 reaches level 2, and that is the score submitted as the new best,
            // along with the achievement's progress.
            Assert.Contains("Google Play: score 2 for leaderboard Main submitted, best 2", Debug.Lines);
            Assert.Contains("Google Play: achievement ROOKIE at 20%", Debug.Lines);

            Press(game, E.SETTINGS_SCREEN_ENTER);
            // The same button signs out. The label changes back after its next poll.
            Press(game, E.NATIVE_SERVICE_LOGIN);
            Until(game, () => game.PageText(Settings, "SignIn") == "Sign In");
            Assert.False(ElneRex.FFSocial.cNativeSocial.Agent.IsLoggedIn());
            AssertNoExceptions();
        }

        [Fact]
        public void ReplayKitIsNotAvailableSoItsToggleChangesNothing()
        {
            GameHost game = StartAtSettings();
            Assert.Equal("N/A", game.PageText(Settings, "SETTINGS_REPLAYKIT"));
            // The toggle is pressed, but the setting stays off and the label still reads as
            // unavailable.
            Press(game, E.TOGGLE_REPLAY_KIT);
            game.Frames(1);
            Assert.False(Setting(S.PLAYER_HAS_ENABLED_REPLAYKIT));
            Assert.Equal("N/A", game.PageText(Settings, "SETTINGS_REPLAYKIT"));
        }

        [Fact]
        public void LikeOnFacebookIsSavedAndOpensThePage()
        {
            GameHost game = StartAtSettings();
            Assert.False(Setting(S.PLAYER_HAS_LIKED_FB_PAGE));
            Press(game, E.FB_LIKE_BUTTON);
            // The like is saved at the press, and the page's address is opened.
            Assert.True(Setting(S.PLAYER_HAS_LIKED_FB_PAGE));
            Assert.Equal(new[] { "https://www.facebook.com/elnerexgames" }, Application.OpenedURLs);
        }

        [Fact]
        public void AKnownLanguageSwitchesTheTextsAndAnUnknownOneChangesNothing()
        {
            GameHost game = StartAtSettings();
            Assert.Equal("On", game.PageText(Settings, "SETTINGS_MUSIC"));

            Assert.True(game.Click("Languages/Spanish"));
            Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Equal("Sí", game.PageText(Settings, "SETTINGS_MUSIC"));
            Assert.Equal("N/D", game.PageText(Settings, "SETTINGS_REPLAYKIT"));

            // Renaming the English button's language to one the localization doesn't know turns
            // its click into a no-op, so the texts stay in Spanish.
            Object.FindObjectsOfType<I2.Loc.SetLanguage>().Single(l => l._Language == "English")._Language = "Klingon";
            Assert.True(game.Click("Languages/English"));
            Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Equal("Sí", game.PageText(Settings, "SETTINGS_MUSIC"));
        }

        [Fact]
        public void TheBackKeyPressesTheNewestActiveBackButton()
        {
            GameHost game = StartAtSettings();
            Press(game, E.CREDITS_SCREEN_ENTER);
            Until(game, () => game.FindPressable(E.CREDITS_SCREEN_LEAVE) != null);
            // Back presses the back button of the newest active page, the credits, which returns
            // to settings.
            game.Back();
            Until(game, () => game.FindPressable(E.SETTINGS_SCREEN_LEAVE) != null && !game.IsPageVisible(cPage.ePage.CREDITS_SCREEN));

            // Back again presses the settings page's leave and returns to the results.
            game.Back();
            Until(game, () => game.IsPageVisible(cPage.ePage.RESULTS_SCREEN) && !game.IsPageVisible(Settings));
        }
    }
}
