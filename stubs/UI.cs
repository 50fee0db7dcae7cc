// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): graphics,
// buttons, and an event system that turns the pointer into down, up, click and drag events on the
// topmost raycast-target graphic, as Unity's input module does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToList())
                a();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
        /// <summary>
        /// Defaults to false here, unlike Unity's Text, which has rich text support turned on
        /// unless it is switched off.
        /// </summary>
        public bool supportRichText;
    }

    public class Selectable : Behaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        /// <summary>
        /// The transition is only stored and nothing is tinted or swapped, unlike Unity's
        /// Selectable, which applies it as its state changes.
        /// </summary>
        public Transition transition = Transition.ColorTint;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Invokes onClick on every click, unlike Unity's Button, which ignores clicks that are not
        /// from the left button or that arrive while it is inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();

        internal override Component Clone()
        {
            Button copy = (Button)base.Clone();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }

    public class Outline : Behaviour
    {
        public bool useGraphicAlpha = true;
        /// <summary>
        /// Effect colour and distance default to zero here, unlike Unity's Outline, which starts
        /// with half-transparent black and a distance of (1, -1).
        /// </summary>
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class GraphicRaycaster : Behaviour { }

    /// <summary>Lays the active children out in a centred row, spacing apart.</summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        void Update()
        {
            List<RectTransform> row = transform.children.Where(c => c.gameObject.activeSelf).Cast<RectTransform>().ToList();
            float x = -(row.Sum(c => c.sizeDelta.x) + spacing * (row.Count - 1)) / 2;
            foreach (RectTransform c in row)
            {
                c.localPosition = new Vector3(x + c.sizeDelta.x / 2, c.localPosition.y, c.localPosition.z);
                x += c.sizeDelta.x + spacing;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
        /// <summary>
        /// The event system argument is discarded, unlike Unity, whose event data keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        PointerEventData data;
        GameObject press, drag;
        bool down, dragging;
        Vector2 pressPosition;

        /// <summary>The enabled one; none while it is disabled.</summary>
        public static EventSystem current => Engine.Live().OfType<EventSystem>().FirstOrDefault(e => e.enabled);

        /// <summary>Active raycast-target graphics under the point whose raycaster is enabled, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            Camera cam = Camera.allCameras[0];
            Vector3 world = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, -cam.transform.position.z));
            List<GameObject> order = Engine.All().ToList();
            raycastResults.AddRange(Engine.Live().OfType<Graphic>()
                .Where(g => g.enabled && g.raycastTarget && hits(g.rectTransform, world))
                .Where(g => g.GetComponentInParent<GraphicRaycaster>() is GraphicRaycaster r && r.enabled)
                .OrderByDescending(g => g.GetComponentInParent<Canvas>()?.sortingOrder ?? 0)
                .ThenByDescending(g => order.IndexOf(g.gameObject))
                .Select(g => new RaycastResult { gameObject = g.gameObject }));
        }

        static bool hits(RectTransform t, Vector3 world)
        {
            Vector3 p = t.InverseTransformPoint(world);
            return Math.Abs(p.x) <= t.sizeDelta.x / 2 && Math.Abs(p.y) <= t.sizeDelta.y / 2;
        }

        GameObject hit()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.Select(r => r.gameObject).FirstOrDefault();
        }

        /// <summary>The nearest object up the tree with a handler of type T.</summary>
        static GameObject handler<T>(GameObject go)
        {
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c is T && (!(c is Behaviour b) || b.enabled)))
                    return t.gameObject;
            return null;
        }

        static GameObject send<T>(GameObject go, Action<T> call)
        {
            if (go)
                foreach (T h in go.components.OfType<T>().Where(c => !(c is Behaviour b) || b.enabled).ToList())
                    call(h);
            return go;
        }

        void Update()
        {
            Vector2 position = Input.mousePosition;
            if (Input.pressed && !down)
            {
                data = new PointerEventData(this) { position = position };
                GameObject over = hit();
                press = send<IPointerDownHandler>(handler<IPointerDownHandler>(over), h => h.OnPointerDown(data)) ?? handler<IPointerClickHandler>(over);
                drag = handler<IDragHandler>(over);
                dragging = false;
                pressPosition = position;
            }
            else if (Input.pressed && drag)
            {
                data.position = position;
                if (!dragging && (position - pressPosition).magnitude >= 10)
                {
                    send<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
                    dragging = true;
                    if (press != drag)
                    {
                        send<IPointerUpHandler>(press, h => h.OnPointerUp(data));
                        press = null;
                    }
                }
                if (dragging)
                    send<IDragHandler>(drag, h => h.OnDrag(data));
            }
            else if (!Input.pressed && down)
            {
                data.position = position;
                send<IPointerUpHandler>(press, h => h.OnPointerUp(data));
                if (press && handler<IPointerClickHandler>(hit()) == press)
                    send<IPointerClickHandler>(press, h => h.OnPointerClick(data));
                if (dragging)
                    send<IEndDragHandler>(drag, h => h.OnEndDrag(data));
                press = drag = null;
            }
            down = Input.pressed;
        }
    }
}
