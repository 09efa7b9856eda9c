using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IceNine
{
    /// <summary>
    /// Holds the stack of screens. Each frame it reads the input once, hands it to the top active
    /// screen only, updates every screen and draws those that are not hidden, bottom first.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields
        List<GameScreen> screens = new List<GameScreen>();
        InputState input = new InputState();
        Texture2D blankTexture;

        /// <summary>
        /// Plays the chosen song during the game.
        /// </summary>
        public SongTracker songs;
        #endregion

        #region Properties
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The menu font, shared by the menus and message boxes.
        /// </summary>
        public SpriteFont Font { get; private set; }
        #endregion

        public ScreenManager(Game game)
            : base(game)
        {
            songs = new SongTracker(this, Options.maxSongs);
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>(@"Fonts\MenuFont");

            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new Color[] { Color.White });

            // Screens added before the graphics device was ready load now.
            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            // Top first, over a copy: screens add and remove screens while they update.
            GameScreen[] current = screens.ToArray();
            for (int i = current.Length - 1; i >= 0; i--)
            {
                GameScreen screen = current[i];
                if (!screens.Contains(screen))
                    continue;

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // The first screen that is on takes the input; the ones below lose the focus.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;

            // Before LoadContent runs, the screen is loaded there instead.
            if (SpriteBatch != null)
                screen.LoadContent();

            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (SpriteBatch != null)
                screen.UnloadContent();

            screens.Remove(screen);
        }

        /// <summary>
        /// A copy, so that callers may exit screens while they walk it.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Darkens the whole screen: 0 leaves it as it is, 255 makes it black.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            SpriteBatch.Begin();
            SpriteBatch.Draw(blankTexture, GraphicsDevice.Viewport.Bounds, new Color(0, 0, 0, alpha));
            SpriteBatch.End();
        }
    }
}
