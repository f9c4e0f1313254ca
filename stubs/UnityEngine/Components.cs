// Stand-in for the Unity engine: renderers, camera, light, animator, audio and text, which hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Components here only hold their values. Renderer.bounds treats each object as a unit cube
    /// scaled by its lossy scale, where Unity measures the mesh. Camera maps a fixed 800x600 screen
    /// onto 40x30 units around its position, ignoring rotation and projection settings.
    /// </summary>
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    /// <summary>An 800x600 screen showing 40x30 units around the camera.</summary>
    public class Camera : Behaviour
    {
        const float c_ScreenWidth = 800, c_ScreenHeight = 600, c_ViewWidth = 40, c_ViewHeight = 30;

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 c = transform.position;
            return new Vector3((world.x - c.x) / c_ViewWidth + 0.5f, (world.y - c.y) / c_ViewHeight + 0.5f, world.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (screen.x / c_ScreenWidth - 0.5f) * c_ViewWidth,
                               c.y + (screen.y / c_ScreenHeight - 0.5f) * c_ViewHeight, c.z + screen.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }
    }

    public class Sprite : Object { }

    /// <summary>Its length comes from the WAV file's header.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Time advances each frame while it plays; a clip that does not loop stops at its end.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool mute;
        public float time;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; }
        public void Pause() { playing = false; }
        void Stop() { playing = false; time = 0; }

        internal void Tick(float dt)
        {
            if (!playing) return;
            time += dt;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length;
            else Stop();
        }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class CanvasRenderer : Component
    {
        public float alpha = 1;
        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() { return alpha; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
