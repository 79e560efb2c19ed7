using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Video;

namespace BriviNix.VisualScripting
{
    /// <summary>
    /// One script variable, found by its guid. The value sits in the field of the variable's kind;
    /// the other fields are left as they are.
    /// </summary>
    [Serializable]
    public class OverVariableData
    {
        public string guid;

        public Vector2 vector2Value;
        public Vector3 vector3Value;
        public Quaternion QuaternionValue;
        public Transform transformValue;
        public RectTransform rectTransform;
        public Rigidbody rigidbodyValue;
        public Collider colliderValue;
        public CharacterController characterController;
        public GameObject gameObject;
        public Renderer renderer;
        public LineRenderer lineRenderer;
        public Material material;
        public ParticleSystem particleSystem;
        public AudioSource audioSource;
        public AudioClip audioClip;
        public VideoPlayer videoPlayer;
        public ImageStreamer imageStreamer;
        public Animator animator;
        public Light light;
        public NavMeshAgent navMeshAgent;
        public Text text;
        public TextMeshProUGUI textTMP;
        public TextMeshPro textTMP_3D;
        public Image image;
        public RawImage rawImage;
        public Color color;
        /// <summary>The list variable; its Type is the kind of its elements.</summary>
        public OverList list = new OverList();
        /// <summary>JSON is kept as its text.</summary>
        public string json;
    }

    /// <summary>
    /// A store of variables: the global one of OverScriptManager or the own one of a script.
    /// </summary>
    [Serializable]
    public class OverData
    {
        [OverVariableList] public List<OverVariableData> variables = new List<OverVariableData>();

        /// <summary>Finds the variable with that guid; false when the store has none.</summary>
        public bool TryGetVariable(string guid, out OverVariableData variableData)
        {
            variableData = variables.Find(variable => variable.guid == guid);
            return variableData != null;
        }
    }
}
