/*
 * Shows an in-world cursor that follows the mouse and hides it, together with a panel trigger,
 * once the mouse has stayed still long enough while the emulator engine runs. Each Update first
 * moves the cursor and records its screen position in pos and oldPos, then UpdateVisibility
 * compares the two to spot stillness. Start reads Emulator.Ins, so that instance must exist first.
 */
using UnityEngine;


namespace Nes3D.UI
{
    public class CursorManager : MonoBehaviour
    {
        public static CursorManager Ins;

        public GameObject panelTrigger;

        public GameObject cursor;

        public Vector3 localPos
        {
            get
            {
                return cursor.transform.localPosition;
            }
        }

        public Vector3 pos;
        public Vector3 oldPos;

        Engine engine;

        int count;

        Vector3 mousePos;

        Camera cam;

        /// <summary>
        /// Counted in Update calls, so at 60 frames per second the cursor hides after about two
        /// seconds of no movement.
        /// </summary>
        readonly int threshold = 120;

        void OnEnable()
        {
            Cursor.visible = false;
            cursor.SetActive(true);
        }

        void OnDisable()
        {
            Cursor.visible = true;
            cursor.SetActive(false);
        }

        void Start()
        {
            Ins = this;
            engine = Emulator.Ins.engine;

            cam = Camera.main;
            count = 0;
            mousePos = Vector3.zero;
        }

        void OnDestroy()
        {
            Cursor.visible = true;
        }

        void OnApplicationQuit()
        {
            Cursor.visible = true;
        }

        public void Update()
        {
            UpdatePosition();
            UpdateVisibility();
        }

        public static bool IsVR()
        {
            return UnityEngine.XR.XRSettings.loadedDeviceName.Equals("OpenVR")
                || UnityEngine.XR.XRSettings.loadedDeviceName.Equals("Oculus");
        }

        void UpdatePosition()
        {
            if (mousePos != Input.mousePosition)
            {
                mousePos = Input.mousePosition;

                Vector2 ps;
                var t = cam.transform;
                var plane = new Plane(t.forward, t.position);
                if (IsVR())
                {
                    // Rescales the mouse position by eye texture height over screen height, e.g.
                    // 1080 and 1440 turn (540, 540) into (720, 720).
                    ps = mousePos / Screen.height * UnityEngine.XR.XRSettings.eyeTextureHeight;
                }
                else
                {
                    ps = mousePos;
                }
                cursor.transform.position =
                    cam.ScreenToWorldPoint(
                        new Vector3(ps.x, ps.y, Mathf.Abs(plane.GetDistanceToPoint(transform.position))));

                // When the mouse is still, the else branch sets oldPos equal to pos, which
                // UpdateVisibility reads as no movement.
                oldPos = pos;
                pos = cam.WorldToScreenPoint(cursor.transform.position);
            }
            else 
                oldPos = pos;
        }

        void UpdateVisibility()
        {
            if (!engine.IsRunning)
            {
                cursor.SetActive(true);
                panelTrigger.SetActive(true);
                count = 0;
            }
            else if (oldPos != pos)
            {
                count = 0;
                cursor.SetActive(true);
                panelTrigger.SetActive(true);
            }
            else if (cursor.activeSelf)
            {
                // The counter only advances while the cursor is shown, and any movement resets it
                // to zero.
                if (++count >= threshold)
                {
                    cursor.SetActive(false);
                    panelTrigger.SetActive(false);
                }
            }
        }
    }
}
