/*
 * Drives the menus with key presses alone, checking which screen ends up on top and what the
 * options and the high score view hold. The constructor resets the options and restarts at the
 * background and main menu, so each test begins on the first main menu entry with default options.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace IceNine.Tests
{
    [Collection("game")]
    public class MenuTests
    {
        GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
            Options.data = new SaveOptions();
            game.Restart();
        }

        [Fact]
        public void MainMenuEntriesOpenTheirScreens()
        {
            // One Down from the first entry reaches high scores; two Downs reach options.
            game.Press(Keys.Down, Keys.Enter);
            Assert.IsType<HighScoresScreen>(game.Top);

            game.Restart();
            game.Press(Keys.Down, Keys.Down, Keys.Enter);
            Assert.IsType<OptionsMenuScreen>(game.Top);

            game.Restart();
            game.Press(Keys.Enter);
            Assert.IsType<GameplayScreen>(game.Top);
            // Only the gameplay screen may remain not exiting; the background and menu must be on
            // their way out.
            Assert.Single(game.Screens.GetScreens(), s => !s.IsExiting);
        }

        [Fact]
        public void ExitAsksFirstThenEndsTheProgram()
        {
            bool exiting = false;
            game.Game.Exiting += (sender, e) => exiting = true;

            // Up from the first entry wraps round to the last one, the exit entry.
            game.Press(Keys.Up, Keys.Enter);
            Assert.IsType<MessageBoxScreen>(game.Top);
            // Escape cancels the question and leaves the game running.
            game.Press(Keys.Escape);
            Assert.IsType<MainMenuScreen>(game.Top);
            Assert.False(exiting);

            // The first Enter asks again and the second accepts.
            game.Press(Keys.Enter, Keys.Enter);
            Assert.True(exiting);
        }

        [Fact]
        public void MessageBoxRaisesAcceptedOnSelectAndCancelledOnBack()
        {
            foreach (Keys key in new[] { Keys.Enter, Keys.Escape })
            {
                MessageBoxScreen box = new MessageBoxScreen("Test");
                // raised collects the name of every event that fires, so a double firing or both
                // events firing would fail the equality.
                string raised = "";
                box.Accepted += (sender, e) => raised += "Accepted";
                box.Cancelled += (sender, e) => raised += "Cancelled";
                game.Screens.AddScreen(box, null);

                game.Press(key);

                Assert.Equal(key == Keys.Enter ? "Accepted" : "Cancelled", raised);
                Assert.True(box.IsExiting);
            }
        }

        [Fact]
        public void HighScoreEntriesCycleTheTablesWithWrapAndDoneGoesBack()
        {
            game.Press(Keys.Down, Keys.Enter);
            HighScoresScreen scores = Assert.IsType<HighScoresScreen>(game.Top);

            // Enter steps the difficulty view forward to Normal; from there two Lefts wrap back
            // round to Insane.
            game.Press(Keys.Enter);
            Assert.Equal(Difficulty.Normal, scores.viewDifficulty);
            game.Press(Keys.Left, Keys.Left);
            Assert.Equal(Difficulty.Insane, scores.viewDifficulty);

            // Left on the extra entry wraps from 0 to 3, and Right wraps 3 back to 0.
            game.Press(Keys.Down, Keys.Left);
            Assert.Equal(3, scores.viewExtra);
            game.Press(Keys.Right);
            Assert.Equal(0, scores.viewExtra);

            game.Press(Keys.Down, Keys.Left);
            Assert.True(scores.viewOutside);

            game.Press(Keys.Down, Keys.Enter);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void OptionsStepBothWaysWithWrapAndAreSavedOnLeaving()
        {
            game.Press(Keys.Down, Keys.Down, Keys.Enter);
            OptionsMenuScreen options = Assert.IsType<OptionsMenuScreen>(game.Top);

            // Each Down moves to the next option and the key after it steps that option: Left or
            // Right steps a value, Enter toggles level wait.
            game.Press(Keys.Left);
            game.Press(Keys.Down, Keys.Left);
            game.Press(Keys.Down, Keys.Enter);
            game.Press(Keys.Down, Keys.Right);
            game.Press(Keys.Down, Keys.Right);
            game.Press(Keys.Down, Keys.Left);
            // Two Rights on the song entry step it twice, ending on "Jig On", saved as song number
            // 1.
            game.Press(Keys.Down, Keys.Right, Keys.Right);

            Assert.Equal(Difficulty.Insane, Options.currentDifficulty);
            Assert.Equal(3, Options.currentExtra);
            Assert.False(Options.currentLevelWait);
            Assert.True(Options.currentOutsideFirst);
            Assert.Equal(60, Options.currentMusicVolume);
            // MediaPlayer volume runs from 0 to 1, so the music option's 60 must show as 0.6.
            Assert.Equal(0.6f, MediaPlayer.Volume, 3);
            Assert.Equal(40, Options.currentSfxVolume);
            Assert.Equal("Jig On", Options.currentSongName);
            Assert.Equal("Difficulty: Insane", GameFixture.Get<MenuEntry>(options, "difficultyMenuEntry").Text);

            // Leaving the options writes Options.xml into the fixture's container folder.
            game.Press(Keys.Escape);
            Assert.IsType<MainMenuScreen>(game.Top);
            string saved = File.ReadAllText(Path.Combine(game.Container, "Options.xml"));
            Assert.Contains("<currentDifficulty>Insane</currentDifficulty>", saved);
            Assert.Contains("<currentSongNumber>1</currentSongNumber>", saved);
        }

        [Fact]
        public void PauseResumesTheGameOrQuitsToTheMainMenu()
        {
            Options.currentLevelWait = false;
            game.Press(Keys.Enter);
            // Escape in gameplay opens the pause menu; its first entry resumes and its second
            // quits after a question.
            game.Press(Keys.Escape);
            Assert.IsType<PauseMenuScreen>(game.Top);

            game.Press(Keys.Enter);
            Assert.IsType<GameplayScreen>(game.Top);

            game.Press(Keys.Escape, Keys.Down, Keys.Enter);
            Assert.IsType<MessageBoxScreen>(game.Top);
            game.Press(Keys.Enter);
            Assert.IsType<MainMenuScreen>(game.Top);
            // Only the background and the main menu remain not exiting.
            Assert.Equal(2, game.Screens.GetScreens().Count(s => !s.IsExiting));
        }
    }
}
