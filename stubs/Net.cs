// Stand-in for Microsoft.Xna.Framework.Net, the console's networking: several files import the
// namespace, nothing in it is used.
namespace Microsoft.Xna.Framework.Net
{
}
