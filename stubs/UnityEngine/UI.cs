// Stand-in for Unity's UI (uGUI), UnityEvents and EventSystems (not the engine): components with plain state; no layout, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added while a scene or asset is being built stand for the inspector's persistent calls: Instantiate copies
    // them, pointing at the copy when their target is inside the copied objects. Listeners added later are not copied.
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Persistent = new List<Delegate>(), m_Runtime = new List<Delegate>();
        protected void Add(Delegate d) { (Engine.s_Deferring || Engine.s_BuildingAsset ? m_Persistent : m_Runtime).Add(d); }
        protected Delegate[] Calls() { return m_Persistent.Concat(m_Runtime).ToArray(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { }
    public class StandaloneInputModule : UIBehaviour
    {
        public bool forceModuleActive;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        static Material s_Default = new Material((Shader)null) { name = "Default UI Material" };
        public Color color = Color.white;
        [SerializeField] Material m_Material;
        public Material material { get { return m_Material ?? s_Default; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic { }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Only the interactable flag counts here. Unity's IsInteractable also gives false when an
        /// enclosing CanvasGroup disallows interaction.
        /// </summary>
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        [SerializeField] float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public bool horizontal = true, vertical = true, inertia = true;
        /// <summary>
        /// This is a plain field here, so setting it moves no content. Unity's setter scrolls the
        /// content vertically.
        /// </summary>
        public float verticalNormalizedPosition;
        public Vector2 velocity;
        /// <summary>The scrolled content, centred in this rect; horizontalNormalizedPosition 0 shows its left end, 1 its right end.</summary>
        public RectTransform content;
        float m_fHorizontal;
        public float horizontalNormalizedPosition
        {
            get { return m_fHorizontal; }
            set
            {
                m_fHorizontal = value;
                if (content != null)
                {
                    float hidden = content.rect.width - ((RectTransform)transform).rect.width;
                    content.anchoredPosition = new Vector2((0.5f - value) * hidden, content.anchoredPosition.y);
                }
            }
        }
    }

    public class LayoutGroup : UIBehaviour { }
    public class CanvasScaler : UIBehaviour { }
}
