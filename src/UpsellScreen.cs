using System;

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
    /// <summary>
    /// Appears in the middle of the game engine telling the player they can now
    /// purchase the full game
    /// </summary>
    class UpsellScreen : MenuScreen
    {
        private string[] upsellMessages;
        /// <summary>
        /// This must match the number of messages assigned in the constructor, since Draw walks the
        /// whole array.
        /// </summary>
        private int maxMessages = 2;

        /// <summary>
        /// Constructor
        /// </summary>
        public UpsellScreen()
            : base("Purchase Full Version?")
        {
            // As a popup, the screen lets the game screen underneath stay drawn behind the dimmed
            // overlay.
            IsPopup = true;

            MenuEntry menuEntry1 = new MenuEntry("Unlock Full Version");
            MenuEntry menuEntry2 = new MenuEntry("Quit Game");

            menuEntry1.Selected += new EventHandler<PlayerIndexEventArgs>(UnlockEntrySelected);
            menuEntry2.Selected += new EventHandler<PlayerIndexEventArgs>(QuitGameMenuEntrySelected);

            MenuEntries.Add(menuEntry1);
            MenuEntries.Add(menuEntry2);

            upsellMessages = new string[maxMessages];

            upsellMessages[0] = "Sorry, but this is as far as you can go in the Trial version.";
            upsellMessages[1] = "Unlock the Full version right now to continue your game!";
        }

        /// <summary>
        /// Loading method properly pushing the vector2 into the right place
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            // The menu is placed at half the viewport width and a fixed Y of 450, so it sits below
            // the messages that start at Y 250.
            targetMenuPos = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, 450);
        }

        /// <summary>
        /// When the user presses the back key
        /// </summary>
        /// <param name="playerIndex"></param>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            //ask if they want to quit the game
            DoQuitConfirm();
        }

        /// <summary>
        /// Method for buying the full version of the game
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnlockEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // ShowMarketplace throws when no signed-in profile is present, and that exception is
            // what sends the player to the sign-in prompt.
            try
            {
                //wrap with try, since they need to be logged in
                Guide.ShowMarketplace(e.PlayerIndex);
            }
            catch
            {
                //ask them to sign in
                MessageBoxScreen messageBoxScreen = new MessageBoxScreen("You must sign into LIVE first");

                // Accepting the prompt only opens sign-in. The player must pick Unlock again
                // afterwards.
                messageBoxScreen.Accepted += DoSignIn;

                ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
            }
        }

        /// <summary>
        /// If the user wanted to sign in
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoSignIn(object sender, PlayerIndexEventArgs e)
        {
            // Allows up to four panes, with online profiles only, since the marketplace needs a
            // LIVE account.
            Guide.ShowSignIn(4, true);
        }

        /// <summary>
        /// Quit method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            DoQuitConfirm();
        }

        /// <summary>
        /// Displays the message box asking if the user wants to quit
        /// </summary>
        private void DoQuitConfirm()
        {
            //create the message box
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit?");

            //if they accept
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            //show the message box
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Quits the game and goes to the main menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            //exit all the current screens
            foreach (GameScreen screen in ScreenManager.GetScreens())
                screen.ExitScreen();

            //add on a background and the main menu screen
            ScreenManager.AddScreen(new BackgroundScreen(), ControllingPlayer);
            // Every open screen has already been told to exit, so this rebuilds the menu stack
            // from scratch with a background first and the main menu on top.
            ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
        }

        /// <summary>
        /// Update method, if the trial mode check is true, this screen kills itself
        /// </summary>
        /// <param name="gameTime">Game time</param>
        /// <param name="otherScreenHasFocus">If someone else has focus</param>
        /// <param name="coveredByOtherScreen">If this screen is behind another</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Purchase is noticed by polling each frame. Once trial mode ends, the popup closes
            // and the game underneath carries on.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            //if the game is no longer in the trial mode
            if (!Guide.IsTrialMode)
                //kill the screen
                ExitScreen();
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            //darken the screen and draw the menu
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 7 / 8);
            // The menu entries are drawn before the messages, and the darkening fades in with the
            // transition. For example, a TransitionAlpha of 255 gives 255 * 7 / 8 = 223.
            base.Draw(gameTime);

            //prepare to draw
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            //force the vector2 into a spot on the screen
            Vector2 drawTarget = new Vector2(targetMenuPos.X, 250);

            spriteBatch.Begin();

            //create a color for fading and a float for scalling
            Color color = Color.White;
            // Making the text alpha follow the transition lets it fade in and out with the screen.
            color.A = TransitionAlpha;
            // The text is drawn at 1.25 times its size. The origin is half the unscaled measured
            // size, so each line is still centred on drawTarget.
            float scale = 5.0F / 4.0F;

            //jump through the string list drawing them to the screen
            foreach (string message in upsellMessages)
            {
                //create a vector2 that is the vector2 of the string for just drawing purposes
                Vector2 drawMessage = smallMenuFont.MeasureString(message) / 2;
                // Each line advances Y by its unscaled height, so at a scale of 1.25 lines that
                // sit next to each other overlap slightly.
                spriteBatch.DrawString(smallMenuFont, message, drawTarget, color, 0,
                    drawMessage, scale, SpriteEffects.None, 0);
                //move the drawing vector2 by the font
                drawTarget.Y += smallMenuFont.MeasureString(message).Y;
            }

            spriteBatch.End();
        }
    }
}
