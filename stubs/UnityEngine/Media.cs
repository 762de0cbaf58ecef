// Stand-in for the Unity engine: legacy animation, audio, particles, rendering, colliders and camera. They keep the
// state that code reads back (clip names, lengths, speed, time, isPlaying, material values) and show or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Animation states advance with the frames (time, wrap mode, end of play); curves are not applied to transforms.
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get { return states.TryGetValue(name, out AnimationState state) ? state : null; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values)
                    if (s.playing) return true;
                return false;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState(clip, newName);
        }

        public AnimationClip GetClip(string name)
        {
            return states.TryGetValue(name, out AnimationState state) ? state.clip : null;
        }

        // The default clip comes from the inspector, which is not here: there is none to play.
        public bool Play()
        {
            return false;
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Console.WriteLine("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in states.Values)
                if (s != state) s.Stop();
            state.playing = true;
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
            // Switches at once and ignores fadeLength and mode; Unity blends the other states out
            // over fadeLength seconds.
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation);
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.playing;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values) s.Stop();
        }

        public void Stop(string name)
        {
            this[name]?.Stop();
        }

        public void Rewind()
        {
            foreach (AnimationState s in states.Values) s.time = 0;
        }

        public void Sample()
        {
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in new List<AnimationState>(states.Values))
                if (s.playing) s.Advance(deltaTime);
        }
    }

    public sealed class AnimationState
    {
        internal readonly AnimationClip clip;
        internal readonly string name;
        internal bool playing;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            speed = 1;
            weight = 1;
        }

        public float length
        {
            get { return clip.length; }
        }

        public float speed { get; set; }

        public float time { get; set; }

        public float normalizedTime
        {
            get { return length == 0 ? 0 : time / length; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length == 0 ? 0 : speed / length; }
            set { speed = value * length; }
        }

        public WrapMode wrapMode { get; set; }

        public float weight { get; set; }

        internal void Stop()
        {
            playing = false;
            time = 0;
        }

        internal void Advance(float deltaTime)
        {
            time += deltaTime * speed;
            bool past = speed >= 0 ? time >= length : time <= 0;
            if (!past) return;
            // Only Loop and PingPong keep playing; ClampForever, which in Unity holds the last
            // frame and keeps playing, stops and rewinds here like Once.
            if (wrapMode == WrapMode.Loop && length > 0) time = ((time % length) + length) % length;
            else if (wrapMode == WrapMode.PingPong && length > 0)
            {
                speed = -speed;
                time = time > length ? 2 * length - time : -time;
            }
            else Stop();
        }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationCurve> curves = new List<AnimationCurve>();

        public bool legacy { get; set; }

        // The time of the last key of its curves.
        internal float length
        {
            get
            {
                float length = 0;
                foreach (AnimationCurve curve in curves)
                    if (curve.length > 0) length = Math.Max(length, curve.keys[curve.length - 1].time);
                return length;
            }
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve != null) curves.Add(curve);
        }
    }

    public class AnimationCurve
    {
        internal readonly List<Keyframe> keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            foreach (Keyframe key in keys) AddKey(key);
        }

        public int length
        {
            get { return keys.Count; }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        // Keys stay sorted by time; returns the new key's index.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < keys.Count && keys[index].time < key.time) index++;
            if (index < keys.Count && keys[index].time == key.time) return -1;
            keys.Insert(index, key);
            return index;
        }

        public void SmoothTangents(int index, float weight)
        {
        }

        // Linear between keys, clamped outside them.
        public float Evaluate(float time)
        {
            // Interpolates straight between keys and ignores tangents; Unity evaluates a Hermite
            // curve, so with the zero tangents that Keyframe(time, value) sets, it eases in and
            // out between keys instead.
            if (keys.Count == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Count; i++)
            {
                if (time > keys[i].time) continue;
                Keyframe a = keys[i - 1], b = keys[i];
                return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return keys[keys.Count - 1].value;
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0;
            outTangent = 0;
        }

        internal float time { get; }

        internal float value { get; }

        public float inTangent { get; set; }

        public float outTangent { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool loop { get; set; }

        // Nothing sounds: a source with a clip plays until stopped.
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;

        public float startSize { get; set; } = 1;

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Emit(int count)
        {
        }
    }

    public class Renderer : Component
    {
        Material _material;

        public Material material
        {
            // A blank Material is made on first read; Unity instead clones the renderer's shared
            // material, so its values start from that material.
            get { return _material ?? (_material = new Material()); }
        }
    }

    // Keeps the shader values set on it so they can be read back.
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

        // Stand-in addition (Unity builds materials from a Shader, which is not part of this stand-in).
        public Material()
        {
        }

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0;
        }

        public void SetVector(string name, Vector4 vector)
        {
            vectors[name] = vector;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public void SetTextureScale(string name, Vector2 scale)
        {
            textureScales[name] = scale;
        }
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
    }

    public sealed class BoxCollider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    // No rendering: the screen point of a world position is the position itself.
    public sealed class Camera : Behaviour
    {
        // The first enabled camera of an active object.
        public static Camera main
        {
            get
            {
                // Ignores tags; Unity's Camera.main returns only an enabled camera tagged
                // MainCamera.
                foreach (GameObject go in Engine.objects)
                {
                    if (!go.activeInHierarchy) continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
