// Stand-in for the Unity engine's UI (UnityEngine.UI: Graphic, Text, Image, Button) and its events
// (UnityEngine.Events: UnityEvent, UnityAction).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// onClick has only a getter in this stub; in Unity it is settable and of type
        /// Button.ButtonClickedEvent.
        /// </summary>
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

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

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                try { listener(); }
                catch (System.Exception e) { Engine.LogException(e); }
            }
        }
    }
}
