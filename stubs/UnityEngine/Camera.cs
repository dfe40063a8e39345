// Stand-in for Unity's Camera: its depth, field of view and enabled state, and Camera.main (the first
// enabled camera tagged "MainCamera"); it renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }
    }
}
