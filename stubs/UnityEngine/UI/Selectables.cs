// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, ToggleGroup, Slider and ScrollRect, as Unity documents them.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        // Unity: own flag and every enclosing CanvasGroup up to one that ignores parent groups.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
            }
            return true;
        }
        /// <summary>
        /// Empty here, so a press neither selects nor shows a pressed state; in Unity a left-button
        /// press on an interactable Selectable selects it and transitions to pressed.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// eventData is ignored here, so a click with any button invokes onClick; Unity's Button
        /// returns at once unless the click was made with the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>
        /// A plain field here: assigning it registers nothing and switches no toggle off, while
        /// Unity's group setter registers the toggle and, if it is on, turns the group's others
        /// off.
        /// </summary>
        public ToggleGroup group;
        bool on;
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (group != null && group.IsActive() && IsActive() && (on || (!group.allowSwitchOff && !group.AnyTogglesOn()))) { on = true; group.NotifyToggleOn(this); }
                onValueChanged.Invoke(on);
            }
        }
        /// <summary>
        /// Like Button's, this takes a click of any button, where Unity's Toggle acts only on the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        Toggle[] Toggles() => Engine.Find(typeof(Toggle)).Cast<Toggle>().Where(t => t.group == this && t.IsActive()).ToArray();
        public bool AnyTogglesOn() => Toggles().Any(t => t.isOn);
        /// <summary>
        /// No check here that the toggle belongs to this group; Unity throws an ArgumentException
        /// for a toggle that is null or not in the group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in Toggles()) if (t != toggle) t.isOn = false; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public RectTransform handleRect { get; set; }
        /// <summary>
        /// Plain fields here: changing the range leaves value as it is, whereas Unity's minValue
        /// and maxValue setters clamp the current value to the new range again.
        /// </summary>
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        float v;
        public float value
        {
            get => v;
            set
            {
                float n = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) n = Mathf.RoundToInt(n);
                if (v == n) return;
                v = n;
                onValueChanged.Invoke(n);
            }
        }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.Clamp01((v - minValue) / (maxValue - minValue));
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
