// Stand-in for Unity's UI components (UnityEngine.UI) and UnityEvent (UnityEngine.Events): they hold
// their values; nothing is drawn. Button.onClick is a UnityEvent that a host or test invokes.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }

        /// <summary>Instantiate's copy: a listener that is a method of an object of the copied
        /// tree calls that object's copy, as Unity's persistent calls do.</summary>
        internal UnityEvent Copy(System.Func<object, object> remap)
        {
            var copy = (UnityEvent)System.Activator.CreateInstance(GetType());
            // Unity's Instantiate copies only persistent listeners set in the inspector, never
            // those added with AddListener; this stub copies every listener.
            foreach (UnityAction call in listeners)
            {
                object target = remap(call.Target);
                copy.listeners.Add(target == call.Target ? call : (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color colorValue = Color.white;

        [SerializeField]
        private Material materialValue;

        public virtual Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public virtual Material material
        {
            get { return materialValue; }
            set { materialValue = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite spriteValue;

        [SerializeField]
        private float fillAmountValue = 1f;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }

        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string textValue = string.Empty;

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value ?? string.Empty; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField]
        private ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return onClickValue; }
            set { onClickValue = value; }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        private string textValue = string.Empty;

        [SerializeField]
        private Graphic placeholderValue;

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? string.Empty; }
        }

        public Graphic placeholder
        {
            get { return placeholderValue; }
            set { placeholderValue = value; }
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField]
        private bool isOnValue = true;

        public bool isOn
        {
            get { return isOnValue; }
            // Unlike Unity's Toggle, setting isOn here raises no onValueChanged and ignores toggle
            // groups.
            set { isOnValue = value; }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        private float valueValue;

        public float minValue;
        public float maxValue = 1f;

        public float value
        {
            get { return valueValue; }
            // Unity's Slider also rounds when wholeNumbers is set and raises onValueChanged on a
            // change; this stub only clamps.
            set { valueValue = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Dropdown : Selectable
    {
        public int value;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField]
        private Vector2 cellSizeValue = new Vector2(100, 100);

        public Vector2 cellSize
        {
            get { return cellSizeValue; }
            set { cellSizeValue = value; }
        }
    }
}
