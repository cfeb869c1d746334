using System;
using System.Linq;
using Nes3D;
using Nes3D.Engine3D;
using Nes3D.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The 3D editor and the texture editor through the panels' controls, on a paused
/// game. The ROM shows row 0 and row 16 (the same eight tiles) and a sprite between them.
/// </summary>
public class EditorTests : IDisposable
{
    static FrameManager FM => FrameManager.Ins;
    EditorController ed;

    void Open(string rom)
    {
        TestScene.Paused(rom);
        ed = UnityEngine.Object.FindObjectOfType<EditorController>();
    }

    public void Dispose() { Close(); }

    static void Close()
    {
        // The mode is saved at quit; the selection outlives the scene in FrameManager.Ins.
        SettingManager.Ins.SelectionMode = SelectionMode.Shape3D;
        FM?.ClearSelection();
        Player.Close();
    }

    /// <summary>Runs a handler asking for frames; waits until just those are shown.</summary>
    static void Frames(Action handler, int count = 1)
    {
        int n = FM.frameCounter;
        handler();
        Assert.True(TestScene.WaitUntil(() => FM.frameCounter >= n + count, 60));
        Player.Step(8);
        Assert.Equal(n + count, FM.frameCounter);
    }

    static void Keys(params KeyCode[] keys)
    {
        foreach (var k in keys) Input.SetKey(k, true);
        Player.Step();
        foreach (var k in keys) Input.SetKey(k, false);
    }

    static void Enter(InputField f, string typed) { TestScene.Enter(f, typed); }

    static void Click(Component c, bool ctrl = false)
    {
        Input.SetKey(KeyCode.LeftControl, ctrl);
        TestScene.Click(c);
        Input.SetKey(KeyCode.LeftControl, false);
    }

    static void Click(GameObject button) { Click(button.transform); }

    void Nav(string button) { Click(TestScene.Control<Button>(ed.navigationPanel.transform, button)); }

    bool Masked(Component c) => c.transform.Cast<Transform>().Any(t => t.name == ed.mask.name && t.gameObject.activeSelf);

    static Pattern3D Shape(int tiles, bool bg = true) => FM.OnlineFrame.shape3Ds.First(p => p.shape.tiles.Count == tiles && p.shape.bg == bg);

    static void SelectRows()
    {
        FM.SelectedShape3D = null;
        FM.SelectedShape3Ds.AddRange(FM.OnlineFrame.shape3Ds.Where(p => p.shape.tiles.Count == 8));
    }

    [Fact]
    public void TileModeCreatesAPatternOfTheSelectedTilesWithThePanelValues()
    {
        Open("create.nes");
        ed.mode.value = (int)SelectionMode.Tile;
        Assert.Equal(SelectionMode.Tile, FM.Mode);
        var row = FM.GetShape(0).shape;
        var tiles = GameObject.Find("Shapes").GetComponentsInChildren<TileObject>().Where(t => t.shape == row);
        foreach (var t in tiles.OrderBy(t => t.tile.x).Take(2)) FM.InteractWithTile(t);
        Player.Step();
        Assert.Equal((2, true, false), (FM.SelectedTiles.Count, ed.createButton.activeSelf, ed.adjustButton.activeSelf));
        Enter(ed.depth, "12");
        Frames(() => Click(ed.createButton));
        // Both rows hold the two tiles: each shows them as a shape of their own.
        Assert.Equal(new[] { (12, true), (12, true) }, FM.OnlineFrame.shape3Ds.Where(p => p.shape.tiles.Count == 2).Select(p => (p.sizeZ, p.enable)));
        Assert.Equal(5, FM.shapeCount);
    }

    [Fact]
    public void ThePanelShowsTheSelectionFiltersTypingMasksMixedValuesAndApplyWritesTheRest()
    {
        Open("apply.nes");
        Enter(ed.depth, "1a-2.5");
        Enter(ed.alpha, "-0.5.1x-");
        Enter(ed.dOffsetZ[1], "2-e");
        Assert.Equal(("125", "-0.51", "2"), (ed.depth.text, ed.alpha.text, ed.dOffsetZ[1].text));

        Nav("next");
        Assert.Equal(FM.GetShape(0), FM.SelectedShape3D);
        Assert.Equal(("8", "1", "0"), (ed.depth.text, ed.scale[1].text, ed.dOffsetZ[1].text));
        Assert.Equal(((int)ZLayer.Background, true), (ed.layer.value, ed.enable.isOn));
        Enter(ed.alpha, "0.5");
        Enter(ed.offset[2], "-4");
        Enter(ed.tags, "hero");
        Enter(ed.dSpeedY[2], "3");
        ed.fn.isOn = true;
        ed.layer.value = (int)ZLayer.Far;
        Frames(() => Click(ed.adjustButton));
        var p = FM.SelectedShape3D;
        Assert.Equal((0.5f, -4f, true, ZLayer.Far, 3f), (p.alpha, p.offset.z, p.fn, p.layer, p.deltaSpeed[2].y));
        Assert.Same(p, FM.GetShapeWithTag("hero"));

        // With the sprite also selected (and shown), differing values are masked and kept.
        FM.SelectedShape3Ds.Add(Shape(1, false));
        ed.SyncToUI();
        Assert.Equal((true, true, false, false), (Masked(ed.alpha), Masked(ed.offset[2]), Masked(ed.depth), Masked(ed.offset[0])));
        Assert.Equal("1", ed.alpha.text);
        Enter(ed.depth, "20");
        Frames(() => Click(ed.adjustButton));
        Assert.Equal(new[] { 20, 20 }, FM.SelectedShape3Ds.Select(x => x.sizeZ));
        Assert.Equal(new[] { 0.5f, 1f }, FM.SelectedShape3Ds.Select(x => x.alpha));
        // Typing into a masked field lifts its mask: Apply then writes it to both.
        Enter(ed.alpha, "0.25");
        Assert.False(Masked(ed.alpha));
        Frames(() => Click(ed.adjustButton));
        Assert.Equal(new[] { 0.25f, 0.25f }, FM.SelectedShape3Ds.Select(x => x.alpha));
    }

    [Fact]
    public void MergeDeleteAndDeleteMergeRegroupTheShapes()
    {
        Open("merge.nes");
        // Row 0 stored: row 16, the same tiles, follows it.
        Frames(() => { FM.SelectedShape3D = FM.GetShape(0); Click(ed.adjustButton); });
        SelectRows();
        Player.Step();
        Assert.True(ed.mergeButton.activeSelf && ed.delete_mergeButton.activeSelf);
        Frames(() => Click(ed.mergeButton));
        Assert.Equal((2, 2), (Engine3D.patterns.Count, FM.shapeCount));

        FM.SelectedShape3D = Shape(16);
        Frames(() => Click(ed.deleteButton));
        Assert.Equal((1, 3), (Engine3D.patterns.Count, FM.shapeCount));

        // Delete-and-merge also drops the row pattern the selection used.
        SelectRows();
        Frames(() => Click(ed.delete_mergeButton));
        Assert.Equal(16, Engine3D.patterns.Single().tiles.Count);
        Assert.Equal(2, FM.shapeCount);
    }

    [Fact]
    public void NavigationTrackingStepsCloneAndCtrlHotkeys()
    {
        Open("keys.nes");
        Nav("next");
        Nav("next");
        Assert.Equal(FM.GetShape(1), FM.SelectedShape3D);
        Nav("back");
        Assert.Equal(FM.GetShape(0), FM.SelectedShape3D);
        Keys(KeyCode.LeftControl, KeyCode.RightArrow);
        Assert.Equal(FM.GetShape(1), FM.SelectedShape3D);

        Frames(ed.ForwardOneFrame);
        Frames(ed.ForwardSomeFrames, 3);
        Frames(() => Keys(KeyCode.LeftControl, KeyCode.Period), 3);
        Frames(() => Keys(KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.Period));

        // Tracking hides the panel; a new form met meanwhile takes the panel values.
        FM.SelectedShape3D = Shape(1, false);
        Enter(ed.depth, "5");
        Click(ed.trackButton);
        Player.Step();
        Assert.Equal((true, "Stop", false), (FM.tracker.Running, ed.trackButton.GetComponentInChildren<Text>().text, ed.propertyPanel.activeSelf));
        Frames(ed.ForwardOneFrame);
        Assert.Equal(5, Engine3D.patterns.Single(p => p.trackable)[0].sizeZ);
        Click(ed.trackButton);
        Player.Step();
        Assert.Equal((false, "Track", true), (FM.tracker.Running, ed.trackButton.GetComponentInChildren<Text>(true).text, ed.propertyPanel.activeSelf));

        // Ctrl+C clones (the sprite shows twice), Ctrl+E deletes one, Ctrl+M merges, Ctrl+A applies.
        FM.SelectedShape3D = Shape(1, false);
        Frames(() => Keys(KeyCode.LeftControl, KeyCode.C));
        Assert.Equal(4, FM.shapeCount);
        FM.SelectedShape3D = Shape(1, false);
        Frames(() => Keys(KeyCode.LeftControl, KeyCode.E));
        SelectRows();
        Frames(() => Keys(KeyCode.LeftControl, KeyCode.M));
        Assert.Equal(2, FM.shapeCount);
        FM.SelectedShape3D = Shape(16);
        Enter(ed.depth, "30");
        Frames(() => Keys(KeyCode.LeftControl, KeyCode.A));
        Assert.Equal(30, Shape(16).sizeZ);
    }

    [Fact]
    public void PresetsLoadOnClickStoreOnCtrlClickOrDigitHotkeysAndKeepTheirNames()
    {
        Open("presets.nes");
        var presets = SettingManager.Ins.SavedPattern3D;
        Enter(ed.depth, "7");
        Enter(ed.rotation[1], "45");
        Click(ed.saveButtons[1], ctrl: true);
        Assert.Equal((7, 45f), (presets[1].p3D.sizeZ, presets[1].p3D.rot.y));
        Enter(ed.depth, "3");
        Click(ed.saveButtons[1]);
        Assert.Equal(("7", "45"), (ed.depth.text, ed.rotation[1].text));
        Enter(ed.depth, "3");
        Keys(KeyCode.LeftAlt, KeyCode.Alpha2);
        Assert.Equal("7", ed.depth.text);
        Keys(KeyCode.LeftControl, KeyCode.Alpha5);
        Assert.Equal(7, presets[4].p3D.sizeZ);

        // Animation presets carry the animation fields only.
        var anims = SettingManager.Ins.SaveAnimPattern3D;
        Enter(ed.dAmp[0], "2");
        Enter(ed.depth, "9");
        Click(ed.saveAnimButtons[0], ctrl: true);
        Assert.Equal((2f, 8), (anims[0].p3D.deltaAmp.x, anims[0].p3D.sizeZ));
        Enter(ed.dAmp[0], "0");
        Click(ed.saveAnimButtons[0]);
        Assert.Equal(("2", "9"), (ed.dAmp[0].text, ed.depth.text));

        // A renamed preset keeps its name across a restart (settings are saved at quit).
        Func<NameChangeableButton> name = () => ed.saveButtons[2].GetComponent<NameChangeableButton>();
        Func<InputField> field = () => TestScene.Control<InputField>(ed.saveButtons[2], "name");
        Enter(field(), "Tall");
        Enter(field(), " ");
        Assert.Equal(("Tall", "Tall"), (name().GetComponentInChildren<Text>().text, presets[2].name));
        Close();
        Player.Load();
        ed = UnityEngine.Object.FindObjectOfType<EditorController>();
        Assert.Equal("Tall", name().GetComponentInChildren<Text>().text);
        Enter(field(), "Preset 3");
    }

    static int[] Pixels(TextureData t) => Enumerable.Range(0, t.w * t.h).Select(i => t.GetPixel(i % t.w, i / t.w)).ToArray();

    /// <summary>A click on grid cell (x, y), rows from the top.</summary>
    static void Draw(TexEditorController te, int x, int y)
    {
        float s = te.container.sizeDelta.x / te.texData.w;
        var at = (Vector2)te.grid.transform.position + new Vector2((x + 0.5f) * s, -(y + 0.5f) * s);
        TestScene.Click(te.grid, at);
    }

    static int Real(int i) => TextureData.Color2Int(TexEditorController.GetRealColor(i));

    [Fact]
    public void TextureEditorDrawsIntoTheSelectedShapeAndApplyGivesItTheTexture()
    {
        Open("tex.nes");
        var te = ed.texEditor;
        FM.SelectedShape3D = Shape(1, false);
        ed.texToggle.isOn = true;
        Player.Step();
        ed.SyncToUI();
        var tex = te.texData;
        var def = FM.SelectedShape3D.defTex;

        // Pen sizes come from the labels 1, 2, 4, 8: size 8 from the bottom-left cell covers all.
        te.sizeButtons[3].onClick.Invoke();
        te.colorButtons[2].onClick.Invoke();
        Draw(te, 0, 7);
        Assert.All(Pixels(tex), c => Assert.Equal(2, c));
        // A line down column 3 parts the texture; a fill from the left colours the left part.
        te.sizeButtons[0].onClick.Invoke();
        te.colorButtons[3].onClick.Invoke();
        for (int y = 0; y < 8; y++) Draw(te, 3, y);
        var tool = TestScene.Control<Dropdown>(te, "tool");
        tool.value = 1;
        te.colorButtons[1].onClick.Invoke();
        Draw(te, 0, 0);
        Assert.Equal((24, 8, 32), (Pixels(tex).Count(c => c == 1), Pixels(tex).Count(c => c == 3), Pixels(tex).Count(c => c == 2)));
        // The picker tool takes a pixel's colour for the pen.
        tool.value = 2;
        Draw(te, 3, 3);
        tool.value = 0;
        Draw(te, 7, 0);
        Assert.Equal(3, tex.GetPixel(7, 7));

        Click(te.copyButton);
        Click(TestScene.Control<Button>(te, "restore"));
        Assert.Equal(Pixels(def), Pixels(tex));
        Click(te.pasteButton);
        Assert.Equal(3, tex.GetPixel(7, 7));
        // Reverse clears every drawn pixel; a second one brings back the shape's own.
        Click(te.reverseButton);
        Assert.All(Pixels(tex), c => Assert.Equal(0, c));
        Click(te.reverseButton);
        Assert.Equal(Pixels(def), Pixels(tex));

        // Direct mode draws the picker's colour; a swatch gives its real colour.
        te.mode.value = 1;
        Click(te.selectedColor);
        Assert.Equal((TextureData.Format.Direct, true), (tex.format, te.picker.gameObject.activeSelf));
        te.picker.Color32 = new Color32(255, 0, 0, 255);
        Draw(te, 0, 0);
        te.colorButtons[2].onClick.Invoke();
        Draw(te, 1, 0);
        Assert.Equal((unchecked((int)0xFFFF0000), Real(2)), (tex.GetPixel(0, 7), tex.GetPixel(1, 7)));
        Assert.Equal(new Color32(255, 0, 0, 230), te.img.sprite.texture.GetPixels32()[56]);

        // Scrolling zooms by a tenth; the grid's cells follow.
        float w = te.container.sizeDelta.x;
        EventSystem.PointerTarget = te.grid.gameObject;
        Input.SetAxis("Mouse ScrollWheel", 0.1f);
        Player.Step();
        EventSystem.PointerTarget = null;
        Assert.Equal(w * 1.1f, te.container.sizeDelta.x, 3);
        var shown = te.img.sprite;
        Draw(te, 2, 0);
        Assert.Equal(Real(2), tex.GetPixel(2, 7));
        // The redraw destroys the sprite and texture it replaces.
        Assert.True(shown == null && shown.texture == null);

        var drawn = Pixels(tex);
        Frames(() => Click(ed.adjustButton));
        Assert.Equal(drawn, Pixels(FM.SelectedShape3D.tex));
    }
}
