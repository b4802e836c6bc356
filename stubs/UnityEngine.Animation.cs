// Stand-in for the Unity engine animation: Animator parameters and triggers playing clips that send their animation events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class Animator : Behaviour
    {
        /// <summary>Host: the imported clips; a trigger with a clip's name plays that clip.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        public float speed = 1f;
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private AnimationClip playing;
        private float clipTime;
        private bool firstStep;

        /// <summary>Host: the clip now playing, or the last trigger set.</summary>
        public string CurrentClip { get; private set; } = "";

        /// <summary>
        /// Any name is stored here and none of these values changes what plays, unlike Unity, whose
        /// Animator warns on a parameter its controller lacks and whose transitions read them.
        /// </summary>
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[name] = value; }

        public void SetTrigger(string name)
        {
            CurrentClip = name;
            playing = clips.FirstOrDefault(c => c != null && c.name == name);
            clipTime = 0f;
            firstStep = true;
        }

        internal void Step()
        {
            if (playing == null) { return; }
            var clip = playing;
            float previous = clipTime;
            bool first = firstStep;
            firstStep = false;
            clipTime += Time.deltaTime * speed;
            foreach (var e in clip.events.ToArray())
            {
                if ((e.time > previous || (first && e.time == previous)) && e.time <= clipTime && playing == clip)
                {
                    gameObject.SendMessage(e.functionName);
                }
            }
            if (playing == clip && clipTime >= clip.length) { playing = null; }
        }
    }
}
