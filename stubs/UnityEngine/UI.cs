// Engine stand-in: UnityEvent, the UI components the scripts use (Text, Image, Button, InputField, Outline,
// GridLayoutGroup) and the EventSystems types. Nothing is drawn; the start reads and presses them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners a scene or prefab holds; Instantiate points their targets at the copies.
        internal readonly List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var call in persistent)
            {
                copy.persistent.Add((map.TryGetValue(call.target, out Object mapped) ? mapped : call.target, call.method));
            }
            return copy;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in persistent.ToArray())
            {
                if (call.target) call.method.Invoke(call.target, args);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine;
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        // How a scene or prefab gets a listener that is saved with it: the call's target must be a component.
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.persistent.Add(((Object)call.Target, call.Method));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerEnter { get; set; }

        // Overlay canvas: no camera.
        public Camera pressEventCamera { get { return null; } }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        // Stand-in: input from the start, handled in this object's Update, inside a frame as on the device.
        readonly Queue<Action> input = new Queue<Action>();

        public void Handle(Action press)
        {
            input.Enqueue(press);
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            input.Clear();
        }

        void Update()
        {
            while (input.Count > 0) input.Dequeue()();
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // Overlay canvas: the screen point is the world point.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        // Nothing is drawn, so there is no alpha to fade.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    // Takes the press itself, so a press on it does not reach the handlers of its parents.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : Events.UnityEvent<string>
        {
        }

        public string text = string.Empty;

        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class Outline : UIBehaviour
    {
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount;
    }
}
