// Stands in for the EasyTouch gesture plug-in (namespace HedgehogTeam.EasyTouch): a drag with the
// left mouse button is a one-finger swipe, and a host or test call raises a pinch.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        /// <summary>How far the finger moved since the last frame, in pixels.</summary>
        public Vector2 deltaPosition;
        public int touchCount;
        /// <summary>How much the two fingers spread (positive) or closed (negative).</summary>
        public float deltaPinch;
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void SwipeHandler(Gesture gesture);
        public delegate void PinchHandler(Gesture gesture);

        public static event SwipeHandler On_Swipe;
        public static event PinchHandler On_Pinch;

        Vector3 lastPosition;
        bool dragging;

        void Update()
        {
            if (!Input.GetMouseButton(0))
            {
                dragging = false;
                return;
            }
            var position = Input.mousePosition;
            if (dragging && position != lastPosition && On_Swipe != null)
                On_Swipe(new Gesture { deltaPosition = new Vector2(position.x - lastPosition.x, position.y - lastPosition.y), touchCount = 1 });
            dragging = true;
            lastPosition = position;
        }

        /// <summary>Two fingers spreading by deltaPinch (a touch screen is a device the host drives).</summary>
        public static void Pinch(float deltaPinch)
        {
            if (On_Pinch != null)
                On_Pinch(new Gesture { deltaPinch = deltaPinch, touchCount = 2 });
        }
    }
}
