// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the components the scripts use, clicks, grid layout and the event system's raycast.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() => calls.ToList().ForEach(call => call());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0) => calls.ToList().ForEach(call => call(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
        public Camera enterEventCamera;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>
        /// Every active Image or Text that is a raycast target and holds the point, topmost first.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject go in Host.Hierarchy(true).Reverse())
            {
                bool target = go.GetComponent<UI.Image>()?.raycastTarget ?? go.GetComponent<UI.Text>()?.raycastTarget ?? false;
                if (target && ((RectTransform)go.transform).Contains(eventData.position))
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Ignores the rectangle and the camera and always succeeds, with the screen point as the
        /// world point. Unity instead projects the point through the camera onto the rectangle's
        /// plane and can return false.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            return true;
        }
    }

    public sealed class CanvasGroup : MonoBehaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public bool raycastTarget = true;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public bool raycastTarget = true;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>
        /// False where it or a CanvasGroup above it is not interactable.
        /// </summary>
        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                {
                    return false;
                }
            }
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup = value;
                value.toggles.Add(this);
            }
        }

        /// <summary>
        /// A toggle of a group turned on turns the others off first, then its own handlers run.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                if (value && toggleGroup != null)
                {
                    toggleGroup.toggles.Where(t => t != this).ToList().ForEach(t => t.isOn = false);
                }
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get => current;
            set
            {
                // Clamps to 0 to 1 only, since this stub has no minValue or maxValue, while Unity
                // clamps to those limits.
                float clamped = System.Math.Clamp(value, 0, 1);
                if (current != clamped)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        public int value;
        public List<string> options = new List<string>();
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);

        /// <summary>
        /// Lays the active children out in rows from the top left, as many to a row as fit.
        /// </summary>
        internal void Place(RectTransform child)
        {
            List<Transform> cells = transform.children.Where(c => c.gameObject.activeSelf).ToList();
            int index = cells.IndexOf(child);
            if (index < 0)
            {
                return;
            }
            Vector2 size = ((RectTransform)transform).sizeDelta;
            int perRow = System.Math.Max(1, (int)(size.x / cellSize.x));
            child.localPosition = new Vector3(-size.x / 2 + cellSize.x * (index % perRow + 0.5f), size.y / 2 - cellSize.y * (index / perRow + 0.5f));
            child.sizeDelta = cellSize;
        }
    }
}
