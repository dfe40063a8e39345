/*
 * Abstract MonoBehaviour base whose subclasses read the common component shortcuts through lazily
 * filled fields. Each hidden property queries the base accessor only while its field compares
 * equal to null, then returns the stored reference. OnDestroy clears every field.
 */
using UnityEngine;

namespace BelmeZa
{
    public abstract class UnityBehaviour : MonoBehaviour
    {
        private GameObject m_CurrentGameObject;
        private Transform  m_Transform;
        private Collider   m_Collider;
        private Rigidbody  m_Rigidbody;
        private Renderer    m_Renderer;
        private Animation  m_Animation;
        private Camera     m_Camera;

        /// <summary>
        /// Unity's overloaded == treats a destroyed object as null. So when a component is
        /// destroyed or was never there, the getter queries the base accessor again on every access
        /// rather than returning a stale reference.
        /// </summary>
        public new GameObject gameObject { get { if (m_CurrentGameObject == null) { m_CurrentGameObject = base.gameObject; } return m_CurrentGameObject; } }
        public new Transform  transform  { get { if (m_Transform == null)         { m_Transform          = base.transform;  } return m_Transform;       } }
        public new Collider   collider   { get { if (m_Collider == null)          { m_Collider           = base.collider;   } return m_Collider;        } }
        public new Rigidbody  rigidbody  { get { if (m_Rigidbody == null)         { m_Rigidbody          = base.rigidbody;  } return m_Rigidbody;       } }
        public new Renderer   renderer   { get { if (m_Renderer == null)           { m_Renderer            = base.renderer;   } return m_Renderer;         } }
        public new Animation  animation  { get { if (m_Animation == null)         { m_Animation          = base.animation;  } return m_Animation;       } }
        public new Camera     camera     { get { if (m_Camera == null)            { m_Camera             = base.camera;     } return m_Camera;          } }

        /// <summary>
        /// Subclasses that override this must call base.OnDestroy, or the cached references are no
        /// longer released.
        /// </summary>
        protected virtual void OnDestroy() {
            m_CurrentGameObject = null;
            m_Transform         = null;
            m_Collider          = null;
            m_Rigidbody         = null;
            m_Renderer           = null;
            m_Animation         = null;
            m_Camera            = null;
        }
    }
}
