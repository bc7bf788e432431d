// Stand-in for the game engine (UnityEngine): Resources, text assets, sounds and animation curves.
// Text data ships in the Resources folders beside the code and is copied beside the program; art
// (textures, fonts, sounds, materials, prefabs) is not shipped, and its loads get blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm" };
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        /// <summary>The folder that holds the shipped data: "Resources" beside the program.</summary>
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, null); }

        /// <summary>A text file of that name (any extension) in the Resources folder is a TextAsset; other types are
        /// art, answered with one blank placeholder per name and type. An untyped load of art takes the type that
        /// its folder names (Materials, Fonts, Sounds, Prefabs), else a texture.</summary>
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string file = FindFile(path);
            if (file != null && (type == null || type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
            if (type == typeof(TextAsset)) return null;
            if (type == null || type == typeof(Object)) type = ArtType(path);
            string key = type.FullName + ":" + path;
            Object o;
            if (!placeholders.TryGetValue(key, out o) || o == null)
            {
                placeholders[key] = o = MakePlaceholder(type);
                o.name = Path.GetFileName(path);
            }
            return o;
        }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
        }

        static Type ArtType(string path)
        {
            string[] folders = path.Split('/');
            if (folders.Contains("Materials")) return typeof(Material);
            if (folders.Contains("Fonts")) return typeof(Font);
            if (folders.Contains("Sounds") || folders.Contains("Audio")) return typeof(AudioClip);
            if (folders.Contains("Prefabs")) return typeof(GameObject);
            return typeof(Texture2D);
        }

        static Object MakePlaceholder(Type type)
        {
            if (type == typeof(GameObject)) return Engine.MakeAsset(new GameObject());
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(64, 64);
            if (type == typeof(Material)) return new Material((Shader)null);
            return (Object)Activator.CreateInstance(type, true);
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.AllGameObjects()) found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get { return 1f; } }
    }

    /// <summary>Plays nothing: keeps its clip, volume and play state; a clip plays for its length unless it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, pan, panLevel = 1f, spread;
        public bool mute, loop;
        internal bool playing;
        internal float startedAt, pausedAt = -1;

        public bool isPlaying { get { return playing && pausedAt < 0 && (loop || clip == null || time < clip.length); } }
        public float time
        {
            get { return !playing ? 0 : (pausedAt >= 0 ? pausedAt : Time.time - startedAt); }
            set { startedAt = Time.time - value; }
        }
        public void Play() { playing = true; pausedAt = -1; startedAt = Time.time; }
        public void Pause() { if (playing) pausedAt = time; }
        public void Stop() { playing = false; pausedAt = -1; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public sealed class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float slope = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, slope), new Keyframe(t1, v1, slope, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1)
        {
            return new AnimationCurve(new Keyframe(t0, v0, 0, 0), new Keyframe(t1, v1, 0, 0));
        }

        /// <summary>Hermite interpolation between the keys around t; held at the ends.</summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (t > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
