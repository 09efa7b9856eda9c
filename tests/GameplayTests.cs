/*
 * Plays real rounds from the main menu: each test starts a game, sets private counters of the
 * GameplayScreen through reflection, aims the catchers with the thumbstick and runs frames until
 * the expected change shows. Options and high scores are static and outlive a test, so the
 * constructor resets them before every test.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IceNine.Tests
{
    [Collection("game")]
    public class GameplayTests
    {
        GameFixture game;

        public GameplayTests(GameFixture game)
        {
            this.game = game;
            Options.data = new SaveOptions();
            Options.currentLevelWait = false;
            HighScores.data = new SaveHighScores();
        }

        /// <summary>
        /// Play Game from the main menu, once the menus have gone.
        /// </summary>
        GameplayScreen StartGame()
        {
            game.Restart();
            game.Press(Keys.Enter);
            // Enter picks the first main menu entry, and Top skips the exiting menus, so the
            // gameplay screen is top at once.
            GameplayScreen play = Assert.IsType<GameplayScreen>(game.Top);
            // Waits until the background and menu screens have finished exiting and only gameplay
            // is left on the stack.
            game.StepUntil(() => game.Screens.GetScreens().Length == 1);
            return play;
        }

        /// <summary>
        /// The first ball in flight, with the catchers turned towards it or away from it by
        /// the left thumbstick (whose Y points up).
        /// </summary>
        GameObject TurnCatchers(GameplayScreen play, int towards)
        {
            GameObject[] balls = GameFixture.Get<GameObject[]>(play, "iceballs");
            game.StepUntil(() => balls.Any(b => b.alive));
            GameObject ball = balls.First(b => b.alive);
            // Screen Y grows downwards and stick Y upwards, so the velocity's Y is negated:
            // velocity (3, 4) gives the stick (0.6, -0.8), and towards = -1 gives (-0.6, 0.8).
            Vector2 stick = Vector2.Normalize(new Vector2(ball.velocity.X, -ball.velocity.Y)) * towards;
            // Pad runs no frame, so all thirty inputs reach the screen before the next frame runs.
            for (int i = 0; i < 30; i++)
                game.Pad(stick, 0);
            return ball;
        }

        int Field(GameplayScreen play, string name)
        {
            return GameFixture.Get<int>(play, name);
        }

        [Fact]
        public void ACaughtBallScoresTenAndGrowsTheChain()
        {
            GameplayScreen play = StartGame();
            GameObject ball = TurnCatchers(play, 1);

            game.StepUntil(() => !ball.alive);

            Assert.Equal(10, Field(play, "score"));
            Assert.Equal(1, Field(play, "currChain"));
            Assert.Equal(0, Field(play, "miss"));
        }

        [Fact]
        public void ABallThatLeavesTheRingCountsAMissAndEndsTheChain()
        {
            GameplayScreen play = StartGame();
            // A chain of 7 set beforehand shows that the miss resets it to 0, not that it never
            // grew.
            GameFixture.Set(play, "currChain", 7);
            GameObject ball = TurnCatchers(play, -1);

            game.StepUntil(() => Field(play, "miss") > 0);

            Assert.False(ball.alive);
            Assert.Equal(1, Field(play, "currMiss"));
            Assert.Equal(0, Field(play, "currChain"));
        }

        [Fact]
        public void TheMissLimitLosesACatcherAndReplaysTheLevelBelow()
        {
            foreach (bool levelWait in new[] { false, true })
            {
                Options.currentDifficulty = Difficulty.Insane;
                // Level wait stays off while the game starts and is set only afterwards, so it
                // applies only to the replayed level.
                Options.currentLevelWait = false;
                GameplayScreen play = StartGame();
                Options.currentLevelWait = levelWait;
                // Starting from level 2 lets the replay drop to level 1, which the loop then waits
                // for.
                GameFixture.Set(play, "level", 2);
                GameObject[] players = GameFixture.Get<GameObject[]>(play, "players");
                TurnCatchers(play, -1);

                // The misses must cost catcher 2 while catchers 0 and 1 stay alive.
                game.StepUntil(() => !players[2].alive);
                Assert.True(players[0].alive && players[1].alive);
                game.StepUntil(() => Field(play, "level") == 1);

                GameplayScreen.GameState state = GameFixture.Get<GameplayScreen.GameState>(play, "currGameState");
                Assert.Equal(levelWait ? GameplayScreen.GameState.LevelWait : GameplayScreen.GameState.Gameplay, state);
                if (!levelWait)
                    game.StepUntil(() => Field(play, "currLevelIceballs") > 0);
            }
        }

        [Fact]
        public void GameOverFilesAPlacingScoreUnderTheNameGivenElseGoesToTheMenu()
        {
            foreach (int score in new[] { 9500, 0 })
            {
                HighScores.data = new SaveHighScores();
                Options.currentDifficulty = Difficulty.Insane;
                // No extra catcher may come back to put the game over off.
                Options.currentExtra = 3;
                GameplayScreen play = StartGame();
                GameObject[] players = GameFixture.Get<GameObject[]>(play, "players");
                // With catchers 0 and 1 already dead, losing catcher 2 to the misses ends the
                // game.
                players[0].alive = false;
                players[1].alive = false;
                GameFixture.Set(play, "score", score);
                TurnCatchers(play, -1);

                game.StepUntil(() => game.Top is MessageBoxScreen);
                // The name is queued on standard input before Enter, since the keyboard input
                // prompt reads its line with Console.ReadLine.
                Console.SetIn(new StringReader("Tester\n"));
                game.Press(Keys.Enter);

                if (score > 0)
                {
                    game.StepUntil(() => game.Top is HighScoresScreen);
                    // The table is indexed by difficulty, then by the extra setting 3 used here,
                    // then by 0; the new name and score are expected in slot 1.
                    HighScoreSet table = HighScores.data.table[(int)Difficulty.Insane][3][0];
                    Assert.Equal("Tester", table.names[1]);
                    Assert.Equal(Field(play, "score"), table.scores[1]);
                }
                else
                {
                    // A score of 0 places nowhere, so accepting goes straight back to the main
                    // menu and files no name.
                    Assert.IsType<MainMenuScreen>(game.Top);
                    Assert.DoesNotContain("Tester", HighScores.data.table[(int)Difficulty.Insane][3][0].names);
                }
            }
        }

        [Fact]
        public void TheUpsellOpensAtTheTrialLimitAndUnlockAsksToSignIn()
        {
            GameplayScreen play = StartGame();
            GameObject[] balls = GameFixture.Get<GameObject[]>(play, "iceballs");

            // Each pass ends a level by filling its iceball count to the maximum and killing every
            // ball, first at 17990 and then at 18000.
            foreach (int score in new[] { 17990, 18000 })
            {
                int level = Field(play, "level");
                GameFixture.Set(play, "score", score);
                GameFixture.Set(play, "currLevelIceballs", Field(play, "maxLevelIceballs"));
                foreach (GameObject ball in balls)
                    ball.alive = false;
                game.StepUntil(() => Field(play, "level") > level);
            }
            Assert.IsType<UpsellScreen>(game.Top);
            Assert.Single(game.Screens.GetScreens(), s => s is UpsellScreen);

            game.Press(Keys.Enter);
            MessageBoxScreen box = Assert.IsType<MessageBoxScreen>(game.Top);
            // SignedInGamers starts empty and ShowSignIn signs nobody in, so unlocking has to ask
            // for a sign-in.
            Assert.StartsWith("You must sign into LIVE first", GameFixture.Get<string>(box, "message"));
        }

        [Fact]
        public void UpdateFrameWrapsToTheFirstFrameAndCountsDown()
        {
            Texture2D sprite = game.Game.Content.Load<Texture2D>("Sprites\\Iceball3");
            GameObject obj = new GameObject(new[] { sprite, sprite, sprite }, 3, 2);
            obj.countdownFrames = 2;
            int[] frames = new int[6];
            for (int i = 0; i < frames.Length; i++)
            {
                obj.UpdateFrame();
                frames[i] = obj.currFrameShowing;
            }

            // Six updates show frame 0 once, frames 1 and 2 twice each, and then wrap to 0, while
            // countdownFrames runs from 2 down to 0.
            Assert.Equal(new[] { 0, 1, 1, 2, 2, 0 }, frames);
            Assert.Equal(0, obj.countdownFrames);
            // Every pixel in the third frame's colour data must be opaque.
            Assert.All(obj.textureData[2], c => Assert.Equal(255, c.A));
        }
    }
}
