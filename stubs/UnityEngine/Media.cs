// A stand-in for the Unity engine: sound, particles, animation and what would be drawn. Nothing is played or
// drawn; each keeps only the state that the game reads back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        private float _started = float.NaN;

        /// <summary>
        /// A sound counts as playing for the clip's length after Play, and pitch is ignored, unlike
        /// Unity, where pitch speeds or slows playback and so changes how long the clip plays.
        /// </summary>
        public bool isPlaying => clip != null && Time.time - _started < clip.length;
        public void Play() => _started = Time.time;
        public void Stop() => _started = float.NaN;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        private float _started = float.NaN;

        public bool isPlaying => Time.time - _started < duration;
        public void Play() => _started = Time.time;
    }

    public struct AnimatorStateInfo
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public void SetBool(int id, bool value) => _bools[id] = value;
        public bool GetBool(int id) => _bools.TryGetValue(id, out var value) && value;

        public static int StringToHash(string name)
        {
            var hash = unchecked((int)2166136261);
            foreach (var c in name) hash = unchecked((hash ^ c) * 16777619);
            return hash;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    internal static class Empty
    {
    }
}

namespace UnityEngine.UIElements
{
    internal static class Empty
    {
    }
}
