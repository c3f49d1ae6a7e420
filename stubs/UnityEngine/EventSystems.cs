// Stand-in for UnityEngine.EventSystems: EventSystem, UIBehaviour, event data, handler interfaces, EventTrigger (selection and pointer events sent for real; the host points and clicks).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates Unity's UI event system. EventTrigger forwards eight handler calls to its entries.
    /// EventSystem keeps the first enabled system as current and sends Deselect/Select when the
    /// selection changes. Its host methods send exit/enter up to the common ancestor, then down, up
    /// and click, all through EventDispatch.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    /// <summary>Base of the UI components: a MonoBehaviour with overridable lifecycle messages.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Stores the event system but offers none of Unity's members such as used, Use(),
    /// currentInputModule or selectedObject.
    /// </summary>
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>
        /// Only these four pointer properties exist here; Unity's PointerEventData also carries
        /// pointerPress, clickCount, delta, pointerId and more.
        /// </summary>
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 scrollDelta { get; set; }
        public GameObject pointerEnter { get; set; }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16
    }

    /// <summary>Forwards the events it receives to the entries registered for that event type.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, IScrollHandler, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            List<Entry> entries = triggers;
            for (int i = 0; i < entries.Count; i++)
            {
                Entry entry = entries[i];
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        /// <summary>
        /// Only these eight handlers are implemented here, so entries for Drag, Drop, Move, Submit,
        /// Cancel or the other types never run. Unity's EventTrigger implements a handler for every
        /// EventTriggerType.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
    }

    /// <summary>
    /// The scene's event system. The first enabled one is <see cref="current"/>. Selection changes send
    /// Deselect/Select to the handlers on the objects; the host moves the pointer and clicks with the
    /// Host* methods, which send the pointer events as the input module would.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] private bool m_sendNavigationEvents = true;

        private GameObject m_CurrentSelected;
        private GameObject m_PointerOver;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    s_EventSystems.RemoveAt(index);
                    s_EventSystems.Insert(0, value);
                }
            }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public BaseInputModule currentInputModule
        {
            get
            {
                foreach (BaseInputModule module in GetComponents<BaseInputModule>())
                {
                    if (module != null && module.IsActive())
                    {
                        return module;
                    }
                }
                return null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }

            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }

            EventDispatch.Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
            m_CurrentSelected = selected;
            EventDispatch.Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            m_SelectionGuard = false;
        }

        /// <summary>Whether the pointer is over a UI object (the one the host last pointed at).</summary>
        public bool IsPointerOverGameObject()
        {
            // Here the answer depends only on the object the host last pointed at, with no input
            // module needed. Unity asks the current input module instead and gives false when
            // there is none.
            return m_PointerOver != null && m_PointerOver.activeInHierarchy;
        }

        // ---- host side: what the input module does with the real pointer ----

        /// <summary>Host: the pointer now rests over <paramref name="target"/> (null: over no UI).
        /// Sends exit to the objects left and enter to the objects entered, up the hierarchy.</summary>
        public PointerEventData HostPointerMove(GameObject target, Vector2 position)
        {
            PointerEventData data = new PointerEventData(this) { position = position };
            GameObject old = m_PointerOver;
            if (old == target)
            {
                data.pointerEnter = target;
                return data;
            }

            GameObject common = FindCommonRoot(old, target);
            for (Transform t = old != null ? old.transform : null; t != null && (common == null || t.gameObject != common); t = t.parent)
            {
                EventDispatch.Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            }

            m_PointerOver = target;
            data.pointerEnter = target;
            for (Transform t = target != null ? target.transform : null; t != null && (common == null || t.gameObject != common); t = t.parent)
            {
                EventDispatch.Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            }
            return data;
        }

        /// <summary>Host: a click with <paramref name="button"/> over <paramref name="target"/>:
        /// pointer enter, down (which may change the selection), up and click.</summary>
        public void HostClick(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            PointerEventData data = HostPointerMove(target, Vector2.zero);
            data.button = button;
            if (target == null)
            {
                return;
            }

            // As the input module does: a press away from the selected object clears the selection
            // first; a Selectable pressed then selects itself in OnPointerDown.
            GameObject selectHandler = EventDispatch.GetEventHandler<ISelectHandler>(target);
            if (selectHandler != m_CurrentSelected)
            {
                SetSelectedGameObject(null, data);
            }
            EventDispatch.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            EventDispatch.ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            EventDispatch.ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        private static GameObject FindCommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (Transform ta = a.transform; ta != null; ta = ta.parent)
            {
                for (Transform tb = b.transform; tb != null; tb = tb.parent)
                {
                    if (ta == tb)
                    {
                        return ta.gameObject;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>Sends an event to the active, enabled components of an object that handle it.</summary>
    internal static class EventDispatch
    {
        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> result = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return result;
            }
            foreach (Component component in go.GetComponents<Component>())
            {
                T handler = component as T;
                if (handler == null)
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                result.Add(handler);
            }
            return result;
        }

        public static bool Execute<T>(GameObject target, Action<T> functor) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                // As Unity's event execution: a handler that throws is logged and the event goes on.
                try
                {
                    functor(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> functor) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
            {
                Execute(handler, functor);
            }
            return handler;
        }
    }
}
