/*
 * A menu screen that shows one high-score table at a time and lets the player pick which one by
 * cycling the difficulty, the extra-life setting and the inside/outside flag. It opens on the
 * current game options and rebuilds its selector labels after every change. Draw reads the chosen
 * cell of HighScores.data each frame, so any change to the scores shows on the next frame without
 * a refresh.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace IceNine
{
    class HighScoresScreen : MenuScreen
    {
        MenuEntry difficultyMenuEntry;
        MenuEntry extraMenuEntry;
        MenuEntry outsideMenuEntry;
        MenuEntry saveMenuEntry;
        MenuEntry loadMenuEntry;
        MenuEntry backMenuEntry;
        MenuEntry testMenuEntry;

        Vector2 targetListPos;
        /// <summary>
        /// Wraps around: stepping past Insane gives Easy and going below zero gives Insane, so the
        /// ++ and -- in the handlers cycle through all four levels.
        /// </summary>
        public Difficulty viewDifficulty { get { return difficulty; } set { if (value > Difficulty.Insane) difficulty = Difficulty.Easy; else if (value < 0) difficulty = Difficulty.Insane; else difficulty = value; } }
        protected Difficulty difficulty;
        /// <summary>
        /// Wraps the same way over Options.extraPoints indices; with three options, 3 becomes 0 and
        /// -1 becomes 2.
        /// </summary>
        public int viewExtra { get { return extra; } set { if (value >= Options.extraPoints.Length) extra = 0; else if (value < 0) extra = Options.extraPoints.Length - 1; else extra = value; } }
        protected int extra;
        /// <summary>
        /// Becomes the third table index through Convert.ToInt32: false is 0 (Inside) and true is 1
        /// (Outside).
        /// </summary>
        public bool viewOutside { get { return outside; } set { outside = value; } }
        protected bool outside;

        public HighScoresScreen()
            : base("High Scores")
        {
            // Starts on the table for the current game options; going through the properties
            // applies their wrap checks.
            viewDifficulty = Options.currentDifficulty;
            viewExtra = Options.currentExtra;
            viewOutside = Options.currentOutsideFirst;

            difficultyMenuEntry = new MenuEntry(string.Empty);
            extraMenuEntry = new MenuEntry(string.Empty);
            outsideMenuEntry = new MenuEntry(string.Empty);

            testMenuEntry = new MenuEntry("Test");
            saveMenuEntry = new MenuEntry("Save");
            loadMenuEntry = new MenuEntry("Load");

            backMenuEntry = new MenuEntry("Done");

            // Must follow the view assignments above, because the labels read those values.
            SetMenuEntryText();

            difficultyMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(DifficultyMenuEntrySelected);
            // Right does the same as select and steps forward; left steps back.
            difficultyMenuEntry.EntryRight += new EventHandler<PlayerIndexEventArgs>(DifficultyMenuEntrySelected);
            difficultyMenuEntry.EntryLeft += new EventHandler<PlayerIndexEventArgs>(DifficultyMenuEntryLeft);
            extraMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(ExtraMenuEntrySelected);
            extraMenuEntry.EntryRight += new EventHandler<PlayerIndexEventArgs>(ExtraMenuEntrySelected);
            extraMenuEntry.EntryLeft += new EventHandler<PlayerIndexEventArgs>(ExtraMenuEntryLeft);
            outsideMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OutsideMenuEntrySelected);
            outsideMenuEntry.EntryRight += new EventHandler<PlayerIndexEventArgs>(OutsideMenuEntrySelected);
            // Every direction toggles, because the flag has only two values.
            outsideMenuEntry.EntryLeft += new EventHandler<PlayerIndexEventArgs>(OutsideMenuEntrySelected);

            saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(SaveMenuEntrySelected);
            loadMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(LoadMenuEntrySelected);

            backMenuEntry.Selected += OnCancel;
            testMenuEntry.Selected += TestMenuEntrySelected;

            MenuEntries.Add(difficultyMenuEntry);
            MenuEntries.Add(extraMenuEntry);
            MenuEntries.Add(outsideMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Names start about a third of the way across the viewport, and Draw mirrors this x to
            // end the scores the same distance from the right edge; on a 1280-wide viewport names
            // start at x=406 and scores end at x=874.
            targetListPos = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 3 - 20, 125);
            targetMenuPos.Y = 550;

            // Loaded after base.LoadContent, so this font replaces any the base set and is the one
            // Draw uses.
            menuFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\Highscore");
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public void SetMenuEntryText()
        {
            difficultyMenuEntry.Text = "High scores for difficulty: " + viewDifficulty.ToString();
            // viewExtra indexes extraPointsDisplay, so that array needs at least as many entries
            // as extraPoints.
            extraMenuEntry.Text = "High scores for extra life at: " + Options.extraPointsDisplay[viewExtra];
            outsideMenuEntry.Text = "High scores for ships lost from the: " + (viewOutside ? "Outside" : "Inside");
        }

        /// <summary>
        /// Takes player one's gamertag if anyone is signed in and opens the guide keyboard with it
        /// as the default text; GetText runs when input ends. With nobody signed in, the title
        /// reads "Hey !".
        /// </summary>
        void TestMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Gamer signedInGamer = null;
            string gamerName = null;

            // find first signed in gamer
            if (null == signedInGamer)
            {
                if (SignedInGamer.SignedInGamers.Count > 0)
                {
                    signedInGamer = SignedInGamer.SignedInGamers[PlayerIndex.One];
                    gamerName = signedInGamer.Gamertag;
                }
            }

            String title = "Hey " + gamerName + "!";
            String description = "Enter your name";
            String name = gamerName;

            Guide.BeginShowKeyboardInput(
                PlayerIndex.One,
                title,
                description,
                name,
                GetText, null);
        }

        /// <summary>
        /// Guide callback: it inserts the fixed score 6001 into the table for the current game
        /// options, not the one on view. Against the default scores it lands at index 4, above the
        /// 6000 entry.
        /// </summary>
        void GetText(IAsyncResult result)
        {
            String inputText = Guide.EndShowKeyboardInput(result);
            int score = 6001;
            int position = HighScores.FindScorePosition(score);
            if (position >= 0)
                HighScores.AddScoreAt(score, inputText, position);
        }

        /// <summary>
        /// Bound to both select and right; the viewDifficulty setter wraps Insane back to Easy.
        /// </summary>
        void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // advance to the next difficulty
            viewDifficulty++;

            // set the menu entry name
            SetMenuEntryText();
        }

        void DifficultyMenuEntryLeft(object sender, PlayerIndexEventArgs e)
        {
            // go back to the previous difficulty
            viewDifficulty--;

            // set the menu entry name
            SetMenuEntryText();
        }

        /// <summary>
        /// Bound to both select and right; the viewExtra setter wraps past the last option back to
        /// 0.
        /// </summary>
        void ExtraMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // advance to the next extra life setting
            viewExtra++;

            // set the menu entry name
            SetMenuEntryText();
        }

        void ExtraMenuEntryLeft(object sender, PlayerIndexEventArgs e)
        {
            // go back to the previous extra life setting
            viewExtra--;

            // set the menu entry name
            SetMenuEntryText();
        }

        void OutsideMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // toggle outside
            viewOutside = !viewOutside;

            // set the menu entry name
            SetMenuEntryText();
        }

        void SaveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Writes the in-memory high scores through StorageTracker.
            StorageTracker.Save(FileType.HighScores);
        }

        void LoadMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Passes this screen to StorageTracker along with the file type.
            StorageTracker.Load(FileType.HighScores, this);
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Vector2 targetPos = targetListPos;
            Vector2 scorePos = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width - targetPos.X, targetPos.Y);
            Vector2 origin;
            // Uses TransitionAlpha as the alpha so the list fades together with the screen
            // transition.
            Color textColor = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();

            // Draw each entry in the high score table.
            for (int i = 0; i < HighScores.data.table[(int)viewDifficulty][viewExtra][Convert.ToInt32(viewOutside)].names.Length; i++)
            {
                spriteBatch.DrawString(menuFont, HighScores.data.table[(int)viewDifficulty][viewExtra][Convert.ToInt32(viewOutside)].names[i] + " ", targetPos, textColor);
                
                // An origin at the text's full width makes scorePos the right end of each score,
                // so scores of any length line up on the right.
                origin = new Vector2(menuFont.MeasureString(HighScores.data.table[(int)viewDifficulty][viewExtra][Convert.ToInt32(viewOutside)].scores[i].ToString()).X, 0);
                
                spriteBatch.DrawString(menuFont, HighScores.data.table[(int)viewDifficulty][viewExtra][Convert.ToInt32(viewOutside)].scores[i].ToString(), scorePos, textColor, 0, origin, 1, SpriteEffects.None, 0);
                
                // Both columns advance by one line per entry, which keeps each name level with its
                // score.
                targetPos.Y += menuFont.LineSpacing;
                scorePos.Y += menuFont.LineSpacing;
            }

            spriteBatch.End();

            // The base draws the menu entries after the list, in its own pass.
            base.Draw(gameTime);
        }
    }
}
