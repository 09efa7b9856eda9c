/*
 * Shows a trial-expired message that fades in, opens the marketplace on a new press of a face
 * button or a numpad key, and after five seconds of being active replaces itself with the
 * background and main menu screens. Update records the game time of the first active frame in
 * screenStart. Draw measures its fade from that same timestamp, so the two methods share it.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;





namespace IceNine
{
	class UpsellScreen : GameScreen
    {
		TimeSpan					screenStart;
		const int					screenPause = 5;
		const int					fadeTime = 1;
		Vector2						centerPoint;
		SpriteFont					font;
		string						upsellString =
"The Trial Mode of Ice 9 has expired.  Get the full version to play until you reach the end of the game.";

		public UpsellScreen() : base()
				
		{
			this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
			// A negative start marks the timer as not yet started; Update overwrites it on the
			// first frame the screen is active.
			screenStart = TimeSpan.FromSeconds(-1);
	}


		 public override void LoadContent()
        {
            // Get the viewport.           
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

			// Width and height are halved as integers before the cast, so an odd width such as
			// 1281 gives 640.
			centerPoint = new Vector2((float)(viewport.Width / 2), (float)(viewport.Height / 2));

			font = ScreenManager.Font;

            base.LoadContent();
        }



		 public override void HandleInput(InputState input)
        {
			if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs 
            int playerIndex = (int)ControllingPlayer.Value;

            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

			// Trigger buy game on player input.
				PlayerIndex player;
				// A new press of A, B, X or Y opens the marketplace for the controlling player;
				// the numpad branch below does the same for keys 0 to 9.
				if (input.IsNewPress(Buttons.B, ControllingPlayer, out player) ||
					input.IsNewPress(Buttons.A, ControllingPlayer, out player) ||
					input.IsNewPress(Buttons.X, ControllingPlayer, out player) ||
					input.IsNewPress(Buttons.Y, ControllingPlayer, out player))
				{
					Guide.ShowMarketplace(ControllingPlayer.Value);
				}
				else if (input.IsNewKeyPress(Keys.NumPad1, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad2, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad3, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad4, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad5, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad6, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad7, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad8, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad9, ControllingPlayer, out player) ||
					input.IsNewKeyPress(Keys.NumPad0, ControllingPlayer, out player))
				{
					Guide.ShowMarketplace(ControllingPlayer.Value);
				}
}



		/// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
			if (IsActive)
			{
				if (screenStart < TimeSpan.Zero)
				{
					screenStart = gameTime.TotalGameTime;
				}
				else
				{
					TimeSpan screenCurrent = gameTime.TotalGameTime - screenStart;

					// Seconds is the whole-seconds part of the elapsed time, so 5.2 seconds reads
					// as 5 and the screen exits.
					if (screenCurrent.Seconds >= screenPause)
					{
						// Exit upsell to main menu screen
						ScreenManager.AddScreen(new BackgroundScreen(), ControllingPlayer);
						ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
						ExitScreen();
					}
				}
			}
		}


		/// <summary>
		/// Draws the upsell message, fading it in.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			TimeSpan screenCurrent = gameTime.TotalGameTime - screenStart;
			// The fade term uses whole seconds over fadeTime, so it is 0 during the first second
			// and 255 or more after it. Math.Min then caps it by the transition alpha scaled by
			// 255.
			byte fadeAlpha = (byte)Math.Min(255 * TransitionAlpha, 255 * (screenCurrent.Seconds / (float)fadeTime));
			Color tintColor = new Color(fadeAlpha, fadeAlpha, fadeAlpha);
			
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			spriteBatch.Begin();

			// Setting the origin at half the measured width centres the text horizontally on
			// centerPoint, with its top edge at the screen's vertical middle.
			Vector2 origin = new Vector2(font.MeasureString(upsellString).X / 2.0f, 0.0f);
			spriteBatch.DrawString(font, upsellString, centerPoint, tintColor, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);

			spriteBatch.End();
		}
	}
}
