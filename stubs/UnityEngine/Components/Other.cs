// Stand-in for the engine's other components and assets (lights, audio, animation, particles, probes,
// navigation agent, video, canvas, ScriptableObject): plain holders; the part helpers add what their callers use.
using System;

namespace UnityEngine
{
    public partial class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
    }

    public sealed partial class AudioClip : Object { }
    public partial class Animator : Behaviour { }
    public sealed partial class Animation : Behaviour { }
    public sealed partial class AnimationClip : Object { }
    public sealed partial class ParticleSystem : Component { }
    public sealed partial class ReflectionProbe : Behaviour { }
    public sealed partial class Canvas : Behaviour { }

    public sealed partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            FieldCopier.FillDefaults(so);
            Host.RegisterAsset(so);
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                System.Reflection.MethodInfo m = Messages.Find(type, message);
                if (m != null) Messages.Invoke(m, so, null);
            }
            return so;
        }
    }
}

namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.Video
{
    public sealed partial class VideoPlayer : Behaviour { }
    public sealed partial class VideoClip : Object { }
}
