/*
 * Moves a UI object named Asteroid using touch gestures from the Fingers library. A swipe that
 * starts on the object shifts its anchored position 150 units in the swipe's direction. A
 * single-touch long press on the object drags it with the finger and keeps the offset between the
 * touch point and the object's position. Objects are matched by name, using only the topmost
 * raycast hit.
 */
using DigitalRubyShared;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MyFinger : MonoBehaviour
{
    private SwipeGestureRecognizer swipeGesture;
    private LongPressGestureRecognizer longPressGesture;
    /// <summary>
    /// Object under the last swipe's start point, or null when the swipe missed.
    /// </summary>
    private Transform swipeTransf;
    /// <summary>
    /// Object being dragged by the long press, or null when no drag is active.
    /// </summary>
    private Transform draggingTransf;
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
        swipeGesture.DirectionThreshold = 1.0f;
        FingersScript.Instance.AddGesture(swipeGesture);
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
    private void HandleSwipeEnd(SwipeGestureRecognizer _swipeGesture)
    {
        var eventData = new PointerEventData(EventSystem.current)
        {
            position = new Vector2(_swipeGesture.StartFocusX,_swipeGesture.StartFocusY)
        };
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        if(results.Count>0)
        {
            // The match is by GameObject name, so any topmost UI object named Asteroid qualifies,
            // and a hit on a child with a different name does not.
            if(results[0].gameObject.name == "Asteroid")
            {
                swipeTransf = results[0].gameObject.transform;
            }
            else
            {
                swipeTransf = null;
            }
        }else
        {
            swipeTransf = null;
        }

        if(swipeTransf!=null)
        {
            Debug.Log(swipeGesture.EndDirection);
            Vector2 dir = new Vector2();
            // Up is +y for anchored positions, so a Left swipe adds (-150, 0). Any other direction
            // leaves dir at zero, and nothing moves.
            switch(swipeGesture.EndDirection)
            {
                case SwipeGestureRecognizerDirection.Down:
                    dir = new Vector2(0, -1);
                    break;
                case SwipeGestureRecognizerDirection.Up:
                    dir = new Vector2(0, 1);
                    break;
                case SwipeGestureRecognizerDirection.Left:
                    dir = new Vector2(-1, 0);
                    break;
                case SwipeGestureRecognizerDirection.Right:
                    dir = new Vector2(1, 0);
                    break;
                default:
                    break;
            }
            swipeTransf.GetComponent<RectTransform>().anchoredPosition += dir * 150;
        }else
        {
            // The recognizer is reset only when the swipe did not start on the target.
            swipeGesture.Reset();
        }


    }
    #endregion
    #region LongPressGesture
    private void CreateLongPressGesture()
    {
        longPressGesture = new LongPressGestureRecognizer();
        longPressGesture.MaximumNumberOfTouchesToTrack = 1;
        longPressGesture.StateUpdated += LongPressGestureCallback;
        FingersScript.Instance.AddGesture(longPressGesture);
    }
    private void LongPressGestureCallback(GestureRecognizer gesture)
    {
        // Began picks the target, Executing moves it and Ended releases it; other states are
        // ignored.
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
            EndDrag(longPressGesture.VelocityX, longPressGesture.VelocityY);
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
            if (results[0].gameObject.name == "Asteroid")
            {
                draggingTransf = results[0].gameObject.transform;
                // Stores the offset between the touch and the object's position. A touch at (500,
                // 300) on an object at (480, 310) gives (20, -10), so the object does not jump to
                // put its pivot under the finger.
                dragPointOffset = new Vector3(screenX, screenY, 0) - draggingTransf.position;
            }
            else
            {
                draggingTransf = null;
                // Nothing to drag, so draggingTransf stays null and the later callbacks of this
                // press return early.
                longPressGesture.Reset();
            }
        }
        else
        {
            draggingTransf = null;
            longPressGesture.Reset();
        }
    }
    private void DragTo(float screenX, float screenY)
    {
        if(draggingTransf==null)
        {
            return;
        }
        Vector3 pos = new Vector3(screenX, screenY, 0);
        // Subtracting the offset keeps the grabbed point under the finger. Continuing the example,
        // a touch at (600, 300) puts the object at (580, 310).
        draggingTransf.GetComponent<RectTransform>().position = pos - dragPointOffset;

    }

    /// <summary>
    /// The object stays where the last DragTo left it; ending only clears draggingTransf, so later
    /// Executing callbacks are ignored.
    /// </summary>
    private void EndDrag(float velocityXScreen,float velocityYScreen)
    {
        if (draggingTransf == null)
        {
            return;
        }
        draggingTransf = null;
    }
    #endregion
}
