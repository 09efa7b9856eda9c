// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Net, which MonoGame does not have. The game
// uses nothing from it; only its using lines need the namespace to exist.
namespace Microsoft.Xna.Framework.Net
{
}
