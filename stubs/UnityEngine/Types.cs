// Stand-in for the Unity engine's value types, static services and plain components, and for the
// DOTween library: only the members the game's scripts call, plus the setters a host needs.
// There is no renderer and no sound: the scale is set at once, sounds and animations are logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.###}, {y:0.###})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the tests.</summary>
        public static readonly List<string> lines = new List<string>();

        public static void Log(object message)
        {
            lines.Add(message?.ToString());
            Console.WriteLine(message);
        }
    }

    /// <summary>Kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    /// <summary>Game time: every frame advances it by a fixed step.</summary>
    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.05f;
    }

    public static class Input
    {
        internal static bool down;

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = Environment.MachineName;
        public static string deviceModel = "stand-in";
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => LitJson.JsonMapper.ToObject<T>(json);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored, and the rectangle is taken as centred on the position whatever
        /// its pivot.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rt, Vector2 screenPoint, Camera cam)
        {
            Vector3 p = rt.position;
            return Math.Abs(screenPoint.x - p.x) <= rt.sizeDelta.x / 2 && Math.Abs(screenPoint.y - p.y) <= rt.sizeDelta.y / 2;
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first active object with a Camera wins, enabled or not. Unity's Camera.main looks
        /// only for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.activeInHierarchy && g.GetComponent<Camera>() is Camera c) return c;
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("PlayOneShot " + clip?.name);
    }

    public class Animation : Behaviour
    {
        public bool Play()
        {
            Debug.Log("Animation.Play " + gameObject.name);
            return true;
        }
    }

    public class Texture2D : Object
    {
        public int width, height;

        /// <summary>Reads the size from a PNG's header.</summary>
        internal static Texture2D FromPng(byte[] b)
        {
            if (b == null || b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
            return new Texture2D { width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// The rect and pivot are ignored, and the sprite is always named avatar.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = "avatar" };
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace DG.Tweening
{
    using UnityEngine;

    public class Tween
    {
    }

    public class Sequence : Tween
    {
        /// <summary>
        /// The tween is dropped rather than queued, so a sequence adds no timing; only each tween's
        /// own immediate change happens.
        /// </summary>
        public Sequence Append(Tween t) => this;
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        /// <summary>There is no renderer: the end scale is set at once.</summary>
        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            t.localScale = endValue;
            return new Tween();
        }
    }
}
