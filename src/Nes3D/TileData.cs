/*
 * Per-tile record holding low and high values, position, index, flip and visibility flags, palette
 * and a background flag, laid out sequentially without padding.
 */
using System.Runtime.InteropServices;

namespace Nes3D
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TileData
    {
        public long low;
        public long high;
        public short x;
        public short y;
        public int index;
        public bool flipX;
        public bool flipY;
        public bool hidden;
        public byte palette;
        public bool isBg;

        /// <summary>
        /// Checks only low and high; every other field is ignored.
        /// </summary>
        public bool IsEmpty()
        {
            return low == 0 && high == 0;
        }
    }
}
