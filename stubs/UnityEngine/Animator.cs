// Stand-in for the engine's animation: Animator keeps its parameters and its current state
// (Play and SetTrigger set it); state machine behaviours hear the state left; the legacy Animation
// plays named clips for their length. Nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        /// <summary>The behaviours that the controller's states hold, by state name.</summary>
        public readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
    }

    public struct AnimatorStateInfo
    {
        internal int _hash;
        internal float _start;

        public float length { get; internal set; }
        /// <summary>
        /// Counts real time from Play and ignores the Animator's speed, which Unity's state time
        /// follows.
        /// </summary>
        public float normalizedTime { get { return length > 0f ? (Time.time - _start) / length : 1f; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == _hash; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private string _state;
        private AnimatorStateInfo _info;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        /// <summary>
        /// Uses String.GetHashCode, not Unity's hash, so ids differ from Unity's and may change
        /// between runs; a null name gives 0.
        /// </summary>
        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return _floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _bools.TryGetValue(id, out bool v) && v; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { _ints[id] = value; }

        /// <summary>A trigger is a bool that the state it leads to consumes; here it is kept until reset.</summary>
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }

        /// <summary>Enters the state: the state left hears OnStateExit, the new one OnStateEnter.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            if (_state != null) Notify(_state, b => b.OnStateExit(this, _info, 0));
            _state = stateName;
            _info = new AnimatorStateInfo { _hash = StringToHash(stateName), _start = Time.time, length = 1f };
            Notify(_state, b => b.OnStateEnter(this, _info, 0));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return _info; }

        private void Notify(string state, Action<StateMachineBehaviour> call)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.behaviours.TryGetValue(state, out var list))
            {
                foreach (StateMachineBehaviour b in list.ToArray()) call(b);
            }
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>The legacy Animation component: named clips play for their length.</summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private float _end;

        public AnimationClip clip { get; set; }
        public bool isPlaying { get { return Time.time < _end; } }

        public void AddClip(AnimationClip clip, string newName) { _clips[newName] = clip; }

        public bool Play() { return clip != null && Start(clip); }

        public bool Play(string animation) { return animation != null && _clips.TryGetValue(animation, out AnimationClip c) && Start(c); }

        public void Stop() { _end = 0f; }

        private bool Start(AnimationClip c)
        {
            _end = Time.time + c.length;
            return true;
        }
    }
}
