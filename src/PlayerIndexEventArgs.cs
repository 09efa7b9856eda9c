using System;
using Microsoft.Xna.Framework;

namespace IceNine
{
    /// <summary>
    /// Tells a menu or message box event which player triggered it.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
