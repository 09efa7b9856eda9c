/*
 * Checks the screens the fixture recorded after its first three frames, before any test changed
 * them, and a 1280 by 720 viewport.
 */
using Xunit;

namespace IceNine.Tests
{
    [Collection("game")]
    public class StartTests
    {
        GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void GameStartsOnTheBackgroundAndTheMainMenu()
        {
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.FirstScreens);
            Assert.Equal(1280, game.Game.GraphicsDevice.Viewport.Width);
            Assert.Equal(720, game.Game.GraphicsDevice.Viewport.Height);
        }
    }
}
