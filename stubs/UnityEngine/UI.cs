// Stand-in for Unity's UI, TextMeshPro, UnityEvents, audio mixer and scene manager: only the members
// that src/ and the launcher call. Setting a slider's or dropdown's value raises onValueChanged, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override string Describe() => "[button]";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        internal override string Describe() => $"[image {sprite?.name}]";
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
        internal override string Describe() => texture ? $"[picture {texture.width}x{texture.height} uv {uvRect}]" : "[no picture]";
    }

    public class Slider : Behaviour
    {
        private float current;
        /// <summary>
        /// Changing minValue or maxValue here does not re-clamp the current value, unlike Unity's
        /// Slider, which clamps it again when either bound changes.
        /// </summary>
        public float minValue, maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        internal override string Describe() => $"[slider {current}/{maxValue}]";
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        internal override string Describe() => $"\"{text}\"";
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
        internal override string Describe() => $"[input \"{text}\"]";
    }

    public class TMP_Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        private int current;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        public int value
        {
            get => current;
            set
            {
                // The value is not clamped to the option range here, unlike TMP_Dropdown, which
                // clamps it to the options list.
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
        internal override string Describe() => $"[dropdown {current}: {string.Join(" / ", options.Select(o => o.text))}]";
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is always returned, unlike Unity, which returns false for a
        /// parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The build settings: the launcher registers a builder for each scene index.</summary>
        public static readonly List<Action> sceneBuilders = new List<Action>();
        internal static int activeIndex;
        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };
    }
}
