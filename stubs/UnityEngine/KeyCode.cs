// Stand-in for Unity's KeyCode: keyboard keys (Unity's numbering) for Input; the one key the game
// reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }
}
