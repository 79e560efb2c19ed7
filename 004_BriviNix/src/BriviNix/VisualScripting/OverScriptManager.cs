using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriviNix.VisualScripting
{
    /// <summary>
    /// Keeps the variables of the scene: the global ones in Data, and each running script's own
    /// ones through overScriptsReferences, keyed by the script's GUID. It wakes before the other
    /// scripts, so it is Main when the OverScripts of its scene register.
    /// </summary>
    [DefaultExecutionOrder(-100)]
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
    /// A visual script of the scene with its own variables, registered in OverScriptManager under its
    /// GUID while it lives. It runs a chain of nodes under that GUID.
    /// </summary>
    public class OverScript : MonoBehaviour, IExecutableOverGraph
    {
        [SerializeField] protected string scriptGUID;

        [Header("Script variables")]
        [SerializeField] protected OverData data = new OverData();

        public OverData Data => data;

        protected virtual void Awake()
        {
            OverScriptManager.Main.overScriptsReferences[scriptGUID] = new OverScriptReference { overScript = this };
        }

        protected virtual void OnDestroy()
        {
            OverScriptManager.Main.overScriptsReferences.Remove(scriptGUID);
        }

        /// <summary>
        /// Runs the nodes from root, each one after the other, until one returns no next node. The
        /// flow data is set to name this script, so per-script nodes find its variables.
        /// </summary>
        public void Execute(IExecutableOverNode root, OverExecutionFlowData data)
        {
            data.scritpGUID = scriptGUID;
            var node = root;
            while (node != null)
                node = node.Execute(data);
        }
    }
}
