// Stand-in for the Unity engine (not Unity's code): animators that play clips and fire their events, and audio sources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    // a shared asset: an event added to it fires in every animator that plays it
    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> Events = new List<AnimationEvent>();

        public float length { get; set; }

        public void AddEvent(AnimationEvent evt) => Events.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; }
        // the clip a trigger plays, where it is not the clip of the trigger's own name
        public Dictionary<string, string> triggers { get; } = new Dictionary<string, string>();
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        AnimationClip _clip;
        float _time;
        bool _playing;
        bool _starting;

        public RuntimeAnimatorController runtimeAnimatorController;

        public void Play(string stateName) => Begin(stateName);
        /// <summary>
        /// Here a trigger starts its clip at once, by the mapped name or its own; Unity's triggers
        /// instead drive the controller's transitions.
        /// </summary>
        public void SetTrigger(string name) => Begin(runtimeAnimatorController.triggers.GetValueOrDefault(name, name));
        /// <summary>
        /// Here it halts the current clip; Unity's StopPlayback instead leaves the recorder's
        /// playback mode.
        /// </summary>
        public void StopPlayback() => _playing = false;
        public bool GetBool(string name) => _bools.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => _bools[name] = value;

        private void OnEnable() => Begin(runtimeAnimatorController?.animationClips.FirstOrDefault()?.name);

        void Begin(string clipName)
        {
            AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == clipName);
            if (clip == null) { return; }

            _clip = clip;
            _time = 0;
            _playing = true;
            _starting = true;
        }

        // clips do not loop; the events whose time is passed call that method on this object's components
        internal void Step(float deltaTime)
        {
            if (_playing is false || deltaTime <= 0) { return; }

            float from = _starting ? -1 : _time;
            _starting = false;
            _time = Math.Min(_time + deltaTime, _clip.length);
            _playing = _time < _clip.length;
            foreach (AnimationEvent e in _clip.Events.Where(e => e.time > from && e.time <= _time).ToList())
            {
                foreach (Component component in gameObject.Components.ToList())
                    component.Send(e.functionName, e.stringParameter);
            }
        }

        internal override string Describe() =>
            $"anim={_clip?.name ?? "none"} {Engine.F(_time)}/{Engine.F(_clip?.length ?? 0)}s" + string.Concat(_bools.Where(b => b.Value).Select(b => $" {b.Key}=true"));
    }

    public class AudioSource : Component
    {
        bool _playing;

        public float volume = 1;
        public bool playOnAwake;

        private void OnEnable()
        {
            if (playOnAwake is true) { Play(); }
        }

        /// <summary>
        /// Plays nothing and ignores volume: it only marks the source as playing and prints a line.
        /// </summary>
        public void Play()
        {
            _playing = true;
            Console.WriteLine($"sound: {gameObject.name} plays");
        }

        public void Stop()
        {
            if (_playing is false) { return; }

            _playing = false;
            Console.WriteLine($"sound: {gameObject.name} stops");
        }

        internal override string Describe() => $"sound{(_playing ? " playing" : "")} volume={Engine.F(volume)}";
    }
}
