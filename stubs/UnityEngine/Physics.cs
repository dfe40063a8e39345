// Stand-in for Unity's Physics: the scene's colliders found by distance. A collider counts at its
// GameObject's position (it has no shape); only enabled colliders of active objects on the mask's
// layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled && (c.transform.position - position).magnitude <= radius)
                            found.Add(c);
            return found.ToArray();
        }
    }
}
