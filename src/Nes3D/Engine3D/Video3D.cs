/*
 * Mirrors the current 3D frame into pooled scene objects. Update passes the frame to Show. Show
 * walks shape3Ds by index and calls Place for each enabled shape. Place positions one parent
 * object and its tile children from the shape's bounds, its layer depth and a sine wave over time.
 * Nothing is shown until Init has set info and created root. The pools only grow: slot i always
 * shows shape3Ds[i], and surplus parents and tiles are deactivated, never destroyed. Tile
 * selection is rebuilt every frame from the keep set, keyed by tile place rather than by object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// Each frame: ticks the engine, takes the newest converted frame and shows its shapes as scene
    /// objects (a parent per Pattern3D, a child per tile with BoxCollider, TileObject and
    /// MeshRenderer) under this object, reused from frame to frame; then lets the camera follow.
    /// </summary>
    public class Video3D : MonoBehaviour
    {
        public enum ShaderPropertyID
        {
            COLOR,
            TRANS
        }

        /// <summary>
        /// Indexed through ShaderPropertyID, so the enum order must match this array: COLOR reads
        /// _Color and TRANS reads _Trans.
        /// </summary>
        public static int[] ids = { Shader.PropertyToID("_Color"), Shader.PropertyToID("_Trans") };
        static readonly Color Highlight = new Color(1f, 0.85f, 0.3f, 1f);

        public static Video3D Ins { get; private set; }

        /// <summary>Size of the scene around the screen centre.</summary>
        public float SceneScale = 1;
        /// <summary>
        /// One block is shared by every tile; Place clears and refills it before each
        /// SetPropertyBlock, so no tile inherits another tile's colour or alpha.
        /// </summary>
        public MaterialPropertyBlock block;
        public Material normalMal, tranMal;

        VideoInfo info;
        Transform root;
        readonly List<GameObject> parents = new List<GameObject>();
        readonly List<List<TileObject>> children = new List<List<TileObject>>();
        /// <summary>
        /// Holds the (x, y, bg) of the tiles that were selected when Show began; it is rebuilt
        /// every frame.
        /// </summary>
        readonly HashSet<(int, int, bool)> keep = new HashSet<(int, int, bool)>();

        void Awake()
        {
            Ins = this;
        }

        public void Init(VideoInfo videoInfo)
        {
            info = videoInfo;
            block = new MaterialPropertyBlock();
            // A material assigned in the Inspector is kept; only a missing one is created from the
            // Nes3D tile shaders.
            if (normalMal == null) normalMal = new Material(Shader.Find("Nes3D/Tile"));
            if (tranMal == null) tranMal = new Material(Shader.Find("Nes3D/TileTransparent"));
            root = new GameObject("Shapes").transform;
            root.SetParent(transform, false);
        }

        void Update()
        {
            Engine.Ins?.Tick();
            var fm = FrameManager.Ins;
            // The engine still ticks, but nothing is drawn before Init has created root or while
            // there is no FrameManager.
            if (fm == null || root == null) return;
            // The tracker sees a frame only when TakeNewOnlineFrame returns non-null, and only
            // while the tracker is running.
            if (fm.TakeNewOnlineFrame() != null && fm.tracker.Running)
                fm.tracker.Track(fm.OnlineFrame);
            Show(fm);
            // The frame is released only after Show has read its shapes.
            fm.ReleaseOnlineFrame();
            if (CameraControl.Ins != null)
                CameraControl.Ins._Update();
        }

        void Show(FrameManager fm)
        {
            // Scales root about the screen centre c, so a point p lands at c + SceneScale*(p - c).
            // For a 256x240 screen with SceneScale 2, c is (128, 120, 0), localPosition becomes
            // (-128, -120, 0), and c itself stays at (128, 120, 0).
            var c = new Vector3(info.width / 2f, info.height / 2f, 0);
            root.localScale = Vector3.one * SceneScale;
            root.localPosition = c - c * SceneScale;
            // Selected tiles stay selected by place, whichever object shows them now.
            keep.Clear();
            foreach (var to in fm.SelectedTiles)
                if (to.tile != null) keep.Add((to.tile.x, to.tile.y, to.tile.bg));
            // Place refills this list with the tile objects that now show the kept places, so no
            // reference from the last frame lingers.
            fm.SelectedTiles.Clear();
            var all = fm.OnlineFrame.shape3Ds;
            // Runs to the longer of the shape list and the pool. A new slot is made only while i <
            // all.Count, and spare slots beyond the shapes are switched off.
            for (int i = 0; i < all.Count || i < parents.Count; i++)
            {
                if (i == parents.Count)
                {
                    var go = new GameObject("Shape");
                    go.transform.SetParent(root, false);
                    parents.Add(go);
                    children.Add(new List<TileObject>());
                }
                // A disabled shape hides its slot but keeps it for reuse.
                bool on = i < all.Count && all[i].enable;
                parents[i].SetActive(on);
                if (on) Place(fm, all[i], parents[i].transform, children[i]);
            }
        }

        void Place(FrameManager fm, Pattern3D p, Transform t, List<TileObject> tiles)
        {
            var s = p.shape;
            s.Bounds(out int x0, out int y0, out int x1, out int y1);
            // z is the depth of the shape's middle. With Offset 16 and sizeZ 8, Front gives z = 12
            // (span 8..16), Center gives 16 (12..20) and Back gives 20 (16..24).
            var lp = SettingManager.Ins.Layer[p.layer];
            // Coef is the share of the depth behind the layer offset (larger z is farther).
            float z = lp.Offset - (1 - lp.Coef) * p.sizeZ + p.sizeZ / 2f;
            // Screen rows grow downward while scene y grows upward, so the middle row of the
            // bounds is flipped against height.
            var center = new Vector3((x0 + x1) / 2f, info.height - (y0 + y1) / 2f, z);
            var pivot = center + p.pivot;
            // The parent sits at the pivot and tiles are placed relative to it, so rot and scale
            // turn and size the shape about center + p.pivot; offset then shifts the whole shape.
            t.localPosition = pivot + p.offset;
            t.localRotation = Quaternion.Euler(p.rot);
            t.localScale = p.scale;
            bool selected = fm.SelectedShape3Ds.Contains(p);
            // Same pooling as in Show: new tiles are added only while j < s.tiles.Count, and
            // surplus tiles are hidden.
            for (int j = 0; j < s.tiles.Count || j < tiles.Count; j++)
            {
                if (j == tiles.Count)
                {
                    var go = new GameObject("Tile");
                    go.transform.SetParent(t, false);
                    var n = go.AddComponent<TileObject>();
                    n.box = go.AddComponent<BoxCollider>();
                    n.mr = go.AddComponent<MeshRenderer>();
                    tiles.Add(n);
                }
                var to = tiles[j];
                to.gameObject.SetActive(j < s.tiles.Count);
                if (j >= s.tiles.Count) continue;
                var tile = s.tiles[j];
                // A TileObject is reassigned every frame and may show a different tile than
                // before, which is why selection is kept by place.
                to.shape = s;
                to.tile = tile;
                to.shape3D = p;
                // With identity rotation and scale, the tile ends up at its own place plus
                // p.offset.
                var q = new Vector3(tile.Pos.x, tile.Pos.y, z) - pivot;
                // q + p.pivot is the tile's place from the shape centre; Wave measures it from
                // deltaPivot.
                to.transform.localPosition = q + Wave(p, q + p.pivot - p.deltaPivot, fm.time);
                // Each collider covers one 8x8 cell at the shape's depth, and is never thinner
                // than 1.
                to.box.size = new Vector3(8, 8, Mathf.Max(p.sizeZ, 1));
                bool sel = selected;
                // A tile is highlighted when its shape is selected or its place was selected
                // before this frame; in the latter case its current object rejoins SelectedTiles.
                if (keep.Contains((tile.x, tile.y, tile.bg)))
                {
                    fm.SelectedTiles.Add(to);
                    sel = true;
                }
                // Any alpha below 1 switches the tile to the transparent material; TRANS carries
                // the alpha itself.
                to.mr.sharedMaterial = p.alpha < 1 ? tranMal : normalMal;
                block.Clear();
                block.SetColor(ids[(int)ShaderPropertyID.COLOR], sel ? Highlight : Color.white);
                block.SetFloat(ids[(int)ShaderPropertyID.TRANS], p.alpha);
                to.mr.SetPropertyBlock(block);
            }
        }

        /// <summary>
        /// Per axis a: deltaAmp[a] * sum over i of sin(deltaSpeed[i][a] * time + deltaOffset[i][a] * q[i]),
        /// q being the tile's place from the shape centre shifted by deltaPivot.
        /// </summary>
        static Vector3 Wave(Pattern3D p, Vector3 q, float time)
        {
            // Zero amplitude skips the sines entirely.
            if (p.deltaAmp == Vector3.zero) return Vector3.zero;
            var sum = Vector3.zero;
            // At most three terms, one per coordinate of q; a shorter deltaSpeed or deltaOffset
            // array cuts the sum short. Example: with arrays of length 1, deltaSpeed[0] = (2, 0,
            // 0), deltaOffset[0] = 0 and deltaAmp = (3, 0, 0), time π/4 gives an offset of
            // (3·sin(π/2), 0, 0) = (3, 0, 0).
            for (int i = 0; i < 3 && i < p.deltaSpeed.Length && i < p.deltaOffset.Length; i++)
            {
                // Term i reads only q[i], scaled per axis by deltaOffset[i], so its phase varies
                // along that coordinate of the tile's place.
                var a = p.deltaSpeed[i] * time + p.deltaOffset[i] * q[i];
                sum += new Vector3(Mathf.Sin(a.x), Mathf.Sin(a.y), Mathf.Sin(a.z));
            }
            return Vector3.Scale(p.deltaAmp, sum);
        }
    }
}
