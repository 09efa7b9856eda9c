/*
 * Builds seven option entries through AddOption. Each entry's closure changes one field of Options
 * by a step of +1 or -1 and then rewrites every entry's text from the current values. The two
 * yes/no options ignore the step and flip in either direction. Cancelling writes the options
 * through StorageTracker before the menu closes.
 */
using System;
using Microsoft.Xna.Framework;

namespace IceNine
{
    /// <summary>
    /// One entry per option. Select and right step forward, left steps back; the setters of
    /// SaveOptions wrap the values. Leaving the screen saves the options.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Volumes move by this much per press, so one right press on music volume adds 10.
        /// </summary>
        const int volumeStep = 10;

        MenuEntry difficultyMenuEntry;
        MenuEntry extraMenuEntry;
        MenuEntry levelWaitMenuEntry;
        MenuEntry outsideMenuEntry;
        MenuEntry musicVolumeMenuEntry;
        MenuEntry sfxVolumeMenuEntry;
        MenuEntry songMenuEntry;

        public OptionsMenuScreen()
            : base("Options")
        {
            difficultyMenuEntry = AddOption(step => Options.currentDifficulty += step);
            extraMenuEntry = AddOption(step => Options.currentExtra += step);
            levelWaitMenuEntry = AddOption(step => Options.currentLevelWait = !Options.currentLevelWait);
            outsideMenuEntry = AddOption(step => Options.currentOutsideFirst = !Options.currentOutsideFirst);
            musicVolumeMenuEntry = AddOption(step => Options.currentMusicVolume += step * volumeStep);
            sfxVolumeMenuEntry = AddOption(step => Options.currentSfxVolume += step * volumeStep);
            songMenuEntry = AddOption(step => Options.currentSongNumber += step);

            // SetMenuEntryText writes to all seven entry fields, so it can only run after every
            // AddOption call. Until then the entries have empty text.
            SetMenuEntryText();
        }

        /// <summary>
        /// Adds an entry that changes its option by +1 (select, right) or -1 (left).
        /// </summary>
        MenuEntry AddOption(Action<int> change)
        {
            MenuEntry entry = new MenuEntry(string.Empty);
            // One handler serves both Selected and EntryRight, so select and right both step
            // forward.
            EventHandler<PlayerIndexEventArgs> forward = (sender, e) => { change(1); SetMenuEntryText(); };

            entry.Selected += forward;
            entry.EntryRight += forward;
            entry.EntryLeft += (sender, e) => { change(-1); SetMenuEntryText(); };

            MenuEntries.Add(entry);
            return entry;
        }

        /// <summary>
        /// Shows the current values; StorageTracker calls it after loading the options.
        /// </summary>
        public void SetMenuEntryText()
        {
            difficultyMenuEntry.Text = "Difficulty: " + Options.currentDifficulty;
            // currentExtra is used as an index into extraPointsDisplay, so its value has to stay
            // within that array.
            extraMenuEntry.Text = "Extra life at: " + Options.extraPointsDisplay[Options.currentExtra];
            levelWaitMenuEntry.Text = "Level wait: " + (Options.currentLevelWait ? "On" : "Off");
            outsideMenuEntry.Text = "Ships lost from the: " + (Options.currentOutsideFirst ? "Outside" : "Inside");
            musicVolumeMenuEntry.Text = "Music volume: " + Options.currentMusicVolume;
            sfxVolumeMenuEntry.Text = "SFX volume: " + Options.currentSfxVolume;
            songMenuEntry.Text = "Song: " + Options.currentSongName;
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Saving comes before base.OnCancel, so the options are written as the screen starts
            // to close.
            StorageTracker.Save(FileType.Options);

            base.OnCancel(playerIndex);
        }
    }
}
