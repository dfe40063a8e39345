// Stand-in for Unity's Texture2D: an image asset with nothing in it (no size, no pixels), as missing
// art is a blank placeholder.
namespace UnityEngine
{
    public class Texture2D : Object
    {
    }
}
