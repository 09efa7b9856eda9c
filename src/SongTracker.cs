using System.Collections.Generic;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace IceNine
{
    public class SongTracker
    {
        #region Fields
        private ScreenManager screenManager;
        private ContentManager content;
        private Dictionary<string, Song> songs;
        private int maxSongs;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ScreenManager"></param>
        /// <param name="MaxSongs"></param>
        public SongTracker(ScreenManager ScreenManager, int MaxSongs)
        {
            // The ScreenManager is needed for its Game.Services, which the ContentManager below
            // uses to load songs.
            screenManager = ScreenManager;

            // A private ContentManager lets Unload drop the songs without touching the game's
            // other content.
            content = new ContentManager(screenManager.Game.Services, "Content");

            songs = new Dictionary<string, Song>();

            maxSongs = MaxSongs;
        }

        /// <summary>
        /// Destructor, when this class goes out of scope
        /// </summary>
        ~SongTracker()
        {
            Unload();
        }

        /// <summary>
        /// Plays the song in question
        /// also handled special names
        /// </summary>
        /// <param name="SongName"></param>
        public void Play(string SongName)
        {
            //if the user wants no music
            if (SongName == "No Music")
            {
                //stop the current song
                MediaPlayer.Stop();
            }
            else
            {
                //if the option is random, grab a random song from the list
                if (SongName == "Random")
                {
                    Random rand = new Random();
                    // rand.Next(maxSongs) gives 0 to maxSongs - 1. With maxSongs at 4 this picks
                    // one of the first four names and never "No Music" or "Random". A maxSongs
                    // above 4 could pick those special names as if they were song files.
                    SongName = Options.songList[rand.Next(maxSongs)];
                }

                //if we have never played this song before
                if (!songs.ContainsKey(SongName))
                {
                    //load it
                    songs.Add(SongName, content.Load<Song>("Music\\" + SongName));
                }

                //and play it
                MediaPlayer.Play(songs[SongName]);
                // Set on every play so the chosen track loops until another choice is made.
                MediaPlayer.IsRepeating = true;
            }
        }

        /// <summary>
        /// Clears all the songs out of memory
        /// </summary>
        public void Unload()
        {
            // The cache is cleared along with the content, so the next Play reloads the song from
            // content instead of using a disposed Song.
            songs.Clear();

            content.Unload();
        }
    }
}
