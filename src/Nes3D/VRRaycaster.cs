using Nes3D.Engine3D;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Nes3D
{
    /// <summary>The pointer: a click not over the UI picks the tile under it.</summary>
    public class VRRaycaster : MonoBehaviour
    {
        public static VRRaycaster Ins { get; private set; }

        public UI.EditorController editor;

        void Awake()
        {
            Ins = this;
        }

        public bool IsOverUI()
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }

        void Update()
        {
            if (!Input.GetMouseButtonDown(0) || IsOverUI() || FrameManager.Ins == null || Camera.main == null)
                return;
            // Hits come nearest first.
            foreach (var hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)))
            {
                var to = hit.collider.GetComponent<TileObject>();
                if (to != null)
                {
                    FrameManager.Ins.InteractWithTile(to);
                    // The panel shows the values of the new selection.
                    editor.SyncToUI();
                    return;
                }
            }
        }
    }
}
