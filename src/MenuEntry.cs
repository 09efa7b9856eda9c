/*
 * Holds an entry's text and three events. MenuScreen calls the internal On methods, and each one
 * raises its event with the player index wrapped in PlayerIndexEventArgs.
 */
using System;
using Microsoft.Xna.Framework;

namespace IceNine
{
    /// <summary>
    /// One line of a MenuScreen, which draws it and raises its events.
    /// </summary>
    class MenuEntry
    {
        public MenuEntry(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public event EventHandler<PlayerIndexEventArgs> Selected;
        public event EventHandler<PlayerIndexEventArgs> EntryLeft;
        public event EventHandler<PlayerIndexEventArgs> EntryRight;

        internal void OnSelectEntry(PlayerIndex playerIndex)
        {
            Raise(Selected, playerIndex);
        }

        internal void OnEntryLeft(PlayerIndex playerIndex)
        {
            Raise(EntryLeft, playerIndex);
        }

        internal void OnEntryRight(PlayerIndex playerIndex)
        {
            Raise(EntryRight, playerIndex);
        }

        void Raise(EventHandler<PlayerIndexEventArgs> handler, PlayerIndex playerIndex)
        {
            // With no handler attached, a press on the entry does nothing.
            if (handler != null)
                handler(this, new PlayerIndexEventArgs(playerIndex));
        }
    }
}
