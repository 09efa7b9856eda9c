// Stand-in for XNA 3.1's Xbox LIVE services (Microsoft.Xna.Framework.GamerServices), which
// MonoGame does not have: the console's billing, sign-in and dialogs. Nothing is ever bought
// and nobody is ever signed in; the on-screen keyboard reads a line from the console and the
// storage device selector picks the one local device at once.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Only a test sets this false; the game itself never leaves trial mode.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// True while the keyboard input stand-in waits for its line.
        /// </summary>
        public static bool IsVisible { get; private set; }

        public static void ShowMarketplace(PlayerIndex player)
        {
            // The marketplace needs a signed-in gamer; with one, nothing is sold here.
            if (SignedInGamer.SignedInGamers.Count == 0)
                throw new InvalidOperationException("No gamer is signed in.");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            // There is no sign-in service: nobody gets signed in.
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            IsVisible = true;
            Console.WriteLine(title);
            Console.WriteLine(description);
            Console.WriteLine("[" + defaultText + "]");

            Task<string> input = Task.Factory.StartNew(s =>
            {
                // An empty line keeps the default text; the end of input cancels with null.
                string line = Console.ReadLine();
                return line == "" ? defaultText : line;
            }, state);

            input.ContinueWith(t =>
            {
                try
                {
                    if (callback != null)
                        callback(t);
                }
                finally
                {
                    IsVisible = false;
                }
            });
            return input;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            Task<StorageDevice> selection = new Task<StorageDevice>(s => new StorageDevice(), state);
            selection.RunSynchronously();

            if (callback != null)
                callback(selection);
            return selection;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }

    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// Always empty, since nobody can sign in.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection()
            : base(new List<SignedInGamer>())
        {
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }
    }
}
