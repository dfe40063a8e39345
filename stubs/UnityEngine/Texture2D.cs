// Stand-in for Unity's Texture2D: an image asset, kept as nothing (no size, no pixels); a blank
// placeholder (missing art loads as one).
namespace UnityEngine
{
    public class Texture2D : Object
    {
    }
}
