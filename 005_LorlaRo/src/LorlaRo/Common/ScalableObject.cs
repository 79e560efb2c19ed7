/*
 * Adds an optional delay of timeToActivate seconds before a ScalableBehaviour activation starts,
 * and leaves deactivation unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorlaRo.Common
{
    public class ScalableObject : ScalableBehaviour
    {
        [Header("ScalableObject")]
        public float timeToActivate;  
        protected override IEnumerator Activation()
        {
            // A delay of zero skips the wait completely instead of yielding a WaitForSeconds.
            if( this.timeToActivate != 0)
                yield return new WaitForSeconds( this.timeToActivate );

            yield return base.Activation();
        }

        protected override IEnumerator Deactivation()
        {
            yield return base.Deactivation();
        }
    }
}
