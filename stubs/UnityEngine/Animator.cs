// Stand-in for Unity's Animator and animation assets : plain, it keeps parameters and the played state (its time advancing with Time.time) and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public partial class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public partial struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public partial struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
    }

    public partial class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [System.NonSerialized] int stateHash;
        [System.NonSerialized] float stateStartTime;
        [System.NonSerialized] float stateStartNormalized;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // FNV-1a: stable per name for the whole run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? "")
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>
        /// The layer argument is ignored in this stub. Unity looks the state up on that layer, or
        /// on any layer when it is -1.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // 0 keeps the current state, as in Unity.
            if (stateNameHash != 0)
            {
                stateHash = stateNameHash;
            }
            stateStartTime = Time.time;
            stateStartNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = CurrentClip();
            float length = clip != null ? clip.length : 1f;
            // layerIndex is ignored here. fullPathHash repeats the short-name hash, while Unity's
            // fullPathHash hashes the layer-qualified path of the state.
            return new AnimatorStateInfo
            {
                shortNameHash = stateHash,
                fullPathHash = stateHash,
                length = length,
                speed = speed,
                normalizedTime = stateStartNormalized + (Time.time - stateStartTime) * speed / length
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = CurrentClip();
            return clip != null ? new[] { new AnimatorClipInfo { clip = clip, weight = 1f } } : new AnimatorClipInfo[0];
        }

        // The clip named like the current state, else the controller's first one.
        AnimationClip CurrentClip()
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips == null || clips.Length == 0)
            {
                return null;
            }
            foreach (var clip in clips)
            {
                if (clip != null && StringToHash(clip.name) == stateHash)
                {
                    return clip;
                }
            }
            // In Unity a state's clip is the motion assigned to it, not a clip matched by name.
            // Falling back to the controller's first clip is this stub's own choice.
            return clips[0];
        }
    }
}
