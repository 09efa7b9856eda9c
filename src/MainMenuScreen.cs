/*
 * Builds the four-entry main menu and hooks each entry's Selected event to a handler that pushes
 * another screen onto the ScreenManager. Each new screen gets the index of the player who chose
 * the entry, so it listens to that player only. Exit and the cancel input both run the OnCancel
 * override, which opens a confirmation box instead of closing the menu. Only accepting that box
 * ends the program.
 */
using Microsoft.Xna.Framework;

namespace IceNine
{
    /// <summary>
    /// The first menu: play, high scores, options and exit.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        public MainMenuScreen()
            : base("Main Menu")
        {
            MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
            MenuEntry highScoresMenuEntry = new MenuEntry("High Scores");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            highScoresMenuEntry.Selected += HighScoresMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            // Exit uses MenuScreen's event-shaped OnCancel overload, which calls the override
            // below, so choosing Exit and pressing cancel act the same.
            exitMenuEntry.Selected += OnCancel;

            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The game draws its own background, so the menu screens all go.
            foreach (GameScreen screen in ScreenManager.GetScreens())
                screen.ExitScreen();

            // The exiting screens stay in the list while they fade out, so this screen goes on top
            // of them. It takes the input from the next frame, because the update loop walks a
            // copy of the list made before this handler ran.
            ScreenManager.AddScreen(new GameplayScreen(), e.PlayerIndex);
        }

        void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoresScreen(), e.PlayerIndex);
        }

        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Exit, or backing out of the main menu, asks before it ends the program.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to exit?");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }
    }
}
