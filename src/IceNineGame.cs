using Microsoft.Xna.Framework;

namespace IceNine
{
    /// <summary>
    /// The game: a 1280x720 window whose screens the ScreenManager runs.
    /// </summary>
    public class IceNineGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public IceNineGame()
        {
            // The HUD and the high-score columns are laid out for 1280x720.
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            // The saved options and high scores, once for the whole session.
            StorageTracker.Load(FileType.All, null);

            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new MainMenuScreen(), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }

    static class Program
    {
        static void Main()
        {
            using (IceNineGame game = new IceNineGame())
                game.Run();
        }
    }
}
