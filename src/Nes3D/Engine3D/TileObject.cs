using Nes3D.Engine3D;
using UnityEngine;

namespace Nes3D
{
    /// <summary>On each shown tile's collider: the tile, its shape and the Pattern3D shown.</summary>
    public class TileObject : MonoBehaviour
    {
        public Shape shape;
        public Tile tile;
        public Pattern3D shape3D;
        internal BoxCollider box;
        internal MeshRenderer mr;
    }
}
