// Stand-in for UnityEngine's animation (Animation, AnimationState, WrapMode, Animator, AnimatorStateInfo, AvatarIKGoal, AnimationCurve): holders of what is set; no time runs in them.
using System.Collections.Generic;
namespace UnityEngine
{
    public enum WrapMode { Once = 1 }

    public class AnimationState
    {
        public float length { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play always returns true, and isPlaying stays true until Stop; in Unity Play returns
        /// false for a missing clip and isPlaying ends when the clip ends.
        /// </summary>
        public bool Play() => isPlaying = true;
        public bool Play(string animation) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState();
                return s;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; set; }
    }

    public enum AvatarIKGoal { LeftHand = 2 }

    public class Animator : Behaviour
    {
        // Nothing reads parameters back, and no state machine runs: setters go nowhere.
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetTrigger(string name) { }
        public void SetLayerWeight(int layerIndex, float weight) { }
        public void Play(string stateName) { }
        public void Play(string stateName, int layer) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
    }

    public class AnimationCurve { }
}
