// Stand-in for UnityEngine animation: Animator (parameter and state values; the playing clip's time and its animation events), RuntimeAnimatorController, AnimationClip, AnimationEvent.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name = "";
        public float defaultFloat;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>A clip's event: when the clip's time passes time (seconds), functionName is sent to the Animator's GameObject.</summary>
    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public int intParameter;
        public float floatParameter;
        public string stringParameter = "";
    }

    /// <summary>
    /// The controller asset. Unity reads states and parameters from the asset; here the scene or
    /// host fills stateNames (layer 0 first) and parameters. A state plays the clip of its name;
    /// until a state is played the first clip plays (the default state).
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<List<string>> layerStateNames = new List<List<string>>();
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> currentState = new Dictionary<int, int>();
        private readonly Dictionary<int, float> stateNormalizedTime = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        private static uint[] crcTable;

        private static readonly List<Animator> animators = new List<Animator>();
        // The layer-0 clip's time in seconds; a value field, so each clone plays on its own.
        private float clipTime;

        static Animator()
        {
            EngineCore.FrameStarted += AdvanceAll;
        }

        internal override void OnAddedToGameObject()
        {
            animators.Add(this);
        }

        /// <summary>Each frame every active Animator plays its layer-0 clip on.</summary>
        private static void AdvanceAll()
        {
            animators.RemoveAll(a => a == null);
            foreach (Animator animator in animators.ToArray())
            {
                if (animator != null && animator.isActiveAndEnabled)
                {
                    // Only the clip time moves here: there are no transitions, blending or other
                    // layers, so parameters and triggers set on this Animator never change which
                    // clip plays, unlike Unity's state machine.
                    animator.Advance(Time.deltaTime * animator.speed);
                }
            }
        }

        private AnimationClip PlayingClip()
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.animationClips.Length == 0)
            {
                return null;
            }
            if (!currentState.TryGetValue(0, out int state))
            {
                return runtimeAnimatorController.animationClips[0];
            }
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip != null && StringToHash(clip.name) == state)
                {
                    return clip;
                }
            }
            return null;
        }

        /// <summary>Moves the clip's time on and sends the events in [from, to); a clip that does not loop stops at its end (an event there is sent).</summary>
        private void Advance(float step)
        {
            AnimationClip clip = PlayingClip();
            if (clip == null || clip.length <= 0f || step <= 0f)
            {
                return;
            }
            float from = clipTime;
            if (!clip.isLooping && from >= clip.length)
            {
                return;
            }
            float to = clip.isLooping ? from + step : Math.Min(from + step, clip.length);
            clipTime = to;
            for (float start = from; start < to;)
            {
                float cycleStart = (float)Math.Floor(start / clip.length) * clip.length;
                float end = Math.Min(to, cycleStart + clip.length);
                bool clipEnd = !clip.isLooping && end >= clip.length;
                foreach (AnimationEvent animationEvent in clip.events)
                {
                    float at = cycleStart + animationEvent.time;
                    if (at >= start && (at < end || clipEnd && at <= end))
                    {
                        SendEvent(clip, animationEvent);
                    }
                }
                start = end;
            }
        }

        /// <summary>As Unity does: the method of that name on every script of the GameObject, given the event's parameter of its type.</summary>
        private void SendEvent(AnimationClip clip, AnimationEvent animationEvent)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = null;
                for (Type t = behaviour.GetType(); t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == animationEvent.functionName && m.GetParameters().Length <= 1)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                if (method == null)
                {
                    continue;
                }
                received = true;
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = null;
                if (parameters.Length == 1)
                {
                    Type type = parameters[0].ParameterType;
                    // A parameter of any type other than the four below, such as a
                    // UnityEngine.Object that Unity fills from the event's object reference, gets
                    // null here.
                    object arg = null;
                    if (type == typeof(int))
                    {
                        arg = animationEvent.intParameter;
                    }
                    else if (type == typeof(float))
                    {
                        arg = animationEvent.floatParameter;
                    }
                    else if (type == typeof(string))
                    {
                        arg = animationEvent.stringParameter;
                    }
                    else if (type == typeof(AnimationEvent))
                    {
                        arg = animationEvent;
                    }
                    args = new object[] { arg };
                }
                try
                {
                    method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, behaviour);
                }
            }
            if (!received)
            {
                Debug.LogError("AnimationEvent '" + animationEvent.functionName + "' on animation '" + clip.name + "' has no receiver! Are you missing a component?");
            }
        }

        /// <summary>CRC-32 of the UTF-8 name, as Unity hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.parameters.ToArray() : new AnimatorControllerParameter[0]; }
        }

        private AnimatorControllerParameter FindParameter(int id)
        {
            if (runtimeAnimatorController == null)
            {
                return null;
            }
            foreach (AnimatorControllerParameter p in runtimeAnimatorController.parameters)
            {
                if (p.nameHash == id)
                {
                    return p;
                }
            }
            return null;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        /// <summary>
        /// Stores a value for any id, even one the controller does not define, with no message;
        /// Unity logs a warning that the parameter does not exist.
        /// </summary>
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id)
        {
            if (floats.TryGetValue(id, out float v)) return v;
            AnimatorControllerParameter p = FindParameter(id);
            return p != null ? p.defaultFloat : 0f;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { bools[id] = value; }

        /// <summary>A trigger stays set until reset (no state machine consumes it here).</summary>
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { bools[id] = true; }

        public bool HasState(int layerIndex, int stateID)
        {
            if (runtimeAnimatorController == null || layerIndex < 0 || layerIndex >= runtimeAnimatorController.layerStateNames.Count)
            {
                return false;
            }
            foreach (string state in runtimeAnimatorController.layerStateNames[layerIndex])
            {
                if (StringToHash(state) == stateID)
                {
                    return true;
                }
            }
            return false;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Layer -1 means layer 0 here; in Unity it plays the first state of that name found on
            // any layer.
            int l = layer < 0 ? 0 : layer;
            currentState[l] = stateNameHash;
            // Negative infinity always restarts the state at time 0 here; Unity keeps the current
            // time when that state is already playing.
            stateNormalizedTime[l] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            if (l == 0)
            {
                AnimationClip clip = PlayingClip();
                clipTime = clip != null ? stateNormalizedTime[0] * clip.length : 0f;
            }
        }
    }
}
