// Stand-in for Unity's UI components (UnityEngine.UI) and events (UnityEngine.Events): they hold
// the values that the scripts set, and a Button calls its listeners when it is clicked.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The scripts import this namespace; nothing in it is called.
    /// </summary>
    internal class EventSystemNamespace
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.black;
        public FontStyle fontStyle { get; set; }
    }

    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class InputField : Behaviour
    {
        private string value = string.Empty;
        // As in Unity, null is kept as an empty text.
        public string text { get { return value; } set { this.value = value ?? string.Empty; } }
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
