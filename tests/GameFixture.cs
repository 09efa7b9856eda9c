/*
 * Runs one shared game for the xUnit collection named "game" and lets tests step it frame by
 * frame, feed it keys or thumbstick input, and read or write private fields. The constructor
 * points saved data at a temporary folder, builds the game and records its first screens. Every
 * class in the collection shares this game, its screen stack and all static data, so each class
 * must reset what it relies on.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IceNine.Tests
{
    /// <summary>
    /// xUnit builds one GameFixture for every class marked with this collection and runs those
    /// classes one after another, never in parallel.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }

    /// <summary>
    /// One real game for all tests (MonoGame runs one at a time), stepped frame by frame.
    /// Saved files go to a folder of the test run's own.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "IceNineTests" + Environment.ProcessId);
        public readonly IceNineGame Game;
        public readonly ScreenManager Screens;
        public readonly Type[] FirstScreens;

        public GameFixture()
        {
            // Set before the game is built, so the local application data folder that a storage
            // container uses resolves inside DataFolder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Game = new IceNineGame();
            Game.IsFixedTimeStep = false;
            Screens = Game.Components.OfType<ScreenManager>().Single();
            Step(3);
            FirstScreens = Screens.GetScreens().Select(s => s.GetType()).ToArray();
        }

        public string Container
        {
            get { return Path.Combine(DataFolder, "IceNine"); }
        }

        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        public void StepUntil(Func<bool> done, int maxFrames = 1500)
        {
            // done is checked before each frame, so a condition that already holds runs no frame;
            // after maxFrames the assert fails rather than looping forever.
            for (int i = 0; i < maxFrames && !done(); i++)
                Game.RunOneFrame();
            Assert.True(done());
        }

        public GameScreen Top
        {
            // Screens still transitioning off are skipped; Last throws if every screen is exiting.
            get { return Screens.GetScreens().Last(s => !s.IsExiting); }
        }

        /// <summary>
        /// Back to the background and the main menu, as the game starts.
        /// </summary>
        public void Restart()
        {
            foreach (GameScreen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            Screens.AddScreen(new BackgroundScreen(), null);
            Screens.AddScreen(new MainMenuScreen(), null);
            Step(1);
        }

        /// <summary>
        /// Hands the top screen one frame of input in which the keys went down.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            // Each key gets a fresh InputState and its own frame, so Press(Down, Enter) is two
            // presses in turn, not both at once.
            foreach (Keys key in keys)
            {
                InputState input = new InputState();
                input.CurrentKeyboardStates[0] = new KeyboardState(key);
                Top.HandleInput(input);
                Step(1);
            }
        }

        public void Pad(Vector2 leftStick, Buttons buttons)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(leftStick, Vector2.Zero),
                new GamePadTriggers(), new GamePadButtons(buttons), new GamePadDPad());
            Top.HandleInput(input);
        }

        public static T Get<T>(object target, string field)
        {
            // Only non-public instance fields declared on the object's runtime type are found;
            // with an unknown name GetField returns null and this line throws.
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }
    }
}
