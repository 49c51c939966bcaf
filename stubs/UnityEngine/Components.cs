// Stand-in for the Unity engine: sound, animator, line renderer and the UI values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Says what plays, while an enabled AudioListener hears it.</summary>
    public class AudioSource : Behaviour
    {
        public void Play()
        {
            if (FindObjectsOfType<AudioListener>().Any(l => l.enabled)) Console.WriteLine("sound: " + name);
        }
    }

    public class AudioListener : Behaviour { }

    /// <summary>Keeps its parameters; there are no animations to play.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools;
        public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;
        public bool GetBool(string name) => bools != null && bools.TryGetValue(name, out bool v) && v;
    }

    public class LineRenderer : Component
    {
        Vector3[] points = new Vector3[0];
        public float startWidth, endWidth;
        public int positionCount => points.Length;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) => Array.Resize(ref points, count);
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        public Vector3 GetPosition(int index) => points[index];
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>value is held to minValue..maxValue.</summary>
    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        float current;
        public float value { get => current; set => current = Math.Clamp(value, minValue, maxValue); }
    }
}
