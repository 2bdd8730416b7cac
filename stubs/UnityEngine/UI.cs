// Stand-in for the Unity engine's UI (UnityEngine.UI) and events (UnityEngine.Events), not Unity's
// code: graphics build their mesh in the host's render step; sliders and buttons hold plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction _listeners;
        public void AddListener(UnityAction call) => _listeners += call;
        public void Invoke() => _listeners?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> _listeners;
        public void AddListener(UnityAction<T0> call) => _listeners += call;
        public void Invoke(T0 arg0) => _listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;

        public static UIVertex simpleVert => new UIVertex { position = Vector3.zero, color = Color.white };
    }

    /// <summary>Collects a graphic's vertices and triangles; they stay readable after the build.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> _vertices = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();

        public int currentVertCount => _vertices.Count;
        public IReadOnlyList<UIVertex> vertices => _vertices;
        public IReadOnlyList<int> indices => _indices;

        public void Clear() { _vertices.Clear(); _indices.Clear(); }
        public void AddVert(UIVertex vertex) => _vertices.Add(vertex);
        public void AddTriangle(int index0, int index1, int index2) { _indices.Add(index0); _indices.Add(index1); _indices.Add(index2); }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        Color _color = Color.white;
        bool _verticesDirty = true;

        /// <summary>
        /// Unity's Graphic marks the vertices dirty only when the new color differs; this stub
        /// marks them on every set, equal or not.
        /// </summary>
        public virtual Color color { get => _color; set { _color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>The mesh built by the last render step that found the vertices dirty.</summary>
        public VertexHelper mesh { get; } = new VertexHelper();

        public void SetVerticesDirty() => _verticesDirty = true;

        internal void Rebuild()
        {
            if (!_verticesDirty) return;
            _verticesDirty = false;
            OnPopulateMesh(mesh);
        }

        /// <summary>
        /// Unity's Graphic fills a quad over its rect in its color here; this stub's default only
        /// clears the helper, so a graphic that does not override it builds an empty mesh.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic { }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public Image image { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        /// <summary>A click is onClick.Invoke().</summary>
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float _value;
        float _minValue;
        float _maxValue = 1;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float minValue { get { return _minValue; } set { _minValue = value; Set(_value); } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; Set(_value); } }

        /// <summary>Clamped to minValue..maxValue; onValueChanged fires on a change.</summary>
        public float value { get { return _value; } set { Set(value); } }

        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, _minValue, _maxValue);
            if (clamped == _value) return;
            _value = clamped;
            onValueChanged.Invoke(_value);
        }
    }
}
