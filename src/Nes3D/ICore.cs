namespace Nes3D
{
    /// <summary>
    /// Hands one finished frame to the 3D engine: the frame's tiles (the first count are used) and
    /// its 32 palette entries, each an index into the NES master palette.
    /// </summary>
    public delegate void RenderVideoCallback(TileData[] tiles, int count, byte[] palette);

    /// <summary>
    /// Reads one pad's button bits (see Gamepad.RawState) for port 0 or 1.
    /// </summary>
    public delegate int GetInputStateCallback(int port);

    public struct VideoInfo
    {
        public int width;
        public int height;
        /// <summary>
        /// Most tiles one frame can hold: the background grid plus the sprites.
        /// </summary>
        public int maxTiles;
    }

    /// <summary>
    /// The emulation core the Engine drives from its worker thread.
    /// </summary>
    public interface ICore
    {
        void Init();
        void SetRenderVideoCallback(RenderVideoCallback callback);
        void SetGetInputStateCallback(GetInputStateCallback callback);
        void GetVideoInfo(out VideoInfo info);
        void SetSpeed(float speed);
        /// <summary>
        /// Fills data with mono samples at 44100 Hz and returns how many were written.
        /// </summary>
        int ReadAudioData(float[] data);
        void RunFrame();
        void Reset();
        bool LoadRom(byte[] data, string name);
        byte[] SaveState();
        void LoadState(byte[] data, out string romName);
    }
}
