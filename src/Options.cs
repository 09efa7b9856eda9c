/*
 * Keeps the game's settings in a serializable SaveOptions instance and exposes them through the
 * static Options class, whose properties all forward to the shared Options.data object. Every
 * ranged setter wraps instead of clamping: stepping past one end lands on the other, so repeated
 * increments or decrements cycle through the choices. The two volume setters also push the new
 * value straight to the XNA MediaPlayer and SoundEffect master volume. Options.data can be
 * replaced as a whole, for example by StorageTracker after deserializing, and the static
 * properties then read from the new object.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace IceNine
{
    /// <summary>
    /// Serializable options class
    /// This is what actually gets saved to the disk 
    /// </summary>
    [Serializable]
    public class SaveOptions
    {
        #region Fields
        Difficulty difficulty;
        int extra;
        bool levelWait;
        bool outsideFirst;
        int musicVolume;
        int sfxVolume;
        /// <summary>
        /// Static, so one value is shared by every SaveOptions instance, and each new instance
        /// resets it through the constructor.
        /// </summary>
        static int songNumber;
        #endregion

        #region Properties
        public Difficulty currentDifficulty
        {
            get
            {
                return difficulty;
            }
            set
            {
                // Wraps around the enum range: a value above Insane becomes Easy, and one below
                // Easy becomes Insane.
                if (value > Difficulty.Insane)
                    difficulty = Difficulty.Easy;
                else if (value < Difficulty.Easy)
                    difficulty = Difficulty.Insane;
                else
                    difficulty = value;
            }
        }

        public int currentExtra
        {
            get
            {
                return extra;
            }
            set
            {
                // Index into Options.extraPoints. With its four entries, 4 wraps to 0 and -1 wraps
                // to 3, the "Never" entry.
                if (value >= Options.extraPoints.Length)
                    extra = 0;
                else if (value < 0)
                    extra = Options.extraPoints.Length - 1;
                else
                    extra = value;
            }
        }

        public bool currentLevelWait
        {
            get
            {
                return levelWait;
            }
            set
            {
                levelWait = value;
            }
        }

        public bool currentOutsideFirst
        {
            get
            {
                return outsideFirst;
            }
            set
            {
                outsideFirst = value;
            }
        }

        public int currentMusicVolume
        {
            get
            {
                return musicVolume;
            }
            set
            {
                // Routed through UpdateMusicVolume so the wrap-around and the MediaPlayer volume
                // change stay together.
                UpdateMusicVolume(value);
            }
        }

        public int currentSfxVolume
        {
            get
            {
                return sfxVolume;
            }
            set
            {
                UpdateSfxVolume(value);
            }
        }

        public int currentSongNumber
        {
            get
            {
                return songNumber;
            }
            set
            {
                // The range 0 to 5 matches the six entries of Options.songList, so 6 wraps to 0
                // and -1 wraps to 5.
                if (value > 5)
                    songNumber = 0;
                else if (value < 0)
                    songNumber = 5;
                else
                    songNumber = value;
            }
        }
        #endregion

        /// <summary>
        /// Constructor, sets the default options
        /// </summary>
        public SaveOptions()
        {
            difficulty = Difficulty.Easy;
            extra = 0;
            levelWait = true;
            outsideFirst = false;
            // The volumes are assigned directly here rather than through the Update methods, so
            // constructing an instance does not change the player or sound-effect volume.
            musicVolume = 50;
            sfxVolume = 50;
            // Index 5 is "Random" in Options.songList.
            songNumber = 5;
        }

        /// <summary>
        /// Change the volume of the music
        /// </summary>
        /// <param name="volume">New volume</param>
        public void UpdateMusicVolume(int volume)
        {
            // Out-of-range values wrap rather than clamp: 101 becomes 0 and -1 becomes 100.
            if (volume > 100)
                musicVolume = 0;
            else if (volume < 0)
                musicVolume = 100;
            else
                musicVolume = volume;

            // Dividing by the float 100.0F maps 0–100 onto 0.0–1.0, so 50 gives 0.5. An integer
            // divisor would truncate every value below 100 to 0.
            MediaPlayer.Volume = musicVolume / 100.0F;
        }

        /// <summary>
        /// Changes the volume of the SFX
        /// </summary>
        /// <param name="volume"></param>
        public void UpdateSfxVolume(int volume)
        {
            if (volume > 100)
                sfxVolume = 0;
            else if (volume < 0)
                sfxVolume = 100;
            else
                sfxVolume = volume;

            // Same scaling as the music volume, but applied to the global master volume for all
            // sound effects.
            SoundEffect.MasterVolume = sfxVolume / 100.0F;
        }
    }

    /// <summary>
    /// Static wrapper for SaveOptions
    /// </summary>
    public static class Options
    {
        #region Fields
        //the object that actually gets saved
        public static SaveOptions data = new SaveOptions();

        //max songs
        public const int maxSongs = 4;
        //items appended to the songlist (no music and random)
        public const int extraSongItems = 2;
        //name of the songs
        public static string[] songList = { 
            "Background Bike",
            "Jig On",
            "Reef",
            "Tamber",
            "No Music",
            "Random"};
        //different scores that can get an extra life
        public static int[] extraPoints = {5000, 10000, 20000, -1};
        //names of these scores
        public static string[] extraPointsDisplay = { "5,000", "10,000", "20,000", "Never" };
        #endregion

        #region Properties
        /// <summary>
        /// Forwards to whatever object Options.data currently holds, so after data is replaced
        /// these properties reflect the replacement.
        /// </summary>
        public static Difficulty currentDifficulty
        {
            get
            {
                return data.currentDifficulty;
            }
            set
            {
                data.currentDifficulty = value;
            }
        }

        public static int currentExtra
        {
            get
            {
                return data.currentExtra;
            }
            set
            {
                data.currentExtra = value;
            }
        }

        public static bool currentLevelWait
        {
            get
            {
                return data.currentLevelWait;
            }
            set
            {
                data.currentLevelWait = value;
            }
        }

        public static bool currentOutsideFirst
        {
            get
            {
                return data.currentOutsideFirst;
            }
            set
            {
                data.currentOutsideFirst = value;
            }
        }

        public static int currentSongNumber
        {
            get
            {
                return data.currentSongNumber;
            }
            set
            {
                data.currentSongNumber = value;
            }
        }

        /// <summary>
        /// Indexes songList with the song number. Because that setter keeps the number between 0
        /// and 5, the lookup stays inside the six-entry list.
        /// </summary>
        public static string currentSongName
        {
            get
            {
                return songList[data.currentSongNumber];
            }
        }

        public static int currentMusicVolume
        {
            get
            {
                return data.currentMusicVolume;
            }
            set
            {
                data.currentMusicVolume = value;
            }
        }

        public static int currentSfxVolume
        {
            get
            {
                return data.currentSfxVolume;
            }
            set
            {
                data.currentSfxVolume = value;
            }
        }
        #endregion
    }
}
