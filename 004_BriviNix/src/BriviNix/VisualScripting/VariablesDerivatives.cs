/*
 * Defines one graph node per supported Unity value or component type. Each node writes a value
 * into an existing script variable when execution reaches it, and exposes what it wrote on a
 * "Value" output port. Execute reads the node's input port and picks the manager's own variable
 * store when the inherited isGlobal is set, or otherwise the store of the script keyed by the flow
 * data's scritpGUID. It then looks the variable up by the inherited guid and, if found, assigns
 * the matching slot and caches the result in _value. OnRequestNodeValue serves that cached value
 * to connected nodes, so downstream reads see the last Execute result and do not re-read the
 * input.
 */
using BlueGraph;
using UnityEngine;

namespace BriviNix.VisualScripting
{
    /// <summary>
    /// Node that assigns a Vector2 to an existing script variable. The Output attribute declares
    /// the "Value" port that OnRequestNodeValue answers, and Multiple lets that port feed several
    /// inputs at once.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Vector2))]
    public class OverSetVariableVector2 : OverSetVariable
    {
        /// <summary>
        /// Inline value for the "Vector 2D" input, passed to GetInputValue as its default. The name
        /// in the attribute and the name used in Execute must stay identical, or the port is not
        /// the one read.
        /// </summary>
        [Input("Vector 2D")] public Vector2 newVariable;

        /// <summary>
        /// Copy of the last value written by Execute. Until the node has run it holds
        /// default(Vector2), that is (0, 0), and a failed variable lookup leaves it unchanged.
        /// </summary>
        protected Vector2 _value;
        /// <summary>
        /// Boxing the struct hands callers a separate copy, so changing the returned object never
        /// alters _value.
        /// </summary>
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Vector2;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The input is resolved before the store is chosen, with newVariable supplied as the
            // default for the "Vector 2D" port.
            Vector2 vector2Value = GetInputValue<Vector2>("Vector 2D", newVariable);

            // Global variables live on the manager's own Data. Local ones come from indexing
            // overScriptsReferences with the flow's scritpGUID, so a non-global node depends on
            // the running script being registered under that GUID.
            var variablesDictionary =
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            // The inherited guid names the variable. When no variable has that guid, nothing is
            // assigned and _value keeps its previous content, yet execution still continues below.
            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.vector2Value = vector2Value;
                // Reading back from variableData rather than reusing the local keeps _value equal
                // to what the variable slot reports after the assignment.
                _value = variableData.vector2Value;
            }
            // Flow continues through the base class whether or not the lookup succeeded, and its
            // return value is passed on unchanged.
            return base.Execute(data);
        }

        /// <summary>
        /// Answers data requests from connected nodes with the cached value rather than recomputing
        /// it. For example, a node reading "Value" before this one has executed receives (0, 0).
        /// </summary>
        public override object OnRequestNodeValue(Port port)
        {
            // Ports other than "Value" are resolved by the base implementation.
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Same write-then-cache flow as the Vector2 node, targeting the vector3Value slot.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Vector3))]
    public class OverSetVariableVector3 : OverSetVariable
    {
        /// <summary>
        /// The "Vector 3D" name here must match the string Execute passes to GetInputValue.
        /// </summary>
        [Input("Vector 3D")] public Vector3 newVariable;

        /// <summary>
        /// Holds Vector3.zero until the first Execute that finds the variable.
        /// </summary>
        protected Vector3 _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Vector3;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            Vector3 vector3Value = GetInputValue<Vector3>("Vector 3D", newVariable);

            // Same store choice as the other nodes: isGlobal selects the shared store, otherwise
            // the store of the script named by data.scritpGUID.
            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.vector3Value = vector3Value;
                // The cache is refreshed only inside the successful-lookup branch.
                _value = variableData.vector3Value;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            // Only "Value" is served from the cache; every other port name falls through to the
            // base class.
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Writes a rotation into the variable's QuaternionValue slot and caches it for the "Value"
    /// output.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Quaternion))]
    public class OverSetVariableQuaternion : OverSetVariable
    {
        [Input("Quaternion")] public Quaternion newVariable;

        /// <summary>
        /// default(Quaternion) is (0, 0, 0, 0), not the identity rotation (0, 0, 0, 1). A
        /// downstream read before this node runs therefore gets an all-zero quaternion.
        /// </summary>
        protected Quaternion _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Quaternion;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Nothing normalises the quaternion. Whatever the port or field supplies is stored as
            // is.
            Quaternion quaternionValue = GetInputValue<Quaternion>("Quaternion", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                // This slot is spelled QuaternionValue. Because _value is read back from it after
                // the assignment, the cache reflects what that member returns.
                variableData.QuaternionValue = quaternionValue;
                _value = variableData.QuaternionValue;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            // A value type, so each request gets a fresh boxed copy of the cached rotation.
            return _value;
        }
    }

    /// <summary>
    /// From here on the nodes carry Unity object references instead of structs. The variable slot
    /// and _value point at the same component instance, so changes made to that component through
    /// either reference are visible through both.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Transform))]
    public class OverSetVariableTransform : OverSetVariable
    {
        [Input("Transform")] public Transform newVariable;

        /// <summary>
        /// null until an Execute finds the variable, and it stays at its last reference if later
        /// lookups fail.
        /// </summary>
        protected Transform _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Transform;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Nothing here checks for null. A null input is written into the variable and cached
            // as is.
            Transform transformValue = GetInputValue<Transform>("Transform", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.transformValue = transformValue;
                // The cache and the variable now share one Transform reference, not a copy of its
                // position or rotation.
                _value = variableData.transformValue;
            }
            return base.Execute(data);
        }
        /// <summary>
        /// Returns the shared Transform reference, so a consumer that moves it moves the object the
        /// variable refers to.
        /// </summary>
        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Kept apart from the Transform node: a RectTransform is written into the rectTransform slot,
    /// not transformValue, so the two variable kinds do not overwrite each other.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(RectTransform))]
    public class OverSetVariableRectTransform : OverSetVariable
    {
        [Input("RectTransform")] public RectTransform newVariable;

        protected RectTransform _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.RectTransform;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The generic argument and the port name both have to be RectTransform for the input
            // to resolve to this type.
            RectTransform rectTransform = GetInputValue<RectTransform>("RectTransform", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                // Assigns the rectTransform slot and then mirrors it into the cache.
                variableData.rectTransform = rectTransform;
                _value = variableData.rectTransform;
            }
            return base.Execute(data);
        }
        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Stores a Rigidbody reference in the rigidbodyValue slot and republishes it on "Value".
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Rigidbody))]
    public class OverSetVariableRigidbody : OverSetVariable
    {
        [Input("Rigidbody")] public Rigidbody newVariable;

        protected Rigidbody _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Rigidbody;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // A connected port takes the place of the inline rigidbody field.
            Rigidbody rigidbodyValue = GetInputValue<Rigidbody>("Rigidbody", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.rigidbodyValue = rigidbodyValue;
                // Cached from the variable slot, so _value and the stored reference match after a
                // successful lookup.
                _value = variableData.rigidbodyValue;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Collider is the base type of the concrete collider components, so any of them can be
    /// assigned here and is stored through this common type.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Collider))]
    public class OverSetVariableCollider : OverSetVariable
    {
        [Input("Collider")] public Collider newVariable;

        protected Collider _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Collider;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The fallback is the collider set on the node itself.
            Collider colliderValue = GetInputValue<Collider>("Collider", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.colliderValue = colliderValue;
                // After this line the variable and the node's output refer to the same collider.
                _value = variableData.colliderValue;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Writes a CharacterController into its own characterController slot. It does not share the
    /// Collider node's slot even though the types are related.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(CharacterController))]
    public class OverSetVariableCharacterController : OverSetVariable
    {
        [Input("CharacterController")] public CharacterController newVariable;

        protected CharacterController _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.CharacterController;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Port name and generic argument must both read CharacterController.
            CharacterController characterController = GetInputValue<CharacterController>("CharacterController", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.characterController = characterController;
                _value = variableData.characterController;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Stores a GameObject, yet reports the enum member Object, so the type tag and the slot name
    /// (gameObject) differ.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(GameObject))]
    public class OverSetVariableGameObject : OverSetVariable
    {
        [Input("GameObject")] public GameObject newVariable;

        protected GameObject _value;
        public override object Value => _value;

        /// <summary>
        /// Whatever consumes Type sees Object for this node, not a GameObject-named member.
        /// </summary>
        public override OverVariableType Type => OverVariableType.Object;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Named gameObject locally; this only shadows nothing, because the node is not a
            // component.
            GameObject gameObject = GetInputValue<GameObject>("GameObject", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                // Writes the gameObject slot; a later Execute with a different input replaces both
                // the slot and the cache.
                variableData.gameObject = gameObject;
                _value = variableData.gameObject;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Renderer is the base of the concrete renderer components, so mesh, sprite or line renderers
    /// can all be stored in the renderer slot through this node.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Renderer))]
    public class OverSetVariableRenderer : OverSetVariable
    {
        [Input("Renderer")] public Renderer newVariable;

        protected Renderer _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Renderer;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The inline renderer field is only the default; a connected port takes over.
            Renderer rendererValue = GetInputValue<Renderer>("Renderer", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.renderer = rendererValue;
                _value = variableData.renderer;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Dedicated node for LineRenderer. It writes the lineRenderer slot, so the value is kept apart
    /// from one stored through the general Renderer node.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(LineRenderer))]
    public class OverSetVariableLineRenderer : OverSetVariable
    {
        [Input("LineRenderer")] public LineRenderer newVariable;

        protected LineRenderer _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.LineRenderer;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Read from the "LineRenderer" port with newVariable as the default.
            LineRenderer lineRenderer = GetInputValue<LineRenderer>("LineRenderer", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.lineRenderer = lineRenderer;
                _value = variableData.lineRenderer;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Material is an asset, not a component, but it flows through the same assign-and-cache path.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Material))]
    public class OverSetVariableMaterial : OverSetVariable
    {
        [Input("Material")] public Material newVariable;

        protected Material _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Material;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            Material materialValue = GetInputValue<Material>("Material", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                // The variable gets the material reference itself. Edits to it affect every
                // renderer that uses that material.
                variableData.material = materialValue;
                _value = variableData.material;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Caches a ParticleSystem reference for downstream nodes after writing the particleSystem
    /// slot.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(ParticleSystem))]
    public class OverSetVariableParticleSystem : OverSetVariable
    {
        [Input("ParticleSystem")] public ParticleSystem newVariable;

        protected ParticleSystem _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.ParticleSystem;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The local name particleSystem matches the slot it is written to.
            ParticleSystem particleSystem = GetInputValue<ParticleSystem>("ParticleSystem", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.particleSystem = particleSystem;
                _value = variableData.particleSystem;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// AudioSource and AudioClip get separate nodes and separate slots, so a source and the clip it
    /// plays are stored as distinct variables.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(AudioSource))]
    public class OverSetVariableAudioSource : OverSetVariable
    {
        [Input("AudioSource")] public AudioSource newVariable;

        protected AudioSource _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.AudioSource;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Resolves the "AudioSource" port, falling back to the field on the node.
            AudioSource audioSource = GetInputValue<AudioSource>("AudioSource", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.audioSource = audioSource;
                _value = variableData.audioSource;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Stores an AudioClip asset reference in the audioClip slot.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(AudioClip))]
    public class OverSetVariableAudioClip : OverSetVariable
    {
        [Input("AudioClip")] public AudioClip newVariable;

        protected AudioClip _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.AudioClip;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            AudioClip audioClip = GetInputValue<AudioClip>("AudioClip", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.audioClip = audioClip;
                // The cache points at the same clip asset as the variable.
                _value = variableData.audioClip;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Reports OverVariableType.Video while storing a VideoPlayer component in the videoPlayer
    /// slot.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(UnityEngine.Video.VideoPlayer))]
    public class OverSetVariableVideoPlayer : OverSetVariable
    {
        /// <summary>
        /// Fully qualified because UnityEngine.Video is not imported at the top of the file.
        /// </summary>
        [Input("VideoPlayer")] public UnityEngine.Video.VideoPlayer newVariable;

        protected UnityEngine.Video.VideoPlayer _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Video;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The type argument is inferred from newVariable, so this reads the port as a
            // VideoPlayer just as the explicit forms elsewhere do.
            var videoPlayer = GetInputValue("VideoPlayer", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.videoPlayer = videoPlayer;
                _value = variableData.videoPlayer;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Same flow for ImageStreamer, writing the imageStreamer slot.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(ImageStreamer))]
    public class OverSetVariableImageStreamer : OverSetVariable
    {
        [Input("ImageStreamer")] public ImageStreamer newVariable;

        protected ImageStreamer _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.ImageStreamer;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // As in the VideoPlayer node, the generic type comes from the field passed as the
            // default.
            var imageStreamer = GetInputValue("ImageStreamer", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.imageStreamer = imageStreamer;
                _value = variableData.imageStreamer;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Writes an Animator reference into the animator slot and republishes it on "Value".
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Animator))]
    public class OverSetVariableAnimator : OverSetVariable
    {
        [Input("Animator")] public Animator newVariable;

        protected Animator _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Animator;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Port name and generic argument are both Animator.
            Animator animator = GetInputValue<Animator>("Animator", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.animator = animator;
                _value = variableData.animator;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// Stores a Light reference; only the variable slot and this node's cache are touched, not the
    /// light itself.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(Light))]
    public class OverSetVariableLight : OverSetVariable
    {
        [Input("Light")] public Light newVariable;

        protected Light _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Light;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Resolves the "Light" port with the inline field as the default.
            Light light = GetInputValue<Light>("Light", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.light = light;
                _value = variableData.light;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// NavMeshAgent node, fully qualified with UnityEngine.AI because that namespace is not
    /// imported.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(UnityEngine.AI.NavMeshAgent))]
    public class OverSetVariableNavMeshAgent : OverSetVariable
    {
        [Input("NavMeshAgent")] public UnityEngine.AI.NavMeshAgent newVariable;

        protected UnityEngine.AI.NavMeshAgent _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.NavMeshAgent;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The explicit generic argument repeats the full type name used for the field.
            UnityEngine.AI.NavMeshAgent navMeshAgent = GetInputValue<UnityEngine.AI.NavMeshAgent>("NavMeshAgent", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.navMeshAgent = navMeshAgent;
                _value = variableData.navMeshAgent;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }
    /// <summary>
    /// Legacy UI Text node; fully qualified, since UnityEngine.UI is not imported.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(UnityEngine.UI.Text))]
    public class OverSetVariableText : OverSetVariable
    {
        [Input("Text")] public UnityEngine.UI.Text newVariable;

        protected UnityEngine.UI.Text _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Text;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Resolves the "Text" port; the node stores the component, not its string content.
            UnityEngine.UI.Text text = GetInputValue<UnityEngine.UI.Text>("Text", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.text = text;
                _value = variableData.text;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }
    /// <summary>
    /// TextMeshProUGUI node, with the port name "Text (TMP UGUI)". Any change to that label must be
    /// mirrored in the string Execute passes to GetInputValue.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(TMPro.TextMeshProUGUI))]
    public class OverSetVariableTextTMP : OverSetVariable
    {
        [Input("Text (TMP UGUI)")] public TMPro.TextMeshProUGUI newVariable;

        protected TMPro.TextMeshProUGUI _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.TextTMP;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // The port name contains spaces and parentheses and must match the attribute exactly.
            TMPro.TextMeshProUGUI text = GetInputValue<TMPro.TextMeshProUGUI>("Text (TMP UGUI)", newVariable);

            var variablesDictionary =
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                // Written to textTMP, kept apart from the textTMP_3D slot used by the TextMeshPro
                // node below.
                variableData.textTMP = text;
                _value = variableData.textTMP;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// TextMeshPro node with the port name "Text (TMP)". It is distinct from the UGUI variant above
    /// in type, port name, enum member and slot.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(TMPro.TextMeshPro))]
    public class OverSetVariableTextTMP_3D : OverSetVariable
    {
        [Input("Text (TMP)")] public TMPro.TextMeshPro newVariable;

        protected TMPro.TextMeshPro _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.TextTMP_3D;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Uses "Text (TMP)" rather than "Text (TMP UGUI)"; swapping the two would read the
            // wrong port.
            TMPro.TextMeshPro text = GetInputValue<TMPro.TextMeshPro>("Text (TMP)", newVariable);

            var variablesDictionary =
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                // Writes textTMP_3D, so a variable of this kind never receives a TextMeshProUGUI.
                variableData.textTMP_3D = text;
                _value = variableData.textTMP_3D;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            return _value;
        }
    }

    /// <summary>
    /// UI Image node, fully qualified, storing into the image slot.
    /// </summary>
    [Tags("Variable")]
    [Output("Value", Multiple = true, Type = typeof(UnityEngine.UI.Image))]
    public class OverSetVariableImage : OverSetVariable
    {
        [Input("Image")] public UnityEngine.UI.Image newVariable;

        protected UnityEngine.UI.Image _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.Image;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Resolves the "Image" port with newVariable as the default.
            UnityEngine.UI.Image image = GetInputValue<UnityEngine.UI.Image>("Image", newVariable);

            var variablesDictionary = 
                isGlobal ? OverScriptManager.Main.Data : OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (variablesDictionary.TryGetVariable(guid, out OverVariableData variableData))
            {
                variableData.image = image;
                _value = variableData.image;
            }
            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name != "Value")
                return base.OnRequestNodeValue(port);

            // As in every node here, a read before a successful Execute returns null.
            return _value;
        }
    }
}
