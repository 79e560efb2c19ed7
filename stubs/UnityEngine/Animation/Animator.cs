// Stand-in for the engine's animation types as far as 005 uses them: Animator (enabled, its
// controller, bool/float parameters kept by name), RuntimeAnimatorController,
// AnimatorOverrideController (clip overrides by original clip name) and AnimationClip. Nothing is
// played.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AnimationClip
    {
        public float length { get; set; }
    }

    public partial class RuntimeAnimatorController : Object
    {
    }

    public partial class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The clip playing in place of the original clip of that name, or null.</summary>
        public AnimationClip this[string name]
        {
            get { AnimationClip clip; return overrides.TryGetValue(name, out clip) ? clip : null; }
            set { overrides[name] = value; }
        }
    }

    public partial class Animator
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }
}
