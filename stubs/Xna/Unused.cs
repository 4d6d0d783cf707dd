// A plain stand-in for XNA Framework 3.1: namespaces the game names only in using lines. Each
// holds one empty internal type so that the namespace exists.
namespace Microsoft.Xna.Framework.Storage { class Placeholder { } }
namespace Microsoft.Xna.Framework.GamerServices { class Placeholder { } }
namespace Microsoft.Xna.Framework.Media { class Placeholder { } }
