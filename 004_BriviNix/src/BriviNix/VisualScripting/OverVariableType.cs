namespace BriviNix.VisualScripting
{
    /// <summary>
    /// Kind of a script variable. Each kind is kept in its own field of OverVariableData; Object is
    /// a GameObject and Video a VideoPlayer.
    /// </summary>
    public enum OverVariableType
    {
        Vector2,
        Vector3,
        Quaternion,
        Transform,
        RectTransform,
        Rigidbody,
        Collider,
        CharacterController,
        Object,
        Renderer,
        LineRenderer,
        Material,
        ParticleSystem,
        AudioSource,
        AudioClip,
        Video,
        ImageStreamer,
        Animator,
        Light,
        NavMeshAgent,
        Text,
        TextTMP,
        TextTMP_3D,
        Image,
        RawImage,
        Color,
        List,
        JSON
    }
}
