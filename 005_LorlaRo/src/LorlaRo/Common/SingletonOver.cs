/*
 * Generic base for a MonoBehaviour meant to exist once per scene. Main finds the instance lazily
 * with FindObjectOfType under a lock, caches it in a static field per type T, and logs an error
 * when none exists. Awake destroys any copy that is not the cached instance. After
 * OnApplicationQuit sets the shutting-down flag, Main returns null during play without searching.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    public class SingletonOver<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_main;
        protected static bool m_ShuttingDown = false;
        private static object m_Lock = new object();

        public static T Main
        {
            get
            {
                if (m_ShuttingDown && Application.isPlaying)
                    return null;

                lock (m_Lock)
                {
                    if (m_main == null)
                    {
                        m_main = (T)FindObjectOfType(typeof(T));
                        if (m_main == null)
                            Debug.LogError(string.Format("No Singleton named {0} found instantiated in the scene.", typeof(T)));
                    }
                    return m_main;
                }
            }
        }

        /// <summary>
        /// Set when this copy destroys itself in Awake; subclasses overriding Awake can check it
        /// after calling base.
        /// </summary>
        protected bool dying = false;

        [Header("Singleton")]
        public bool dontDestroyOnLoad = false;

        protected virtual void Awake()
        {
            if (Main != this)
            {
                Debug.Log(string.Format("ATTENTION: Singleton named {0} already in scene", typeof(T)));
                dying = true;
                Destroy(gameObject);
                return;
            }

            if (dontDestroyOnLoad)
            {
                transform.SetParent(null);
                DontDestroyOnLoad(gameObject);
            }

            // Reset so Main resumes lookups once a new instance wakes in play.
            if (Application.isPlaying)
                m_ShuttingDown = false;
        }

        protected void OnApplicationQuit()
        {
            if (Application.isPlaying)
                m_ShuttingDown = true;
        }

        protected virtual void OnDestroy()
        {
            // Clears the cache only when this is the cached, non-persistent instance.
            if (!dontDestroyOnLoad && Main == this)
                m_main = null;
        }
    }
}
