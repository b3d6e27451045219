// Stand-in for Unity's legacy animation (Animation, AnimationClip, AnimationState, WrapMode,
// AnimationBlendMode): clips are named lengths of time, and each frame the enabled states of every
// enabled Animation advance, wrap or stop, and queued clips follow. No pose is sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1,
    }

    public class AnimationClip : Object
    {
        [SerializeField] float clipLength;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationClip(string name, float length, WrapMode wrapMode)
        {
            this.name = name;
            clipLength = length;
            this.wrapMode = wrapMode;
        }

        // In seconds.
        public float length
        {
            get { return clipLength; }
        }
    }

    public class AnimationState
    {
        readonly string stateName;
        readonly AnimationClip stateClip;
        double stateTime;   // kept in double so that frame steps add up to clip lengths
        bool backward;      // a ping-pong state on its way back

        public float speed = 1f;
        public float weight;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

        // An enabled state advances each frame.
        public bool enabled;

        internal AnimationState(string name, AnimationClip clip)
        {
            stateName = name;
            stateClip = clip;
            wrapMode = clip.wrapMode;
        }

        public string name { get { return stateName; } }
        public float length { get { return stateClip ? stateClip.length : 0f; } }

        // Seconds into the clip. A looping state's time keeps growing (normalizedTime counts the
        // loops, as in Unity); a ping-pong state's runs back and forth between 0 and the length.
        public float time
        {
            get { return (float)stateTime; }
            set { stateTime = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? (float)(stateTime / length) : 0f; }
            set { stateTime = (double)value * length; }
        }

        internal void Start()
        {
            if (!enabled)
            {
                stateTime = 0f;
                backward = false;
            }
            enabled = true;
        }

        internal void Halt()
        {
            enabled = false;
            stateTime = 0f;
            backward = false;
        }

        // Advances by speed x dt; returns the seconds left over past the end when it stops there.
        internal float Advance(float dt, out bool ended)
        {
            ended = false;
            stateTime += (backward ? -speed : speed) * dt;
            float len = length;
            switch (wrapMode)
            {
                case WrapMode.Loop:
                    return 0f;
                case WrapMode.PingPong:
                    if (len <= 0f)
                    {
                        stateTime = 0f;
                        return 0f;
                    }
                    while (stateTime > len || stateTime < 0f)
                    {
                        if (stateTime > len)
                            stateTime = 2.0 * len - stateTime;
                        else
                            stateTime = -stateTime;
                        backward = !backward;
                    }
                    return 0f;
                default:
                    if (stateTime < len)
                        return 0f;
                    double over = stateTime - len;
                    stateTime = len;
                    if (speed == 0f)
                        return 0f;
                    // Once (and Default): stops at the end.
                    enabled = false;
                    ended = true;
                    return (float)(over / speed);
            }
        }
    }

    public class Animation : Behaviour
    {
        // The default clip, played by Play() and automatically when the object is enabled.
        public AnimationClip clip;

        // The clips added (AddClip) and the names they go by.
        [SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
        [SerializeField] List<string> clipNames = new List<string>();

        List<AnimationState> states;
        readonly List<string> queue = new List<string>();

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
                return;
            clips.Add(clip);
            clipNames.Add(newName);
            if (states != null)
                AddState(newName, clip);
        }

        // The state of that name, or null.
        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States())
                    if (s.enabled)
                        return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return (state != null && state.enabled) || queue.Contains(name);
        }

        public bool Play()
        {
            if (clip == null)
                return false;
            return Play(clip.name);
        }

        // Starts the state (from its beginning unless it is playing) and stops the others in its
        // layer.
        public bool Play(string name)
        {
            AnimationState state = Find(name);
            StopLayer(state);
            state.Start();
            return true;
        }

        // Plays the state as Play(name) does (weights are not faded).
        public void CrossFade(string name, float fadeLength)
        {
            Play(name);
        }

        // Plays the state after the states of its layer have all finished (at once if none plays).
        public void PlayQueued(string name)
        {
            AnimationState state = Find(name);
            if (!LayerPlaying(state.layer) && !QueuedInLayer(state.layer))
                state.Start();
            else
                queue.Add(name);
        }

        public void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
                state.Halt();
        }

        // ---- inside ----

        List<AnimationState> States()
        {
            if (states == null)
            {
                states = new List<AnimationState>();
                for (int i = 0; i < clips.Count && i < clipNames.Count; i++)
                    AddState(clipNames[i], clips[i]);
            }
            // The default clip has a state of its own name, as in Unity.
            if (clip != null && FindIn(states, clip.name) == null)
                AddState(clip.name, clip);
            return states;
        }

        void AddState(string name, AnimationClip c)
        {
            if (c == null || name == null)
                return;
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].name == name)
                {
                    states[i] = new AnimationState(name, c);
                    return;
                }
            }
            states.Add(new AnimationState(name, c));
        }

        AnimationState Find(string name)
        {
            return FindIn(States(), name);
        }

        static AnimationState FindIn(List<AnimationState> list, string name)
        {
            foreach (AnimationState s in list)
                if (s.name == name)
                    return s;
            return null;
        }

        void StopLayer(AnimationState keep)
        {
            RemoveQueued(keep.layer);
            foreach (AnimationState s in States())
            {
                if (s != keep && s.layer == keep.layer && s.enabled)
                    s.Halt();
            }
        }

        bool LayerPlaying(int layer)
        {
            foreach (AnimationState s in States())
                if (s.enabled && s.layer == layer)
                    return true;
            return false;
        }

        bool QueuedInLayer(int layer)
        {
            foreach (string n in queue)
            {
                AnimationState s = Find(n);
                if (s != null && s.layer == layer)
                    return true;
            }
            return false;
        }

        void RemoveQueued(int layer)
        {
            queue.RemoveAll(n => { AnimationState s = Find(n); return s == null || s.layer == layer; });
        }

        internal override void EngineEnable()
        {
            if (clip != null && !isPlaying)
                Play();
        }

        void Advance(float dt)
        {
            // Those playing at the start of the step: a queued state started during it has
            // already taken its share of the time.
            List<AnimationState> list = States().FindAll(st => st.enabled);
            for (int i = 0; i < list.Count; i++)
            {
                AnimationState s = list[i];
                if (!s.enabled)
                    continue;
                bool ended;
                float left = s.Advance(dt, out ended);
                if (ended)
                    StartQueued(s.layer, left);
            }
        }

        // The next queued state of the layer starts once nothing of the layer plays, taking up the
        // time left over after the one that ended.
        void StartQueued(int layer, float left)
        {
            if (LayerPlaying(layer))
                return;
            for (int i = 0; i < queue.Count; i++)
            {
                AnimationState next = Find(queue[i]);
                if (next == null || next.layer != layer)
                    continue;
                queue.RemoveAt(i);
                next.Start();
                if (left > 0f)
                {
                    bool ended;
                    float more = next.Advance(left, out ended);
                    if (ended)
                        StartQueued(layer, more);
                }
                return;
            }
        }

        // Once a frame, after the coroutines and Invokes and before LateUpdate.
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Animation a in Object.Live<Animation>())
            {
                if (a && a.enabled)
                    a.Advance(dt);
            }
        }
    }
}
