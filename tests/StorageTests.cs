/*
 * Saves options and high scores through StorageTracker into the fixture's container folder and
 * loads them back, checking what survives a round trip, what trial mode keeps off disk, and that a
 * missing file leaves memory alone.
 */
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace IceNine.Tests
{
    [Collection("game")]
    public class StorageTests
    {
        GameFixture game;

        public StorageTests(GameFixture game)
        {
            this.game = game;
            // Both files are removed first so the checks see only what this test wrote; deleting a
            // missing file is no error.
            foreach (string file in new[] { "Options.xml", "HighScores.xml" })
                File.Delete(Path.Combine(game.Container, file));
        }

        bool Saved(string file)
        {
            return File.Exists(Path.Combine(game.Container, file));
        }

        [Fact]
        public void OptionsAreSavedAndLoadedBack()
        {
            Options.data = new SaveOptions();
            Options.currentDifficulty = Difficulty.Hard;
            Options.currentLevelWait = false;
            Options.currentMusicVolume = 30;
            Options.currentSongNumber = 2;
            StorageTracker.Save(FileType.Options);

            Options.data = new SaveOptions();
            StorageTracker.Load(FileType.Options, null);

            Assert.Equal(Difficulty.Hard, Options.currentDifficulty);
            Assert.False(Options.currentLevelWait);
            Assert.Equal(30, Options.currentMusicVolume);
            // Song number 2 comes back as the song named "Reef".
            Assert.Equal("Reef", Options.currentSongName);
        }

        [Fact]
        public void HighScoresAreSavedAndLoadedBackInTheFullVersion()
        {
            // Trial mode keeps high scores off disk, so it is turned off here and put back in
            // finally for the other tests sharing the game.
            Guide.SimulateTrialMode = false;
            try
            {
                HighScores.data = new SaveHighScores();
                HighScores.data.AddScoreAt(7500, "Saved", 3, Difficulty.Normal, 2, true);
                StorageTracker.Save(FileType.HighScores);

                HighScores.data = new SaveHighScores();
                StorageTracker.Load(FileType.HighScores, null);

                // The arguments 3, Normal, 2 and true land at table[Normal][2][1], slot 3.
                Assert.Equal("Saved", HighScores.data.table[(int)Difficulty.Normal][2][1].names[3]);
                Assert.Equal(7500, HighScores.data.table[(int)Difficulty.Normal][2][1].scores[3]);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void TheTrialSavesNoHighScores()
        {
            StorageTracker.Save(FileType.HighScores);
            Assert.False(Saved("HighScores.xml"));

            // Saving everything in trial mode still writes the options file.
            StorageTracker.Save(FileType.All);
            Assert.True(Saved("Options.xml"));
            Assert.False(Saved("HighScores.xml"));
        }

        [Fact]
        public void ALoadWithNoFileKeepsTheDataInMemory()
        {
            Options.currentDifficulty = Difficulty.Insane;
            HighScores.data.AddScoreAt(1, "Kept", 0, Difficulty.Easy, 0, false);

            // The constructor deleted both files, so this load finds neither and must keep the
            // values set just above.
            StorageTracker.Load(FileType.All, null);

            Assert.Equal(Difficulty.Insane, Options.currentDifficulty);
            Assert.Equal("Kept", HighScores.data.table[0][0][0].names[0]);
        }
    }
}
