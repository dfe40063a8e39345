// Stand-in for Unity's Renderer: a component that draws nothing here.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }
}
