/*
 * Selects which saved data a storage call concerns; the high-scores screen passes HighScores to
 * both StorageTracker.Save and StorageTracker.Load.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace IceNine
{
    public enum FileType
    {
        None,
        Options,
        HighScores,
        All
    }
}
