// Stand-in for the Fingers touch gesture library (DigitalRubyShared): swipes, long presses and taps,
// recognised from the pointer that Host moves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState
    {
        Possible,
        Began,
        Executing,
        Ended,
        Failed
    }

    public enum SwipeGestureRecognizerDirection
    {
        Any,
        Left,
        Right,
        Up,
        Down
    }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public class GestureRecognizer
    {
        internal bool ignoring;
        internal double downTime;

        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        public GestureRecognizerState State { get; private set; }

        public float StartFocusX { get; private set; }

        public float StartFocusY { get; private set; }

        public float FocusX { get; private set; }

        public float FocusY { get; private set; }

        public float DeltaX { get; private set; }

        public float DeltaY { get; private set; }

        public float VelocityX { get; private set; }

        public float VelocityY { get; private set; }

        /// <summary>
        /// Never read in this stub: only one pointer is followed, whatever this is set to.
        /// </summary>
        public int MaximumNumberOfTouchesToTrack { get; set; } = 1;

        internal float Distance => (float)Math.Sqrt((FocusX - StartFocusX) * (FocusX - StartFocusX) + (FocusY - StartFocusY) * (FocusY - StartFocusY));

        /// <summary>
        /// Back to Possible, ignoring the rest of this pointer's way.
        /// </summary>
        public void Reset()
        {
            State = GestureRecognizerState.Possible;
            ignoring = true;
        }

        internal void SetState(GestureRecognizerState state)
        {
            State = state;
            StateUpdated?.Invoke(this);
        }

        internal void Down(Vector2 at)
        {
            State = GestureRecognizerState.Possible;
            ignoring = false;
            downTime = Time.time;
            StartFocusX = FocusX = at.x;
            StartFocusY = FocusY = at.y;
            DeltaX = DeltaY = VelocityX = VelocityY = 0;
        }

        internal void Move(Vector2 at)
        {
            DeltaX = at.x - FocusX;
            DeltaY = at.y - FocusY;
            VelocityX = DeltaX / Time.deltaTime;
            VelocityY = DeltaY / Time.deltaTime;
            FocusX = at.x;
            FocusY = at.y;
            if (!ignoring)
            {
                Moved();
            }
        }

        internal virtual void Moved()
        {
        }

        internal virtual void Held()
        {
        }

        internal virtual void Up()
        {
        }
    }

    public class SwipeGestureRecognizer : GestureRecognizer
    {
        public SwipeGestureRecognizerDirection Direction { get; set; }

        public float DirectionThreshold { get; set; } = 1.5f;

        public SwipeGestureRecognizerDirection EndDirection { get; private set; }

        internal override void Up()
        {
            float dx = FocusX - StartFocusX;
            float dy = FocusY - StartFocusY;
            // The fixed limits of 100 units of travel within half a second stand in for the
            // settable swipe distance and speed of the Fingers library.
            if (Distance < 100 || Time.time - downTime > 0.5)
            {
                return;
            }
            SwipeGestureRecognizerDirection way;
            if (Math.Abs(dx) >= Math.Abs(dy) * DirectionThreshold)
            {
                way = dx > 0 ? SwipeGestureRecognizerDirection.Right : SwipeGestureRecognizerDirection.Left;
            }
            else if (Math.Abs(dy) >= Math.Abs(dx) * DirectionThreshold)
            {
                way = dy > 0 ? SwipeGestureRecognizerDirection.Up : SwipeGestureRecognizerDirection.Down;
            }
            else
            {
                SetState(GestureRecognizerState.Failed);
                return;
            }
            if (Direction != SwipeGestureRecognizerDirection.Any && Direction != way)
            {
                SetState(GestureRecognizerState.Failed);
                return;
            }
            EndDirection = way;
            SetState(GestureRecognizerState.Ended);
        }
    }

    public class LongPressGestureRecognizer : GestureRecognizer
    {
        internal override void Held()
        {
            // The half-second hold here, and the 20-unit move limit in Moved, are fixed. Fingers
            // lets both be set on the recognizer.
            if (State == GestureRecognizerState.Possible && Time.time - downTime >= 0.5 - 1e-4)
            {
                SetState(GestureRecognizerState.Began);
            }
        }

        internal override void Moved()
        {
            if (State == GestureRecognizerState.Possible && Distance > 20)
            {
                SetState(GestureRecognizerState.Failed);
            }
            else if (State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing)
            {
                SetState(GestureRecognizerState.Executing);
            }
        }

        internal override void Up()
        {
            if (State == GestureRecognizerState.Began || State == GestureRecognizerState.Executing)
            {
                SetState(GestureRecognizerState.Ended);
            }
        }
    }

    public class TapGestureRecognizer : GestureRecognizer
    {
        internal override void Up()
        {
            // Only single taps are recognised, with fixed limits of 0.3 seconds and 20 units.
            // Fingers lets the tap count and both thresholds be set.
            if (Time.time - downTime <= 0.3 && Distance <= 20)
            {
                SetState(GestureRecognizerState.Ended);
            }
        }
    }

    public class FingersScript : MonoBehaviour
    {
        static FingersScript instance;
        readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();
        bool down;

        public List<GameObject> PassThroughObjects = new List<GameObject>();

        /// <summary>
        /// Made in the current scene at first use, so a scene load takes it and its gestures away.
        /// </summary>
        public static FingersScript Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("FingersScript").AddComponent<FingersScript>();
                }
                return instance;
            }
        }

        public void AddGesture(GestureRecognizer gesture) => gestures.Add(gesture);

        static IEnumerable<GestureRecognizer> Following => instance && instance.down ? instance.gestures.Where(g => !g.ignoring) : Enumerable.Empty<GestureRecognizer>();

        /// <summary>
        /// A pointer that goes down on a Selectable not passed through is kept from the gestures.
        /// </summary>
        internal static void Down(Vector2 at)
        {
            if (!instance)
            {
                return;
            }
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = at }, hits);
            Selectable selectable = null;
            for (Transform t = hits.Count > 0 ? hits[0].gameObject.transform : null; t != null && selectable == null; t = t.parent)
            {
                selectable = t.gameObject.GetComponent<Selectable>();
            }
            instance.down = selectable == null || instance.PassThroughObjects.Contains(selectable.gameObject);
            foreach (GestureRecognizer gesture in instance.down ? instance.gestures : new List<GestureRecognizer>())
            {
                gesture.Down(at);
            }
        }

        internal static void Move(Vector2 at)
        {
            foreach (GestureRecognizer gesture in Following.ToList())
            {
                gesture.Move(at);
            }
        }

        internal static void Tick()
        {
            foreach (GestureRecognizer gesture in Following.ToList())
            {
                gesture.Held();
            }
        }

        internal static void Up()
        {
            foreach (GestureRecognizer gesture in Following.ToList())
            {
                gesture.Up();
            }
            if (instance)
            {
                instance.down = false;
            }
        }
    }
}
