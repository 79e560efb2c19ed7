/*
 * Enums, interfaces and small structs shared by the visual-scripting nodes.
 * IExecutableOverNode.Execute takes the flow data and returns another IExecutableOverNode; the
 * set-variable nodes obtain that return value from base.Execute after writing.
 * IExecutableOverGraph.Execute starts from a given root node with that same flow data. The enums
 * select modes such as the anchor field, collider event, debug level and vector angle form.
 */
namespace BriviNix.VisualScripting
{
    public enum AnchorType
    {
        AnchoredPosition,
        AnchoredMin,
        AnchoredMax
    }

    public enum ApplianceMode
    {
        World,
        Relative
    }

    public enum ButtonInteractionMode
    {
        Down,
        Up
    }

    public enum ColliderInteractionMode
    {
        Enter,
        Exit,
        Stay
    }

    public enum DebugType
    {
        Log,
        Warning,
        Error
    }

    public interface IExecutableOverGraph
    {
        void Execute(IExecutableOverNode root, OverExecutionFlowData data);
    }

    public interface IExecutableOverNode
    {
        IExecutableOverNode Execute(OverExecutionFlowData data);
        void PropagateFlowData(OverExecutionFlowData data);
    }

    public enum LineRendererPosition
    {
        Start,
        End
    }

    public enum OverCompareObjectNameType
    {
        Equal,
        NotEqual
    }

    /// <summary>
    /// None is member 0, so a field of this type that was never set selects no component.
    /// </summary>
    public enum OverComponentType
    {
        None,
        Transform,
        Renderer,
        RectTransform,
        LineRenderer,
        ParticleSystem,
        Rigidbody,
        Collider,
        Light,
        AudioSource,
        Video,
        Animator,
        Text,
        TextTMP,
        Image,
        RawImage
    }

    public struct OverContext
    {
        public string scriptGUID;
    }

    public enum OverTimeType
    {
        DeltaTime,
        Time,
        Fixed,
        FixedDeltaTime
    }

    /// <summary>
    /// Also declared with the same value in the BriviNix namespace, so code that imports both
    /// namespaces must qualify the name.
    /// </summary>
    public struct SelderexConst
    {
        public const string PLAYER_CAMERA_TAG = "PlayerCam";
    }

    public enum RendererInteractionType
    {
        New,
        Shared
    }

    /// <summary>
    /// MultipleScript is the only error value.
    /// </summary>
    public enum ScriptManagementError
    {
        MultipleScript
    }

    public enum VectorAngleMode
    {
        Unsigned,
        Signed,
        FullDegrees
    }
}
