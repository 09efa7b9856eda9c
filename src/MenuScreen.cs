/*
 * Keeps the list of entries that subclasses fill through MenuEntries, plus the index of the
 * selected one. It turns menu input from the controlling player into selection moves, entry events
 * or OnCancel, and draws the title and the entries centred and faded by the transition alpha.
 * LoadContent must run before Draw, because it sets the fonts and targetMenuPos that Draw and
 * DrawCentred use.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IceNine
{
    /// <summary>
    /// A title over a list of entries, centred on targetMenuPos.X and starting at targetMenuPos.Y.
    /// Up and down move the selection, select and left/right raise the entry's events, cancel
    /// calls OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Indexes menuEntries. HandleInput wraps it modulo the entry count, which assumes the list
        /// is not empty.
        /// </summary>
        int selectedEntry = 0;
        string menuTitle;

        protected Vector2 targetMenuPos;
        protected SpriteFont menuFont;
        protected SpriteFont smallMenuFont;

        const float titlePosY = 80;
        #endregion

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            menuFont = ScreenManager.Font;
            smallMenuFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\SmallMenuFont");
            // The entries start 250 pixels down, centred across the screen; a 1280-wide viewport
            // puts X at 640.
            targetMenuPos = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, 250);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuUp(ControllingPlayer, out playerIndex))
                selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;

            if (input.IsMenuDown(ControllingPlayer, out playerIndex))
                selectedEntry = (selectedEntry + 1) % menuEntries.Count;

            // Select, left, right and cancel are checked in that order and exclude one another, so
            // at most one of them acts per frame, on the entry chosen after any up or down move.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            else if (input.IsMenuLeft(ControllingPlayer, out playerIndex))
                menuEntries[selectedEntry].OnEntryLeft(playerIndex);
            else if (input.IsMenuRight(ControllingPlayer, out playerIndex))
                menuEntries[selectedEntry].OnEntryRight(playerIndex);
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                OnCancel(playerIndex);
        }

        /// <summary>
        /// Backing out of the menu closes it.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets an entry's Selected event back out of the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // TransitionAlpha of 0 to 255 becomes a 0 to 1 factor that multiplies every colour, so
            // the title and the entries fade with the transition.
            float fade = TransitionAlpha / 255.0F;
            Vector2 position = targetMenuPos;

            spriteBatch.Begin();

            DrawCentred(spriteBatch, menuTitle, new Vector2(targetMenuPos.X, titlePosY), Color.White * fade);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                Color color = i == selectedEntry ? Color.Yellow : Color.White;
                DrawCentred(spriteBatch, menuEntries[i].Text, position, color * fade);
                // Each entry sits one font line below the one before.
                position.Y += menuFont.LineSpacing;
            }

            spriteBatch.End();
        }

        void DrawCentred(SpriteBatch spriteBatch, string text, Vector2 position, Color color)
        {
            // An origin at half the measured width makes position the top centre of the text; a
            // 200-pixel-wide string at X 640 spans 540 to 740.
            Vector2 origin = new Vector2(menuFont.MeasureString(text).X / 2, 0);
            spriteBatch.DrawString(menuFont, text, position, color, 0, origin, 1, SpriteEffects.None, 0);
        }
    }
}
