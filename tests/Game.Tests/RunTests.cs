/*
 * Plays batting runs through the test host and checks scoring, lives, levels, the camera and saved
 * bests. Helpers start from a save past the batting tutorial, begin a run with a tap on the title,
 * and swing by waiting for a pitch to enter the reticule or its centre. Every wait is bounded by a
 * step count and followed by an assert, because a bound can run out without its condition holding.
 * The tests read back the jumbotron text, the results and title pages, and fields of the game
 * manager's run and level data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunTests : GameTest
    {
        /// <summary>Starts with the save of a player who has done the batting tutorial (issue 7's part).</summary>
        GameHost StartPastTutorial()
        {
            Application.SetPersistentDataPath(m_DataPath);
            PlayerPrefs.SetInt("prefs_tutorial_batting", 1);
            PlayerPrefs.Save();
            return Start();
        }

        static cGameManager Game { get { return GameHost.Master.m_GameManager; } }

        /// <summary>A tap on the title (not on a button), then the countdown until the first level plays.</summary>
        static void StartRun(GameHost game)
        {
            game.Tap();
            Assert.Equal(cGameManager.eState.RUN_STARTING, game.State);
            Assert.True(GameHost.Master.m_JumbotronManager.IsCountdownShowing());
            // Waits out the countdown. The assert after it catches a bound that ran out.
            game.RunUntil(() => game.State == cGameManager.eState.PLAYING, 300);
            Assert.Equal(cGameManager.eState.PLAYING, game.State);
        }

        /// <summary>Waits for the next pitch to reach the reticule (or its centre) and taps.</summary>
        static void Swing(GameHost game, bool centre)
        {
            // Waiting for the reticule to clear first stops a call made just after a hit from
            // tapping the same ball again.
            game.RunUntil(() => !game.ProjectileInReticule(), 300);
            // This wait also stops if play ends, so a strike-out fails the assert instead of
            // running out the whole bound.
            game.RunUntil(() => (centre ? game.ProjectileInCentre() : game.ProjectileInReticule()) || game.State != cGameManager.eState.PLAYING, 900);
            Assert.Equal(cGameManager.eState.PLAYING, game.State);
            game.Tap();
        }

        static void NextLevel(GameHost game, int level)
        {
            Assert.Equal(cGameManager.eState.LEVEL_COMPLETE, game.State);
            game.RunUntil(() => game.State == cGameManager.eState.PLAYING, 600);
            Assert.Equal(level, Game.m_LevelData.m_nLevel);
        }

        static void AssertCameraAt(Transform anchor)
        {
            // Positions must agree within 0.01 units. Callers wait for the camera move to finish
            // before checking.
            Assert.True(Vector3.Distance(anchor.position, GameHost.Master.m_CameraManager.transform.position) < 0.01f);
        }

        static string CentredLevel()
        {
            cLevelNumberScroller scroller = UnityEngine.Object.FindObjectOfType<cLevelNumberScroller>();
            // The centred number is the active text with the largest horizontal scale. The texts
            // are ordered ascending, so the last one is the biggest.
            return scroller.m_ContentHolder.GetComponentsInChildren<TMPro.TextMeshProUGUI>(false).OrderBy(t => t.transform.localScale.x).Last().text;
        }

        [Fact]
        public void RunHitsALevelThenStrikesOutToResultsAndSavesLevelAndBests()
        {
            GameHost game = StartPastTutorial();
            StartRun(game);
            Assert.False(game.IsPageVisible(cPage.ePage.TITLE_SCREEN));
            // Level 1 asks for one ball, so one hit completes it and level 2 then asks for two.
            Assert.Contains("BallsRemaining 1,", game.Jumbotron());

            Swing(game, false);
            Assert.Contains("NextLevel 2,", game.Jumbotron());
            NextLevel(game, 2);
            Assert.Contains("BallsRemaining 2,", game.Jumbotron());

            // Balls let through: strikes, the camera closing in, then game over.
            game.RunUntil(() => Game.m_RunData.m_nLives < 3, 600);
            Assert.Contains("strikes 1", game.Jumbotron());
            game.Wait(0.6f);
            AssertCameraAt(GameHost.Master.m_CameraManager.m_CameraMidAnchor);
            game.RunUntil(() => game.IsPageVisible(cPage.ePage.RESULTS_SCREEN), 1800);
            Assert.Equal(cGameManager.eState.GAMEOVER, game.State);
            Assert.Contains("strikes 3", game.Jumbotron());

            Assert.Equal("1", game.PageText(cPage.ePage.RESULTS_SCREEN, "BallsHit"));
            // A hidden field reads as null. A first run sets a balls-hit best but no homerun best.
            Assert.NotNull(game.PageText(cPage.ePage.RESULTS_SCREEN, "BallsHitNewBest"));
            Assert.Equal("0", game.PageText(cPage.ePage.RESULTS_SCREEN, "Homeruns"));
            Assert.Null(game.PageText(cPage.ePage.RESULTS_SCREEN, "HomerunsNewBest"));
            Assert.Equal("0", game.PageText(cPage.ePage.RESULTS_SCREEN, "FireStreaks"));
            game.Frames(1);
            // The scroller first centres the level just played, then moves to the new level a few
            // seconds later.
            Assert.Equal("1", CentredLevel());
            game.Wait(3f);
            Assert.Equal("2", CentredLevel());

            Assert.True(game.Press(cButton.eButton.RESULTS_SCREEN_PLAY));
            game.RunUntil(game.AtTitle, 300);
            Assert.True(game.AtTitle());
            Assert.Equal("02", game.PageText(cPage.ePage.TITLE_SCREEN, "Level"));

            // A fresh start reads the saved level and best back, and the next run begins at level
            // 2 with its two balls.
            game = Start();
            Assert.Equal("02", game.PageText(cPage.ePage.TITLE_SCREEN, "Level"));
            Assert.Contains("BestBallsHit 1,", game.Jumbotron());
            StartRun(game);
            Assert.Contains("BallsRemaining 2,", game.Jumbotron());
        }

        [Fact]
        public void TapWithNothingInTheReticuleCostsNoLifeButIgnoresTapsForTheMissDelay()
        {
            GameHost game = StartPastTutorial();
            StartRun(game);
            // The active projectiles are private, so reflection fetches the list itself. The
            // lambda below then sees it change as pitches are thrown.
            List<cPitchManager.cProjectile> pitched = (List<cPitchManager.cProjectile>)typeof(cPitchManager)
                .GetField("m_ActiveProjectiles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameHost.Master.m_PitchManager);
            // A tracked ball partway along its curve but not yet in the reticule gives a tap that
            // hits nothing.
            game.RunUntil(() => pitched.Any(p => p.m_bTrackScreenPosition && p.m_fCurveTimer > 0.6f), 600);
            Assert.False(game.ProjectileInReticule());

            game.Tap();
            Assert.True(GameHost.Master.m_PlayerManager.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Miss_1"));
            Assert.Equal(3, Game.m_RunData.m_nLives);
            float missDelay = GameHost.Master.m_PlayerManager.MissAnimLength();
            // RunUntil returns the steps taken. This checks that the ball reaches the reticule at
            // least two fixed steps before the miss animation ends, so the second tap falls inside
            // the ignored window.
            Assert.True(game.RunUntil(game.ProjectileInReticule, 120) * Engine.FixedStep < missDelay - 2 * Engine.FixedStep);
            game.Tap();
            Assert.Equal(0, Game.m_LevelData.m_nBallsHit);
            Assert.Equal(cGameManager.eState.PLAYING, game.State);

            // The ignored ball goes through as a strike; once the delay is over a tap hits again.
            game.RunUntil(() => Game.m_RunData.m_nLives < 3, 300);
            Swing(game, false);
            Assert.Equal(cGameManager.eState.LEVEL_COMPLETE, game.State);
        }

        [Fact]
        public void CameraAnchorFollowsLivesLeft()
        {
            GameHost game = Start();
            cCameraManager camera = GameHost.Master.m_CameraManager;
            // Three lives frame the far anchor, two the middle and one the default. Passing true
            // with one life left moves the camera back to the middle.
            camera.ZoomByLivesLeft(3);
            game.Wait(0.6f);
            AssertCameraAt(camera.m_CameraFarAnchor);
            camera.ZoomByLivesLeft(2);
            game.Wait(0.6f);
            AssertCameraAt(camera.m_CameraMidAnchor);
            camera.ZoomByLivesLeft(1);
            game.Wait(0.6f);
            AssertCameraAt(camera.m_CameraDefaultAnchor);
            camera.ZoomByLivesLeft(1, true);
            game.Wait(0.6f);
            AssertCameraAt(camera.m_CameraMidAnchor);
        }

        [Fact]
        public void HomerunNeedsTheCentreAndThreeInARowSetTheBatterOnFire()
        {
            GameHost game = StartPastTutorial();
            StartRun(game);
            // An off-centre hit counts as a ball hit but not as a homerun.
            Swing(game, false);
            Assert.Equal(1, Game.m_LevelData.m_nBallsHit);
            Assert.Equal(0, Game.m_LevelData.m_nHomeruns);

            NextLevel(game, 2);
            Swing(game, true);
            Assert.Equal(1, Game.m_LevelData.m_nHomeruns);
            Swing(game, true);
            Assert.Equal(2, Game.m_LevelData.m_nHomeruns);
            // Two centre hits in a row are not enough to catch fire.
            Assert.False(GameHost.Master.m_PlayerManager.GetIsOnFire());

            NextLevel(game, 3);
            // The streak carries across the level change. The third centre hit in a row sets the
            // batter on fire and counts one fire streak.
            Swing(game, true);
            Assert.True(GameHost.Master.m_PlayerManager.GetIsOnFire());
            Assert.Equal(1, Game.m_LevelData.m_nFireStreaks);
        }
    }
}
