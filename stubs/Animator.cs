// Unity engine stand-in: the Animator. Parameters (float, bool, trigger); states that host/ adds, each
// entered by a trigger and lasting some seconds, then back to the default state; animation events.
using System;
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public const string DefaultState = "Idle";

        [Serializable]
        public sealed class State
        {
            public string name, trigger;
            public float length;
            public List<(float normalizedTime, string method)> events = new List<(float, string)>();
        }

        [SerializeField] List<State> _states = new List<State>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly HashSet<string> _triggers = new HashSet<string>();
        State _current;
        float _elapsed;

        /// <summary>Set up by host/, as the animator controller asset would be.</summary>
        public void AddState(string stateName, string trigger, float seconds) =>
            _states.Add(new State { name = stateName, trigger = trigger, length = seconds });

        public void AddEvent(string stateName, float normalizedTime, string method) =>
            _states.First(s => s.name == stateName).events.Add((normalizedTime, method));

        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public void SetBool(string name, bool value) => _bools[name] = value;
        public void SetTrigger(string name) => _triggers.Add(name);
        public void ResetTrigger(string name) => _triggers.Remove(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(_current?.name ?? DefaultState, _current == null ? 0f : _elapsed / _current.length);

        internal void Tick(float dt)
        {
            if (_current != null)
            {
                float before = _elapsed;
                _elapsed += dt;
                Fire(before, _elapsed);
                if (_elapsed >= _current.length) _current = null;
            }
            var next = _states.FirstOrDefault(s => _triggers.Contains(s.trigger) && s != _current);
            if (next == null) return;
            _triggers.Remove(next.trigger);
            _current = next;
            _elapsed = 0f;
            Fire(-1f, 0f);
        }

        void Fire(float from, float to)
        {
            var state = _current;
            foreach (var (time, method) in state.events.ToList())
            {
                float at = time * state.length;
                if (at > from && at <= to && !_destroyed) Engine.Send(gameObject, method);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string name, float normalizedTime) { _name = name; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) => _name == name;
    }
}
