// Stand-in for the engine's particle system members the builder file loader sets (UnityEngine.ParticleSystem and
// its main, colour-over-lifetime and size-over-lifetime modules, ParticleSystemRenderer, Gradient): the modules
// keep their values on the system like the engine's module structs do; no particle is simulated or drawn.
namespace UnityEngine
{
    public sealed partial class ParticleSystemRenderer : Renderer { }

    public enum ParticleSystemScalingMode
    {
        Hierarchy = 0,
        Local = 1,
        Shape = 2
    }

    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        /// <summary>
        /// Both key lists start empty here, where a new Gradient in Unity starts with two white
        /// colour keys and two opaque alpha keys at times 0 and 1.
        /// </summary>
        public GradientColorKey[] colorKeys { get; set; } = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys { get; set; } = new GradientAlphaKey[0];
        public GradientMode mode { get; set; }
    }

    public sealed partial class ParticleSystem
    {
        Values values = new Values();

        internal class Values
        {
            public MinMaxGradient startColor, lifetimeColor;
            public MinMaxCurve startSize, startLifetime, lifetimeSize;
            public float startLifetimeMultiplier = 1f;
            public int maxParticles = 1000;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public bool playOnAwake = true, loop = true, colorEnabled, sizeEnabled;
        }

        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule(values); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(values); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(values); } }

        public void Play() { isPlaying = true; }

        public struct MinMaxGradient
        {
            public Gradient gradient;

            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; }
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant, constant); }
        }

        public struct Particle
        {
            public Vector3 velocity { get; set; }
            public float angularVelocity { get; set; }
        }

        public struct MainModule
        {
            readonly Values v;
            internal MainModule(Values values) { v = values; }
            public MinMaxGradient startColor { get { return v.startColor; } set { v.startColor = value; } }
            public MinMaxCurve startSize { get { return v.startSize; } set { v.startSize = value; } }
            public MinMaxCurve startLifetime { get { return v.startLifetime; } set { v.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return v.startLifetimeMultiplier; } set { v.startLifetimeMultiplier = value; } }
            public int maxParticles { get { return v.maxParticles; } set { v.maxParticles = value; } }
            public ParticleSystemScalingMode scalingMode { get { return v.scalingMode; } set { v.scalingMode = value; } }
            public bool playOnAwake { get { return v.playOnAwake; } set { v.playOnAwake = value; } }
            public bool loop { get { return v.loop; } set { v.loop = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly Values v;
            internal ColorOverLifetimeModule(Values values) { v = values; }
            public bool enabled { get { return v.colorEnabled; } set { v.colorEnabled = value; } }
            public MinMaxGradient color { get { return v.lifetimeColor; } set { v.lifetimeColor = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            readonly Values v;
            internal SizeOverLifetimeModule(Values values) { v = values; }
            public bool enabled { get { return v.sizeEnabled; } set { v.sizeEnabled = value; } }
            public MinMaxCurve size { get { return v.lifetimeSize; } set { v.lifetimeSize = value; } }
        }
    }
}
