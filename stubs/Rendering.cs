// Stand-in for Unity's camera, animator, audio, shaders, materials, renderers and cursor. There is
// no renderer or audio device: these only record what they are told, for the host to read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A perspective camera, 60 degrees high on a 16:9 screen.</summary>
    public class Camera : Behaviour
    {
        private const float fieldOfView = 60f, aspect = 16f / 9f;

        public static Camera main => Engine.objects
            .Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        private float HalfHeight => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight * local.z;
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }

        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position,
            transform.rotation * new Vector3((position.x - 0.5f) * 2f * HalfHeight * aspect, (position.y - 0.5f) * 2f * HalfHeight, 1f));
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        /// <summary>Host side: the state last played.</summary>
        public string playedState { get; private set; }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;
        /// <summary>
        /// A trigger stays true until set otherwise; Unity clears it once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void Play(string stateName) => playedState = stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true, ignoreListenerPause;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, even for a non-looping clip; in Unity it turns false
        /// once the clip has played through.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Color> globals = new Dictionary<int, Color>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalColor(int nameID, Color value) => globals[nameID] = value;
        public static Color GetGlobalColor(int nameID) => globals.TryGetValue(nameID, out Color c) ? c : default;
        internal static void Reset() => globals.Clear();
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color c) ? c : default;
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default;

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            vectors.Clear();
            foreach (KeyValuePair<string, Vector4> pair in other.vectors) vectors[pair.Key] = pair.Value;
        }
    }

    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(properties);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => this.properties.CopyFrom(properties);
    }

    public class Texture2D : Object { }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }
}
