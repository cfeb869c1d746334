using System;
using Nes3D.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Nes3D.UI
{
    /// <summary>
    /// The texture editor's pixel grid: cells of DrawGrid's size from the grid's top-left corner,
    /// rows counted downwards. A click reports its cell.
    /// </summary>
    public class GridMesh : MonoBehaviour, IPointerClickHandler
    {
        public event Action<IntVector2> OnClick;

        float size = 1;

        public void DrawGrid(float size)
        {
            this.size = size;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Vector2 d = eventData.position - (Vector2)transform.position;
            var cell = new IntVector2(Mathf.FloorToInt(d.x / size), Mathf.FloorToInt(-d.y / size));
            if (cell.x >= 0 && cell.y >= 0 && OnClick != null)
                OnClick(cell);
        }
    }
}
