// Stand-in for Unity's Animator; not rebuilt, only what the project calls. No clips exist here: a trigger is used up
// at the next frame, and the host may attach animation events that are sent when a parameter is set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly bool settled;
        internal AnimatorStateInfo(bool settled) { this.settled = settled; }
        // No trigger pending means the state machine has reached the state asked for.
        public bool IsName(string name) => settled;
    }

    public class Animator : Behaviour
    {
        class AnimationEvent
        {
            public string parameter, message;
            public bool value;
            public float delay;
            public object argument;
        }

        internal static readonly List<Animator> busy = new List<Animator>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        List<AnimationEvent> events = new List<AnimationEvent>();
        [NonSerialized] List<string> triggers = new List<string>();
        [NonSerialized] List<(AnimationEvent ev, float left)> pending = new List<(AnimationEvent, float)>();

        // When SetBool(parameter, value) changes the bool, or SetTrigger(parameter) is called (value true), the message
        // goes to the components of this GameObject after delay seconds of frames, with argument if not null.
        public void AddEvent(string parameter, bool value, float delay, string message, object argument = null) =>
            events.Add(new AnimationEvent { parameter = parameter, value = value, delay = delay, message = message, argument = argument });

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetBool(string name, bool value)
        {
            bool changed = GetBool(name) != value;
            bools[name] = value;
            if (changed)
            {
                Raise(name, value);
            }
        }

        public void SetInteger(string name, int value) => ints[name] = value;

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name))
            {
                triggers.Add(name);
            }
            Raise(name, true);
            Track();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(triggers.Count == 0);

        void Raise(string name, bool value)
        {
            if (enableSent)
            {
                pending.AddRange(events.Where(e => e.parameter == name && e.value == value).Select(e => (e, e.delay)));
                Track();
            }
        }

        void Track()
        {
            if (!busy.Contains(this))
            {
                busy.Add(this);
            }
        }

        internal void ConsumeTriggers()
        {
            if (enableSent)
            {
                triggers.Clear();
            }
        }

        internal void Tick(float dt)
        {
            if (destroyed || !enableSent)
            {
                return;
            }
            var due = new List<AnimationEvent>();
            for (int i = 0; i < pending.Count; i++)
            {
                pending[i] = (pending[i].ev, pending[i].left - dt);
                if (pending[i].left <= 0)
                {
                    due.Add(pending[i].ev);
                    pending.RemoveAt(i--);
                }
            }
            foreach (AnimationEvent e in due)
            {
                foreach (Component c in gameObject.components.ToArray())
                {
                    EngineHost.Send(c, e.message, e.argument);
                }
            }
            if (pending.Count == 0 && triggers.Count == 0)
            {
                busy.Remove(this);
            }
        }

        internal override void EngineEnable()
        {
            if (triggers.Count > 0)
            {
                Track();
            }
        }

        internal override void EngineDisable()
        {
            pending.Clear();
            triggers.Clear();
            busy.Remove(this);
        }
    }
}
