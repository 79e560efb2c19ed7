using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriviNix.VisualScripting
{
    /// <summary>
    /// Keeps the variables of the scene: the global ones in Data, and each running script's own
    /// ones through overScriptsReferences, keyed by the script's GUID.
    /// </summary>
    public class OverScriptManager : MonoBehaviour
    {
        public static OverScriptManager Main { get; private set; }

        [Header("Global variables")]
        [SerializeField] protected OverData data = new OverData();

        /// <summary>The scripts of the scene by GUID. A GUID that is not here is not running.</summary>
        public Dictionary<string, OverScriptReference> overScriptsReferences = new Dictionary<string, OverScriptReference>();

        public OverData Data => data;

        protected virtual void Awake()
        {
            Main = this;
        }
    }

    /// <summary>
    /// The entry of a running script in OverScriptManager.
    /// </summary>
    [Serializable]
    public class OverScriptReference
    {
        public OverScript overScript;
    }

    /// <summary>
    /// A visual script of the scene with its own variables.
    /// </summary>
    public class OverScript : MonoBehaviour
    {
        [Header("Script variables")]
        [SerializeField] protected OverData data = new OverData();

        public OverData Data => data;
    }
}
