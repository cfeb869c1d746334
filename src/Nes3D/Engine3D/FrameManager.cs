using System;
using System.Collections.Generic;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// Two frame buffers: the engine thread writes the offline frame between onStartFrame and
    /// onEndFrame, the main thread shows the online one, and a finished offline frame becomes the
    /// online one when the main thread takes it. Also the selection of shapes or tiles, by Mode.
    /// </summary>
    public class FrameManager
    {
        public const int BUFFER_COUNT = 2;

        public static FrameManager Ins { get; private set; }

        public readonly VideoInfo info;
        readonly Frame[] frames = { new Frame(), new Frame() };
        readonly object locker = new object();
        int online;
        bool ready;
        int counter;

        public Tracker tracker;
        /// <summary>The editor's tracker made a pattern of a new form (main thread).</summary>
        public event Action onNewPatternTracked;

        public List<Pattern3D> SelectedShape3Ds { get; } = new List<Pattern3D>();
        public List<TileObject> SelectedTiles { get; } = new List<TileObject>();

        FrameManager(VideoInfo info)
        {
            this.info = info;
            tracker = new Tracker(false);
            tracker.onNewPatternTracked += p => onNewPatternTracked?.Invoke();
        }

        public static void Init(VideoInfo videoInfo)
        {
            Ins = new FrameManager(videoInfo);
        }

        public Frame OnlineFrame { get { return frames[online]; } }
        public Frame OfflineFrame { get { return frames[1 - online]; } }

        /// <summary>Kept in the settings, so the editor's mode list follows it.</summary>
        public SelectionMode Mode
        {
            get { return SettingManager.Ins.SelectionMode; }
            set { SettingManager.Ins.SelectionMode = value; }
        }

        /// <summary>The last selected shape; setting one selects it alone.</summary>
        public Pattern3D SelectedShape3D
        {
            get { return SelectedShape3Ds.Count > 0 ? SelectedShape3Ds[SelectedShape3Ds.Count - 1] : null; }
            set
            {
                SelectedShape3Ds.Clear();
                if (value != null) SelectedShape3Ds.Add(value);
            }
        }

        public int shapeCount { get { return OnlineFrame.shape3Ds.Count; } }
        public int frameCounter { get { return OnlineFrame.number; } }
        /// <summary>Seconds of emulation of the online frame (it drives the shapes' animation).</summary>
        public float time { get { return frameCounter / 60f; } }

        /// <summary>Forgets both frames, the selection and tracking (a new ROM).</summary>
        public void Reset()
        {
            lock (locker)
            {
                ready = false;
                counter = 0;
                OnlineFrame.Clear();
                OnlineFrame.number = 0;
            }
            ClearSelection();
            tracker.Stop();
        }

        /// <summary>
        /// Main thread: makes the finished offline frame the online one and returns it, or null
        /// when none is waiting. Selected shapes move to their counterparts in the new frame.
        /// </summary>
        public Frame TakeNewOnlineFrame()
        {
            lock (locker)
            {
                if (!ready) return null;
                ready = false;
                online = 1 - online;
            }
            for (int i = SelectedShape3Ds.Count - 1; i >= 0; i--)
            {
                var p = OnlineFrame.shape3Ds.Find(q => Same(q, SelectedShape3Ds[i]));
                if (p == null) SelectedShape3Ds.RemoveAt(i);
                else SelectedShape3Ds[i] = p;
            }
            return OnlineFrame;
        }

        /// <summary>The online frame stays as it is until the next TakeNewOnlineFrame.</summary>
        public void ReleaseOnlineFrame() { }

        /// <summary>Engine thread: the frame to write, emptied (never the online one).</summary>
        public Frame TakeNewOfflineFrame()
        {
            lock (locker)
                ready = false;
            OfflineFrame.Clear();
            return OfflineFrame;
        }

        /// <summary>Engine thread: the offline frame is finished and waits for the main thread.</summary>
        public void ReleaseOfflineFrame()
        {
            lock (locker)
            {
                OfflineFrame.number = ++counter;
                ready = true;
            }
        }

        static bool Same(Pattern3D a, Pattern3D b)
        {
            var s = a.shape; var t = b.shape;
            return s.bg == t.bg && s.tiles.Count > 0 && t.tiles.Count > 0 && s[0].x == t[0].x && s[0].y == t[0].y
                && (a.refPattern3D == b.refPattern3D || a.refPattern3D == a && b.refPattern3D == b);
        }

        /// <summary>A click on a tile: toggles its shape (Shape3D mode) or the tile alone.</summary>
        public void InteractWithTile(TileObject to)
        {
            if (to == null) return;
            if (Mode == SelectionMode.Shape3D)
            {
                if (!SelectedShape3Ds.Remove(to.shape3D)) SelectedShape3Ds.Add(to.shape3D);
            }
            else if (!SelectedTiles.Remove(to))
                SelectedTiles.Add(to);
        }

        public bool IsSelected(TileObject to)
        {
            if (to == null) return false;
            return Mode == SelectionMode.Shape3D ? SelectedShape3Ds.Contains(to.shape3D) : SelectedTiles.Contains(to);
        }

        public bool SomethingIsSelected()
        {
            return Mode == SelectionMode.Shape3D ? SelectedShape3Ds.Count > 0 : SelectedTiles.Count > 0;
        }

        public void ClearSelection()
        {
            SelectedShape3Ds.Clear();
            SelectedTiles.Clear();
        }

        /// <summary>Selects the shape after the selected one alone (the first if none).</summary>
        public void MoveNext()
        {
            Move(1);
        }

        public void MoveBack()
        {
            Move(-1);
        }

        void Move(int step)
        {
            var all = OnlineFrame.shape3Ds;
            if (all.Count == 0) return;
            int i = SelectedShape3D == null ? -1 : all.IndexOf(SelectedShape3D);
            if (i < 0) i = step > 0 ? -1 : 0;
            SelectedShape3D = all[(i + step + all.Count) % all.Count];
        }

        public List<Pattern3D> GetShapesWithTag(string tag)
        {
            return OnlineFrame.shape3Ds.FindAll(p => p.HasTag(tag));
        }

        public Pattern3D GetShapeWithTag(string tag)
        {
            return OnlineFrame.shape3Ds.Find(p => p.HasTag(tag));
        }

        /// <summary>The index-th shape of the online frame, or null.</summary>
        public Pattern3D GetShape(int index)
        {
            var all = OnlineFrame.shape3Ds;
            return index >= 0 && index < all.Count ? all[index] : null;
        }
    }
}
