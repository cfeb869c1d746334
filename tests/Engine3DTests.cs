/*
 * Tests the 3D engine in two ways. Scene tests open a ROM through TestScene, step the player and
 * inspect the active TileObjects under the "Shapes" root. Rule tests pass hand-built TileData
 * straight to Converter.RenderVideoCallback and read the frame it fills. SettingManager and
 * FrameManager are shared singletons, so a test's setting changes would reach later tests: each
 * instance captures the settings it touches and Dispose restores them. Rule tests must call
 * Rules() first, and scene tests close the Player in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Nes3D;
using Nes3D.Engine3D;
using UnityEngine;
using Xunit;

/// <summary>
/// The 3D engine. Scene tests run the program on a hand-made ROM (its CHR tiles 0..7 show
/// on rows 0 and 16, one sprite at 124,112); rule tests feed the converter tiles of their own.
/// </summary>
public class Engine3DTests : IDisposable
{
    static SettingManager S { get { return SettingManager.Ins; } }
    static FrameManager FM { get { return FrameManager.Ins; } }
    /// <summary>
    /// xUnit builds a fresh instance for every test, so this tuple holds the settings as they were
    /// just before that test, and Dispose writes them back.
    /// </summary>
    readonly (bool, int, int, bool, ZLayer, SelectionMode) saved =
        (S.SamePalette, S.SpriteTolerance, S.ScanDirection, S.Layer.Auto, S.Layer.DefLayer, S.SelectionMode);

    public void Dispose()
    {
        (S.SamePalette, S.SpriteTolerance, S.ScanDirection, S.Layer.Auto, S.Layer.DefLayer, S.SelectionMode) = saved;
    }

    // ---- scene helpers ----

    static List<TileObject> Shown()
    {
        // Walks two levels, groups and then their tiles, skipping inactive objects at either
        // level, so a hidden group hides all of its tiles.
        var list = new List<TileObject>();
        var root = GameObject.Find("Shapes").transform;
        for (int i = 0; i < root.childCount; i++)
            if (root.GetChild(i).gameObject.activeSelf)
                for (int j = 0; j < root.GetChild(i).childCount; j++)
                    if (root.GetChild(i).GetChild(j).gameObject.activeSelf)
                        list.Add(root.GetChild(i).GetChild(j).GetComponent<TileObject>());
        return list;
    }

    /// <summary>
    /// Single throws unless exactly one non-background tile is shown, which holds only while the
    /// scene has one sprite.
    /// </summary>
    static TileObject Sprite() { return Shown().Single(t => !t.shape.bg); }

    static void Click(TileObject to)
    {
        // Aims at the tile's centre in screen space, then presses and releases on separate steps
        // so the player sees both a down frame and an up frame.
        Input.mousePosition = Camera.main.WorldToScreenPoint(to.transform.position);
        Input.SetMouseButton(0, true);
        Player.Step();
        Input.SetMouseButton(0, false);
        Player.Step();
    }

    static MaterialPropertyBlock Block(TileObject to)
    {
        // Per-tile colour and transparency live in the renderer's property block, so the test
        // reads that block rather than the shared material.
        var b = new MaterialPropertyBlock();
        to.GetComponent<MeshRenderer>().GetPropertyBlock(b);
        return b;
    }

    // ---- rule helpers ----

    static void Rules()
    {
        // Fresh frames for a 256 by 240 picture, and stored patterns cleared under the engine's
        // lock, so nothing from an earlier test matches these tiles.
        FrameManager.Init(new VideoInfo { width = 256, height = 240, maxTiles = 1024 });
        lock (Engine3D.locker) Engine3D.patterns.Clear();
        S.SamePalette = true;
        S.SpriteTolerance = 1;
        S.ScanDirection = 0;
        S.Layer.Auto = true;
    }

    static TileData T(int x, int y, long key = 1, int pal = 0, bool bg = true)
    {
        // The key is stored in low, so tiles with equal keys count as the same tile. Tiles default
        // to background and palette 0.
        return new TileData { x = (short)x, y = (short)y, low = key, palette = (byte)pal, isBg = bg };
    }

    static Frame Convert(params TileData[] tiles)
    {
        // The converter fills the offline frame, which must be released before it can be taken as
        // the online frame that is returned.
        FM.TakeNewOfflineFrame();
        Converter.RenderVideoCallback(tiles, tiles.Length, new byte[32]);
        FM.ReleaseOfflineFrame();
        return FM.TakeNewOnlineFrame();
    }

    // ---- the program ----

    [Fact]
    public void FramesHoldTheShapesOfTheRomTilesShownOnTheirLayers()
    {
        try
        {
            TestScene.Paused("shapes.nes");
            var f = FM.OnlineFrame;
            // Rows 0 and 16 and the sprite on row 14, in scan order.
            Assert.Equal(new[] { 8, 1, 8 }, f.shapes.Select(s => s.tiles.Count));
            Assert.Equal(new[] { 0, 4, 2 }, f.shapes.Select(s => s.palIndex));
            var shown = Shown();
            Assert.Equal(17, shown.Count);
            var sprite = Sprite().transform.position;
            // Positions are tile centres with y flipped: the sprite at 124,112 lands at 124+4 =
            // 128 and 240-112-4 = 124.
            Assert.Equal(new Vector3(128, 124, S.Layer[ZLayer.Sprite].Offset), sprite);
            var bg = shown.First(t => t.tile.x == 0 && t.tile.y == 0).transform.position;
            // The tile at 0,0 lands at x 0+4 = 4 and y 240-0-4 = 236.
            Assert.Equal(new Vector3(4, 236, S.Layer[ZLayer.Background].Offset), bg);

            // Front alignment puts the whole depth in front of the layer offset.
            S.Layer[ZLayer.Sprite].Aligned = Alignment.Front;
            Player.Step();
            // Front alignment moves the sprite's centre 4 units ahead of the layer offset.
            Assert.Equal(S.Layer[ZLayer.Sprite].Offset - 4, Sprite().transform.position.z, 3);
            // Put back by hand, because the saved tuple does not cover alignment.
            S.Layer[ZLayer.Sprite].Aligned = Alignment.Center;
        }
        finally { Player.Close(); }
    }

    [Fact]
    public void AClickOnATileSelectsItsShapeOrTheTile()
    {
        try
        {
            TestScene.Paused("click.nes");
            var to = Sprite();
            Click(to);
            // In the default mode a click selects the tile's whole 3D shape.
            Assert.Same(to.shape3D, FM.SelectedShape3D);
            Assert.True(FM.IsSelected(to));
            // A selected tile is tinted through its property block, so its colour is no longer
            // white.
            Assert.NotEqual(Color.white, Block(to).GetColor(Video3D.ids[(int)Video3D.ShaderPropertyID.COLOR]));
            // A second click on the same tile deselects it.
            Click(to);
            Assert.False(FM.SomethingIsSelected());

            // In tile mode the click selects only that tile, and no shape.
            FM.Mode = SelectionMode.Tile;
            var bgTile = Shown().First(t => t.shape.bg);
            Click(bgTile);
            Assert.Equal(new[] { bgTile }, FM.SelectedTiles);
            Assert.Empty(FM.SelectedShape3Ds);
        }
        finally { Player.Close(); }
    }

    [Fact]
    public void AnAdjustedShapeIsSavedAndComesBackAfterRestart()
    {
        // A zipped ROM whose entry sits in a folder: its 3DN file does too.
        string file = null;
        try
        {
            // The ROM's entry sits in a folder inside the zip, so the 3DN file is written to the
            // same relative path under Path3DN.
            TestScene.Paused("saved.zip", "roms/saved.nes");
            var p = Sprite().shape3D;
            p.sizeZ = 24;
            p.alpha = 0.5f;
            p.deltaAmp = new Vector3(2, 0, 0);
            p.deltaSpeed[1] = new Vector3(3, 0, 0);
            // tagStr is not public, so reflection sets it.
            typeof(Pattern3D).GetProperty("tagStr", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, "hero");
            p.AdjustPattern();
            // The adjustment appears only once a new frame has been emulated.
            Emulator.Ins.RunFrame(1);
            Assert.True(TestScene.WaitUntil(() => Sprite().shape3D.sizeZ == 24));
            TestScene.Menu("Save3DN");
            file = Info.Ins.Path3DN + "roms/saved.nes.3dn";
            Assert.True(TestScene.WaitUntil(() => File.Exists(file)));
        }
        finally { Player.Close(); }

        try
        {
            TestScene.Paused("saved.zip", "roms/saved.nes");
            var to = Sprite();
            Assert.Equal(24, to.shape3D.sizeZ);
            Assert.Equal(new Vector3(3, 0, 0), to.shape3D.deltaSpeed[1]);
            Assert.Same(to.shape3D, FM.GetShapeWithTag("hero"));
            // The frame's shape is its own object, separate from the stored pattern it refers to.
            Assert.NotSame(to.shape3D, to.shape3D.refPattern3D);
            // deltaAmp and deltaSpeed sway the tile with the emulated time.
            float x = to.transform.position.x;
            Emulator.Ins.RunFrame(1);
            Assert.True(TestScene.WaitUntil(() => to.transform.position.x != x, 20));
            // An alpha below 1 switches the tile to the transparent material and passes the alpha
            // through the property block.
            Assert.Same(Video3D.Ins.tranMal, to.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.Equal(0.5f, Block(to).GetFloat(Video3D.ids[(int)Video3D.ShaderPropertyID.TRANS]));
            // Hidden shapes leave the scene.
            to.shape3D.enable = false;
            to.shape3D.AdjustPattern();
            Emulator.Ins.RunFrame(1);
            // 16 is the 17 shown before minus the sprite.
            Assert.True(TestScene.WaitUntil(() => Shown().Count == 16));
            TestScene.Menu("Save3DN");
            // Saving over an existing 3DN file leaves a .bak copy beside it.
            Assert.True(TestScene.WaitUntil(() => File.Exists(Path.ChangeExtension(file, "bak"))));
        }
        finally { Player.Close(); }
    }

    // ---- grouping and matching rules ----

    [Fact]
    public void SamePaletteKeepsNeighboursOfOtherPalettesApart()
    {
        Rules();
        // The palette-0 tile at 0,0 touches the two palette-1 tiles, which touch each other. With
        // SamePalette on this gives shapes of 1 and 2 tiles; with it off, one shape of 3.
        var tiles = new[] { T(0, 0, pal: 0), T(8, 0, pal: 1), T(8, 8, pal: 1) };
        Assert.Equal(new[] { 1, 2 }, Convert(tiles).shapes.Select(s => s.tiles.Count));
        S.SamePalette = false;
        Assert.Equal(3, Convert(tiles).shapes.Single().tiles.Count);
    }

    [Fact]
    public void SpritesJoinWithinTheToleranceOnly()
    {
        Rules();
        // 3 pixels between the sprites; a background tile touching them stays apart.
        var tiles = new[] { T(0, 50, pal: 4, bg: false), T(11, 50, pal: 4, bg: false), T(0, 58) };
        S.SpriteTolerance = 2;
        Assert.Equal(3, Convert(tiles).shapes.Count);
        S.SpriteTolerance = 3;
        Assert.Equal(new[] { 2, 1 }, Convert(tiles).shapes.Select(s => s.tiles.Count));
    }

    [Fact]
    public void ScanDirectionOrdersTheShapes()
    {
        Rules();
        var tiles = new[] { T(8, 0), T(0, 16) };
        // Directions 0 and 3 put the shape at 8,0 first; directions 1 and 2 put the one at 0,16
        // first.
        foreach (var (dir, firstX) in new[] { (0, 8), (1, 0), (2, 0), (3, 8) })
        {
            S.ScanDirection = dir;
            Convert(tiles);
            Assert.Equal(firstX, FM.GetShape(0).shape[0].x);
        }
    }

    [Fact]
    public void DefaultShapesTakeTheLayerSettings()
    {
        Rules();
        var tiles = new[] { T(0, 0), T(40, 40, bg: false) };
        // With Auto on, a background tile takes the Background layer and a sprite the Sprite
        // layer. With Auto off, every default shape takes DefLayer.
        Assert.Equal(new[] { ZLayer.Background, ZLayer.Sprite }, Convert(tiles).shape3Ds.Select(p => p.layer));
        S.Layer.Auto = false;
        S.Layer.DefLayer = ZLayer.Far;
        Assert.Equal(new[] { ZLayer.Far, ZLayer.Far }, Convert(tiles).shape3Ds.Select(p => p.layer));
    }

    [Fact]
    public void AStoredPatternIsFoundWhereverItsTilesAreAndCanBeClonedAndRemoved()
    {
        Rules();
        var f = Convert(T(0, 0, 1), T(8, 0, 2), T(16, 0, 3));
        // The editor's way: a new shape from two of the tiles.
        var s = new Shape();
        s.Reset(f.tileGrid, true);
        s.AddTile(f.tiles[0], generateID: false);
        s.AddTile(f.tiles[1], generateID: false);
        s.shape3D.sizeZ = 30;
        // Adapting rebuilds the current frame, so tile 0 now belongs to the frame's first shape.
        var pattern = s.CreateAndBindNewPattern(adapt: true, trackable: false);
        Assert.Same(f.shapes[0], f.tiles[0].shape);

        // The same keys in another place and order: keys 1 and 2 still form the stored pattern
        // with depth 30, and key 3 stays alone with the default depth of 8.
        f = Convert(T(40, 80, 3), T(48, 80, 1), T(56, 80, 2));
        Assert.Equal(new[] { 1, 2 }, f.shapes.Select(x => x.tiles.Count));
        Assert.Equal(new[] { 8, 30 }, f.shape3Ds.Select(p => p.sizeZ));
        Assert.Same(pattern[0], f.shape3Ds[1].refPattern3D);

        // A smaller pattern inside it does not take its tiles, whatever the scan direction.
        var part = new Shape();
        part.Reset(f.tileGrid, true);
        part.AddTile(f.tiles[2], generateID: false);
        var small = part.CreateAndBindNewPattern(adapt: false, trackable: false);
        S.ScanDirection = 3;
        // The two-tile pattern keeps both of its tiles even though the one-tile pattern would
        // match one of them.
        Assert.Equal(new[] { 2, 1 }, Convert(T(40, 80, 3), T(48, 80, 1), T(56, 80, 2)).shapes.Select(x => x.tiles.Count));
        S.ScanDirection = 0;
        small.Remove(small[0]);

        pattern.Clone(pattern[0]);
        // With the clone added, the first row yields three 3D shapes.
        Assert.Equal(3, Convert(T(0, 0, 1), T(8, 0, 2), T(16, 0, 3)).shape3Ds.Count);
        pattern.Remove(pattern[1]);
        pattern.Remove(pattern[0]);
        // Removing both entries leaves the store empty, so the next frame's single shape is a
        // default that refers to itself.
        Assert.Empty(Engine3D.patterns);
        f = Convert(T(0, 0, 1), T(8, 0, 2), T(16, 0, 3));
        Assert.Same(f.shape3Ds.Single(), f.shape3Ds[0].refPattern3D);
    }

    [Fact]
    public void AdjustingADefaultShapeStoresItAndTheSelectionFollowsIt()
    {
        Rules();
        // The tiles are 40 pixels apart, so each forms its own shape.
        var tiles = new[] { T(0, 0, 1), T(40, 0, 2), T(80, 0, 3) };
        Convert(tiles);
        var tag = typeof(Pattern3D).GetProperty("tagStr", BindingFlags.NonPublic | BindingFlags.Instance);
        // The comma-separated tag string gives the shape two tags, and each one finds it.
        tag.SetValue(FM.GetShape(1), "boss, big");
        // Adjusting a default shape stores it, so the next conversion brings the tags back.
        FM.GetShape(1).AdjustPattern();
        Convert(tiles);
        Assert.Same(FM.GetShape(1), FM.GetShapeWithTag("boss"));
        Assert.Single(FM.GetShapesWithTag("big"));

        // With nothing selected, MoveNext starts at the first shape, and MoveBack from the first
        // wraps to the last.
        FM.MoveNext();
        Assert.Same(FM.GetShape(0), FM.SelectedShape3D);
        FM.MoveBack();
        Assert.Same(FM.GetShape(2), FM.SelectedShape3D);
        FM.MoveNext();
        // After the new frame, the selection points at the matching shape of that frame.
        Convert(tiles);
        // A new frame: the selection moves to the same shape there.
        Assert.Same(FM.GetShape(0), FM.SelectedShape3D);
        FM.Reset();
        Assert.False(FM.SomethingIsSelected());
    }

    [Fact]
    public void TheEditorTrackerStoresNewFormsThatTheCameraThenFollows()
    {
        Rules();
        var tracker = FM.tracker;
        var found = new List<Pattern>();
        int raised = 0;
        // The tracker's event hands over the stored pattern, while the frame manager's event only
        // counts.
        tracker.onNewPatternTracked += found.Add;
        FM.onNewPatternTracked += () => raised++;
        var f = Convert(T(100, 100, 1, 4, false));
        tracker.Start(f.shapes[0]);

        // A new form a few pixels on, and another sprite far away.
        f = Convert(T(104, 100, 2, 4, false), T(200, 100, 5, 4, false));
        var s = tracker.Track(f);
        Assert.Equal(104, s[0].x);
        // The unknown form is stored as a trackable pattern and announced once, and the tracked
        // shape refers to it.
        Assert.True(found.Single().trackable);
        Assert.Equal(1, raised);
        Assert.Same(found[0], s.shape3D.refPattern);

        f = Convert(T(140, 100, 2, 4, false), T(110, 100, 5, 4, false));
        // The now-known key-2 form is followed to 140 even though the key-5 sprite at 110 is
        // nearer, and since the form is no longer new, the count stays at 1.
        Assert.Equal(140, tracker.Track(f)[0].x);
        Assert.Equal(1, raised);
        tracker.Stop();

        // The camera's tracker, not started, picks up the trackable shape itself.
        Assert.Equal(140, new Tracker(true).Track(f)[0].x);
    }
}
