/*
 * Pairs each original animation clip with a replacement and lets callers read or swap the
 * replacement by the original clip's name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace LorlaRo.Common
{
    public class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
    {
        public AnimationClipOverrides(int capacity) : base(capacity) { }
        
        public AnimationClip this[string name]
        {
            // Both get and set match the first pair with that name; an unknown name reads as null,
            // and setting it changes nothing.
            get { return this.Find(x => x.Key.name.Equals(name)).Value; }
            set
            {
                int index = this.FindIndex(x => x.Key.name.Equals(name));
                if (index != -1)
                    this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value);
            }
        }
    }
}
