// Stand-in for the NES emulation core (a native library in the original). An NES is a device, so
// this plain core computes each frame from its input: the ROM's CHR tiles laid out as the
// background, one sprite moved by either player's pad, and a tone while a pad button is held.
using System;
using System.IO;

namespace Nes3D.DefaultCore
{
    public class Core : ICore
    {
        const int Cols = 32, Rows = 30, SampleRate = 44100;
        const string StateMagic = "NES3DSTATE";

        RenderVideoCallback render;
        GetInputStateCallback input;
        TileData[] tiles;
        readonly byte[] palette = new byte[32];
        byte[] chr = new byte[0];
        string romName = string.Empty;
        int spriteX, spriteY, spriteTile;
        // Tone samples owed by the frames that ran with a button held.
        int toneSamples;
        double phase;
        readonly object audioLock = new object();

        public void Init()
        {
            tiles = new TileData[Cols * Rows + 64];
            for (int i = 0; i < palette.Length; ++i)
                palette[i] = (byte)(i % 4 == 0 ? 0x0F : 0x10 + i);
        }

        public void SetRenderVideoCallback(RenderVideoCallback callback) { render = callback; }

        public void SetGetInputStateCallback(GetInputStateCallback callback) { input = callback; }

        public void GetVideoInfo(out VideoInfo info)
        {
            info = new VideoInfo { width = 256, height = 240, maxTiles = Cols * Rows + 64 };
        }

        // The Engine paces the frames; the stand-in's sound does not change with speed.
        public void SetSpeed(float speed) { }

        public bool LoadRom(byte[] data, string name)
        {
            if (data == null || data.Length < 16 || data[0] != 'N' || data[1] != 'E' || data[2] != 'S' || data[3] != 0x1A)
                return false;
            int start = 16 + ((data[6] & 4) != 0 ? 512 : 0) + data[4] * 16384;
            int size = data[5] * 8192;
            if (data[4] == 0 || data.Length < start + size)
                return false;
            chr = new byte[size];
            Array.Copy(data, start, chr, 0, size);
            romName = name;
            // The sprite shows the first non-empty tile.
            spriteTile = 0;
            for (int t = 0; t < chr.Length / 16; ++t)
                if (Plane(t, 0) != 0 || Plane(t, 8) != 0) { spriteTile = t; break; }
            Reset();
            return true;
        }

        public void Reset()
        {
            spriteX = 124;
            spriteY = 112;
            lock (audioLock)
                toneSamples = 0;
        }

        long Plane(int tile, int offset)
        {
            return tile * 16 + 16 > chr.Length ? 0 : BitConverter.ToInt64(chr, tile * 16 + offset);
        }

        TileData Tile(int tile, int x, int y, byte pal, bool bg)
        {
            return new TileData { low = Plane(tile, 0), high = Plane(tile, 8), x = (short)x, y = (short)y, index = tile, palette = pal, isBg = bg };
        }

        public void RunFrame()
        {
            // Both ports: either player moves the sprite.
            int pad = input == null ? 0 : input(0) | input(1);
            // Bits: A 0, B 1, Select 2, Start 3, Up 4, Down 5, Left 6, Right 7.
            spriteY = Math.Clamp(spriteY + ((pad >> 5) & 1) - ((pad >> 4) & 1), 0, 232);
            spriteX = Math.Clamp(spriteX + ((pad >> 7) & 1) - ((pad >> 6) & 1), 0, 248);
            lock (audioLock)
                toneSamples = pad != 0 ? Math.Min(toneSamples + SampleRate / 60, SampleRate / 10) : 0;

            int count = 0, tileCount = Math.Max(1, chr.Length / 16);
            for (int row = 0; row < Rows; ++row)
                for (int col = 0; col < Cols; ++col)
                    // Each screen quarter takes its own background palette.
                    tiles[count++] = Tile((row * Cols + col) % tileCount, col * 8, row * 8, (byte)((row / 15) * 2 + col / 16), true);
            tiles[count++] = Tile(spriteTile, spriteX, spriteY, 0, false);
            render?.Invoke(tiles, count, palette);
        }

        public int ReadAudioData(float[] data)
        {
            lock (audioLock)
            {
                int n = Math.Min(data.Length, toneSamples);
                for (int i = 0; i < n; ++i)
                {
                    // A 440 Hz square wave.
                    phase = (phase + 440.0 / SampleRate) % 1;
                    data[i] = phase < 0.5 ? 0.25f : -0.25f;
                }
                toneSamples -= n;
                return n;
            }
        }

        public byte[] SaveState()
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(StateMagic);
                w.Write(romName);
                w.Write(chr.Length);
                w.Write(chr);
                w.Write(spriteX);
                w.Write(spriteY);
                w.Write(spriteTile);
                return ms.ToArray();
            }
        }

        public void LoadState(byte[] data, out string romName)
        {
            string name;
            byte[] newChr;
            int x, y, t;
            try
            {
                var r = new BinaryReader(new MemoryStream(data));
                if (r.ReadString() != StateMagic)
                    throw new InvalidDataException();
                name = r.ReadString();
                newChr = r.ReadBytes(r.ReadInt32());
                x = r.ReadInt32();
                y = r.ReadInt32();
                t = r.ReadInt32();
            }
            catch (Exception)
            {
                throw new InvalidDataException("Invalid save state.");
            }
            chr = newChr;
            this.romName = romName = name;
            spriteX = x;
            spriteY = y;
            spriteTile = t;
        }
    }
}
