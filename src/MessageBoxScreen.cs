/*
 * Shows a message in the middle of the screen. Because it is a popup, the screens below stay
 * drawn, and it darkens them. HandleInput raises Accepted on select or Cancelled on cancel,
 * passing the player who pressed, and then closes the box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IceNine
{
    /// <summary>
    /// A popup message over the dimmed screens below. Select raises Accepted, cancel raises
    /// Cancelled; either closes the box.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public MessageBoxScreen(string message)
            : this(message, true)
        {
        }

        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.message = message;
            if (includeUsageText)
                this.message += "\nEnter, Space or A = OK\nEscape or B = Cancel";

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            EventHandler<PlayerIndexEventArgs> handler;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                handler = Accepted;
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                handler = Cancelled;
            else
                return;

            // The box exits after a select or cancel press whether or not a handler is attached.
            if (handler != null)
                handler(this, new PlayerIndexEventArgs(playerIndex));

            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Subtracting the measured text size from the viewport size and halving the result
            // puts the middle of the text block at the middle of the screen.
            Vector2 position = (new Vector2(viewport.Width, viewport.Height) - font.MeasureString(message)) / 2;

            // This is integer arithmetic. Fully on, 255 * 2 / 3 = 170, so the screens below are
            // darkened by about two thirds, and the darkening fades in and out with the box.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, position, Color.White * (TransitionAlpha / 255.0F));
            spriteBatch.End();
        }
    }
}
