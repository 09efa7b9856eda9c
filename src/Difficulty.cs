/*
 * Names four difficulty levels in order; the high-score table sizes itself by Insane + 1 and
 * indexes by each level's integer value.
 */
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
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
        Insane
    }
}
