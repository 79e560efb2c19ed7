/*
 * Destroys its own GameObject in Awake, in Start, or in both, as the two flags choose. Inside the
 * Unity editor the object is kept unless onlyInPlay is false.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    public class AutoDestroyer : MonoBehaviour
    {
        public bool onlyInPlay = true;

        public bool onAwake = true;

        public bool onStart = false;

        protected void Awake()
        {
            if (onAwake)
            {
                if (Application.isEditor == false || onlyInPlay == false) { Destroy(this.gameObject); }

            }
        }

        protected void Start()
        {
            if (onStart)
            {
                if (Application.isEditor == false || onlyInPlay == false) { Destroy(this.gameObject); }

            }
        }

    }
}
