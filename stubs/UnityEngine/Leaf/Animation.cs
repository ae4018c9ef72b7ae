// Stand-in for the Unity engine: Animator and legacy Animation. There are no controllers or clips, so
// nothing is animated; they record what scripts ask of them. Animator rule: the last trigger set names the
// current state (before any trigger the state is ""), and every state's clip counts as one second long, so
// normalizedTime is the (scaled) seconds since that trigger.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string state;

        public AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; private set; }

        // Matches the state's name alone or with its layer, e.g. "Base Layer.IsShow".
        public bool IsName(string name)
        {
            return name == state || name == "Base Layer." + state;
        }
    }

    public class Animator : Behaviour
    {
        private string state = "";
        private float stateStart;

        public List<string> Triggers { get; } = new List<string>();

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            state = name;
            stateStart = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, Time.time - stateStart);
        }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public string Playing { get; private set; }

        // Clips are not advanced: time and speed keep what scripts set.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s))
                {
                    s = new AnimationState { name = name };
                    states[name] = s;
                }
                return s;
            }
        }

        public bool Play(string animation)
        {
            Playing = animation;
            return true;
        }
    }
}
