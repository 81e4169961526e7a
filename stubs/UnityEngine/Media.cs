// Part of the stand-in for the Unity engine: sound, animation and particles, timed in game time and never played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double startTime;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;

        // True until the clip's length has passed since Play, unless stopped, paused, disabled or inactive.
        public bool isPlaying
        {
            get
            {
                return playing && clip != null && enabled && gameObject.activeInHierarchy
                    && Engine.time - startTime < clip.length;
            }
        }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            playing = true;
            startTime = Engine.time;
        }

        public void Pause() { playing = false; }
        public void Stop() { playing = false; }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            base.CopyFrom(original, map);
            AudioSource a = (AudioSource)original;
            clip = a.clip;
            playOnAwake = a.playOnAwake;
        }
    }

    public class AnimationClip : Object
    {
        // Stand-in constructor: a placeholder clip of that length in seconds.
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AnimationState { }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        string current;
        double startTime;

        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }

        // Stops the others; a clip that is still playing goes on without rewinding, as in the engine.
        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation)) return false;
            if (!IsPlaying(animation))
            {
                current = animation;
                startTime = Engine.time;
            }
            return true;
        }

        public bool IsPlaying(string name)
        {
            return name == current && Engine.time - startTime < clips[name].length;
        }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            base.CopyFrom(original, map);
            clips = new Dictionary<string, AnimationClip>(((Animation)original).clips);
        }
    }

    public class ParticleSystem : Component
    {
        internal double startTime = Engine.time;

        // Settable in the stand-in.
        public float duration { get; set; } = 5f;

        // True until the duration has passed since the object entered the scene.
        public bool IsAlive() { return Engine.time - startTime < duration; }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            duration = ((ParticleSystem)original).duration;
            startTime = Engine.time;
        }
    }
}
