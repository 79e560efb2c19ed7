// Stand-in for the engine's legacy Animation component and AnimationState: clips are
// kept by name, Play/IsPlaying keep which clip runs and since when (a clip that does not loop stops
// after its length); no pose is sampled.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{

    public partial class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public partial class Animation : IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        string playing;
        float playStart;

        public AnimationClip clip { get; set; }
        /// <summary>
        /// Only stored: nothing here starts the default clip on its own, unlike Unity, which plays
        /// it automatically when the object starts if this is true.
        /// </summary>
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = this[newName];
            if (state == null)
            {
                state = new AnimationState { name = newName };
                states.Add(state);
            }
            state.clip = clip;
        }

        public bool Play()
        {
            return clip != null && Begin(clip.name);
        }

        public bool Play(string animation)
        {
            return this[animation] != null && Begin(animation);
        }

        bool Begin(string name)
        {
            playing = name;
            playStart = Time.time;
            return true;
        }

        public void Rewind()
        {
            playStart = Time.time;
        }

        public bool IsPlaying(string name)
        {
            if (playing != name || !enabled)
            {
                return false;
            }
            AnimationState state = this[name];
            AnimationClip played = state != null ? state.clip : clip;
            float speed = state != null ? Mathf.Abs(state.speed) : 1f;
            if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || played == null || speed == 0f)
            {
                return true;
            }
            return Time.time - playStart < played.length / speed;
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }
    }
}
