/*
 * Routes touch gestures from the Fingers gesture library to the ItemNew components under the
 * finger. A swipe raycasts the UI at its start point and calls MoveDir on the hit item with the
 * swipe's end direction. A single-touch long press raycasts where it begins, then forwards begin,
 * drag and end events to the hit item. Only the topmost raycast hit is checked, so an ItemNew
 * covered by another UI element gets nothing.
 */
using DigitalRubyShared;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemFinger : MonoBehaviour
{
    private SwipeGestureRecognizer swipeGesture;
    private LongPressGestureRecognizer longPressGesture;
    private TapGestureRecognizer tapGestureRecognizer;
    /// <summary>
    /// Item under the last swipe's start point, or null when there was none.
    /// </summary>
    private ItemNew swipeItem;
    /// <summary>
    /// Item that receives the current long-press drag; BeginDrag sets it.
    /// </summary>
    private ItemNew draggingItem;
    private Vector3 dragPointOffset;

    private void Start()
    {
        CreateSwipeGesture();
        CreateLongPressGesture();
    }
    #region SwipeGesture
    private void CreateSwipeGesture()
    {
        swipeGesture = new SwipeGestureRecognizer();
        swipeGesture.Direction = SwipeGestureRecognizerDirection.Any;
        swipeGesture.StateUpdated += SwipeGestureCallback;
        FingersScript.Instance.AddGesture(swipeGesture);
    }
    private void CreateTapGestureRecognizer()
    {
        tapGestureRecognizer = new TapGestureRecognizer();
        tapGestureRecognizer.StateUpdated += TapGestureCallback;
        FingersScript.Instance.AddGesture(tapGestureRecognizer);
    }
    private void SwipeGestureCallback(GestureRecognizer gesture)
    {
        if(gesture.State == GestureRecognizerState.Ended)
        {
            HandleSwipeEnd(gesture as SwipeGestureRecognizer);
            Debug.Log(string.Format("Swiped from {0},{1} to {2},{3}; velocity: {4}, {5}",
                gesture.StartFocusX, gesture.StartFocusY, gesture.FocusX, gesture.FocusY,
                swipeGesture.VelocityX, swipeGesture.VelocityY));
        }
        
    }
    /// <summary>
    /// Uses the swipe's start point, not its end, so the item touched first is the one that moves.
    /// </summary>
    private void HandleSwipeEnd(SwipeGestureRecognizer _swipeGesture)
    {
        var eventData = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(_swipeGesture.StartFocusX,_swipeGesture.StartFocusY)
        };
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        // results[0] is the nearest hit, because RaycastAll sorts its results.
        if(results.Count>0)
        {
            if(results[0].gameObject.GetComponent<ItemNew>() != null)
            {
                swipeItem = results[0].gameObject.GetComponent<ItemNew>();
            }
            else
            {
                swipeItem = null;
            }
        }else
        {
            swipeItem = null;
        }

        if(swipeItem!=null)
        {
            swipeItem.MoveDir(swipeGesture.EndDirection);
        }
    }
    #endregion
    #region LongPressGesture
    private void CreateLongPressGesture()
    {
        longPressGesture = new LongPressGestureRecognizer();
        // Tracking a single touch keeps a second finger out of the drag.
        longPressGesture.MaximumNumberOfTouchesToTrack = 1;
        longPressGesture.StateUpdated += LongPressGestureCallback;
        FingersScript.Instance.AddGesture(longPressGesture);
    }
    private void LongPressGestureCallback(GestureRecognizer gesture)
    {
        // Began starts the drag, Executing moves it and Ended finishes it; other states such as
        // Failed are ignored.
        if (gesture.State == GestureRecognizerState.Began)
        {
            Debug.Log(string.Format("Long press began: {0}, {1}", gesture.FocusX, gesture.FocusY));
            BeginDrag(gesture.FocusX, gesture.FocusY);
        }
        else if (gesture.State == GestureRecognizerState.Executing)
        {
            Debug.Log(string.Format("Long press moved: {0}, {1}", gesture.FocusX, gesture.FocusY));
            DragTo(gesture.FocusX, gesture.FocusY);
        }
        else if (gesture.State == GestureRecognizerState.Ended)
        {
            Debug.Log(string.Format("Long press end: {0}, {1}, delta: {2}, {3}",
                gesture.FocusX, gesture.FocusY, gesture.DeltaX, gesture.DeltaY));
            EndDrag(longPressGesture.FocusX, longPressGesture.FocusY);
        }
    }
    private void BeginDrag(float screenX, float screenY)
    {
        var eventData = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(screenX, screenY)
        };
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        if (results.Count > 0)
        {
            if (results[0].gameObject.GetComponent<ItemNew>() != null)
            {
                draggingItem = results[0].gameObject.GetComponent<ItemNew>();
                draggingItem.OnBeginDrag(eventData);
            }
            else
            {
                // With draggingItem null, later Executing and Ended callbacks for this press do
                // nothing; the recognizer is also reset.
                draggingItem = null;
                longPressGesture.Reset();
            }
        }
        else
        {
            draggingItem = null;
            longPressGesture.Reset();
        }
    }
    private void DragTo(float screenX, float screenY)
    {
        if(draggingItem==null)
        {
            return;
        }
        // A new PointerEventData is built for each move with only the position set; no delta or
        // press data is filled in.
        var eventData = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(screenX, screenY)
        };
        draggingItem.OnDrag(eventData);
    }

    /// <summary>
    /// draggingItem is not cleared here, so it stays set until the next BeginDrag replaces it.
    /// </summary>
    private void EndDrag(float screenX, float screenY)
    {
        if (draggingItem == null)
        {
            return;
        }

        var eventData = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(screenX, screenY)
        };
        draggingItem.OnEndDrag(eventData);
    }
    #endregion

    /// <summary>
    /// Forwards a click to the topmost ItemNew at the tap's start point; taps anywhere else do
    /// nothing.
    /// </summary>
    private void TapGestureCallback(GestureRecognizer tr)
    {
        var eventData = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(tr.StartFocusX, tr.StartFocusY)
        };
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        if (results.Count > 0)
        {
            if (results[0].gameObject.GetComponent<ItemNew>() != null)
            {
                ItemNew item = results[0].gameObject.GetComponent<ItemNew>();
                if (item != null)
                {
                    item.OnPointerClick(eventData);
                }
            }

        }
    }
}
