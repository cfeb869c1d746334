/*
 * Drives the settings panel, camera, light, cursor and screen helpers of the loaded scene and
 * checks that each setting reaches the object that reads it. Tests change values either through
 * panel controls or directly on SettingManager.Ins, then call Player.Step so the frame loop
 * applies them before asserting. Keys, mouse, pinch and headset buttons are set directly before
 * stepping. Dispose closes the player and deletes the saved settings file, so every test starts
 * from the defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HedgehogTeam.EasyTouch;
using Nes3D;
using Nes3D.Engine3D;
using Nes3D.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.XR;
using Xunit;

/// <summary>
/// The settings panel, each setting at its reader, and everything that shows the scene,
/// in the scene the player builds.
/// </summary>
public class SettingsViewTests : IDisposable
{
    static SettingManager S { get { return SettingManager.Ins; } }
    /// <summary>
    /// Looked up on every access, so after Player.Load it returns the newly built panel; a test
    /// that reloads must read it again, as the restart test does.
    /// </summary>
    static SettingController Panel { get { return UnityEngine.Object.FindObjectOfType<SettingController>(); } }
    static CameraControl Cam { get { return CameraControl.Ins; } }

    public SettingsViewTests()
    {
        TestScene.Load();
    }

    public void Dispose()
    {
        Player.Close();
        // The next scene starts from the defaults again.
        File.Delete(Path.Combine(Application.persistentDataPath, "settings.dat"));
    }

    static T Field<T>(object owner, string name)
    {
        // Reads an instance field of any visibility by name; GetField returns null for an unknown
        // name, which then throws instead of giving a default.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    static void RunGame(string name, int tiles = 8)
    {
        Emulator.Ins.Open(TestScene.Rom(name, tiles));
        // Waits until the online frame holds at least one shape; tiles is passed on to
        // TestScene.Rom and defaults to 8.
        Assert.True(TestScene.WaitUntil(() => Engine.Ins.IsRunning && FrameManager.Ins.OnlineFrame.shapes.Count > 0));
    }

    [Fact]
    public void PanelChangesTakeEffectAndSurviveARestart()
    {
        var p = Panel;
        p.quality.value = 4;
        p.vSync.value = 2;
        var frameRate = TestScene.Control<UnityEngine.UI.InputField>(p, "frameRate");
        // Two inputs go into each text field: the test expects the valid first value to stay after
        // the invalid second one, and the tolerance field to keep 5 from "-5" while ignoring "x".
        TestScene.Enter(frameRate, "30");
        TestScene.Enter(frameRate, "fast");
        p.gameSpeed.value = 2;
        p.volume.value = 0.5f;
        p.samePalette.isOn = false;
        TestScene.Enter(p.tolerance, "-5");
        TestScene.Enter(p.tolerance, "x");
        p.autoLayering.isOn = false;
        p.tilting.isOn = false;
        p.scanDirection.value = 2;
        // Index 4 of the saved 3D patterns is edited to check that a pattern's name and scale are
        // written and read back.
        S.SavedPattern3D[4].name = "Jump";
        S.SavedPattern3D[4].p3D.scale = new Vector3(2, 0, 1);
        // One step applies all the panel changes before they are checked live.
        Player.Step();

        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal(2, QualitySettings.vSyncCount);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(2, Engine.Ins.Speed);
        Assert.False(UnityEngine.Object.FindObjectOfType<RotEffect>().enabled);

        Player.Close();
        // The engine-wide values are reset by hand before reloading, so the asserts below pass
        // only if start-up applies the saved settings again.
        QualitySettings.SetQualityLevel(0);
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = -1;
        Player.Load();

        Assert.Equal((30, 2f, 0.5f, false, 5, false, false, 2),
            (S.FrameRate, S.GameSpeed, S.Volume, S.SamePalette, S.SpriteTolerance, S.Layer.Auto, S.Tilting, S.ScanDirection));
        Assert.Equal(("Jump", new Vector3(2, 0, 1)), (S.SavedPattern3D[4].name, S.SavedPattern3D[4].p3D.scale));
        Assert.Equal(5, S.SaveAnimPattern3D.Count);
        // Applied again at start, and shown in the new panel.
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal(2, QualitySettings.vSyncCount);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(2, Engine.Ins.Speed);
        Assert.False(UnityEngine.Object.FindObjectOfType<RotEffect>().enabled);
        p = Panel;
        // The panel shows the tolerance as text, so 5 comes back as "5".
        Assert.Equal((4, 2, 2f, 0.5f, false, "5", false, false, 2),
            (p.quality.value, p.vSync.value, p.gameSpeed.value, p.volume.value, p.samePalette.isOn,
             p.tolerance.text, p.autoLayering.isOn, p.tilting.isOn, p.scanDirection.value));
    }

    [Fact]
    public void ASettingChangedElsewhereShowsWithoutWritingBack()
    {
        var p = Panel;
        int writes = 0;
        // Counts any change event from the four controls; the panel must show setting values
        // without raising onValueChanged, or a display update would be written back as a new
        // setting.
        p.volume.onValueChanged.AddListener(v => writes++);
        p.tilting.onValueChanged.AddListener(v => writes++);
        p.tolerance.onValueChanged.AddListener(v => writes++);
        p.vrMode.onValueChanged.AddListener(v => writes++);

        S.Volume = 0.25f;
        S.Tilting = false;
        S.SpriteTolerance = 7;
        S.VrMode = 2;
        Player.Step();

        Assert.Equal((0.25f, false, "7", 2), (p.volume.value, p.tilting.isOn, p.tolerance.text, p.vrMode.value));
        Assert.Equal(0, writes);
        // Sets the VR mode back to 0 before the test ends.
        S.VrMode = 0;
    }

    [Fact]
    public void LightFollowsTheLightSettings()
    {
        var light = Emulator.Ins.lightControl.lighting;
        S.Light.Intensity = 2;
        S.Light.Color = new Color(1, 0, 0, 1);
        // Direction is set as a point offset from the light's position; the test expects the light
        // to face along that offset (0, -1, 1) to within half a degree.
        S.Light.Direction = light.transform.position + new Vector3(0, -1, 1);
        Player.Step();
        Assert.Equal(2, light.intensity);
        Assert.Equal(new Color(1, 0, 0, 1), light.color);
        Assert.True(Vector3.Angle(light.transform.forward, new Vector3(0, -1, 1)) < 0.5f);

        // A negative intensity turns the light off.
        S.Light.Intensity = -1;
        Player.Step();
        Assert.Equal(0, light.intensity);
    }

    [Fact]
    public void VrModeLoadsTheHeadsetAndResetsTheView()
    {
        // recenterCount is read before the mode change, so any later increase shows the view was
        // reset.
        Player.Step(60);
        int recentered = InputTracking.recenterCount;
        Panel.vrMode.value = 1;
        Assert.True(TestScene.WaitUntil(() => InputTracking.recenterCount > recentered, 60));
        Assert.Equal("Oculus", XRSettings.loadedDeviceName);
        Assert.True(XRSettings.enabled);
        // The view is nearer with a headset.
        Assert.Equal(120 * Video3D.Ins.SceneScale, Cam.Distance, 3);

        Panel.vrMode.value = 0;
        Player.Step(60);
        Assert.Equal("", XRSettings.loadedDeviceName);
        Assert.Equal(70, Camera.main.fieldOfView);
        // Leaving VR unloads the device, leaving an empty name, and restores a field of view of 70
        // and the longer distance.
        Assert.Equal(200 * Video3D.Ins.SceneScale, Cam.Distance, 3);
    }

    [Fact]
    public void WheelSwipePinchAndResetMoveTheCamera()
    {
        Player.Step(60);
        float d = Cam.Distance;
        Input.SetAxis("Mouse ScrollWheel", 0.1f);
        Player.Step();
        // A wheel value of 0.1 over one step is expected to shorten Distance by 2000/60 × 0.1 ×
        // SceneScale; with SceneScale 1 that is about 3.33 units.
        Assert.Equal(d - 2000f / 60 * 0.1f * Video3D.Ins.SceneScale, Cam.Distance, 2);

        // Not while the pointer is over the panel.
        d = Cam.Distance;
        EventSystem.PointerOverUI = true;
        Input.SetAxis("Mouse ScrollWheel", 0.1f);
        Player.Step();
        // PointerOverUI is cleared right after the step so later input in this test reaches the
        // camera again.
        EventSystem.PointerOverUI = false;
        Assert.Equal(d, Cam.Distance);

        EasyTouch.Pinch(60);
        Player.Step();
        // The pinch is expected to lengthen Distance by 0.7 from the value recorded before the
        // blocked wheel step.
        Assert.Equal(d + 0.7f, Cam.Distance, 3);

        var rot = Cam.Rot.content;
        Input.mousePosition = new Vector3(100, 100, 0);
        Input.SetMouseButton(0, true);
        Player.Step();
        // The drag moves the mouse by (+10, -5); the expected rotation change (5, 10, 0) puts the
        // vertical move, negated, on x and the horizontal move on y.
        Input.mousePosition = new Vector3(110, 95, 0);
        Player.Step();
        Input.SetMouseButton(0, false);
        Assert.Equal(rot + new Vector3(5, 10, 0), Cam.Rot.content);
        // The camera looks along its rotation from Distance before the target.
        var cam = Cam.transform;
        Assert.True((cam.position + cam.forward * Cam.Distance - Cam.Target).magnitude < 0.01f);

        TestScene.Menu("ResetView");
        // ResetView is expected to restore the rotation (0.81, 0.81, 0) and a distance of 200 ×
        // SceneScale.
        Assert.Equal(new Vector3(0.81f, 0.81f, 0), Cam.Rot.content);
        Assert.Equal(200 * Video3D.Ins.SceneScale, Cam.Distance, 3);
    }

    [Fact]
    public void FirstPersonFollowsTheSpriteShowsTheMapAndFadesWhatHidesIt()
    {
        // Backgrounds in front of the sprites hide them from the camera.
        S.Layer[ZLayer.Background].Offset = -50;
        // The offset is set before the ROM opens so the shapes are built with it; this ROM is
        // generated with 512 tiles.
        RunGame("fpv.nes", 512);
        Player.Step(60);
        var map = Field<GameObject>(Cam, "mapImage");
        // The map stays hidden until the camera is in first-person view.
        Assert.False(map.activeSelf);

        // Takes the first shape that is not a background as the sprite to follow.
        Cam.SetFPV(FrameManager.Ins.OnlineFrame.shapes.First(s => !s.bg));
        Player.Step();
        Assert.True(Cam.IsFPV);
        Assert.True(map.activeSelf && Field<Camera>(Cam, "mapCam").gameObject.activeSelf);
        S.MapEnable = false;
        Player.Step();
        Assert.False(map.activeSelf);

        float x = Cam.Target.x;
        Input.SetKey(KeyCode.RightArrow, true);
        // Holding right for 30 steps moves the sprite; the target is expected to follow by more
        // than 10 units while FpvShape still refers to the same first sprite shape.
        Player.Step(30);
        Input.SetKey(KeyCode.RightArrow, false);
        Assert.True(Cam.Target.x > x + 10);
        Assert.Same(Cam.FpvShape, FrameManager.Ins.OnlineFrame.shapes.First(s => !s.bg));

        // Tiles drawn with tranMal are the faded ones; only background tiles may be among them.
        var faded = GameObject.Find("Shapes").GetComponentsInChildren<TileObject>()
            .Where(t => t.GetComponent<MeshRenderer>().sharedMaterial == Video3D.Ins.tranMal).ToList();
        Assert.NotEmpty(faded);
        Assert.All(faded, t => Assert.True(t.shape.bg));

        // ToggleMode switches from first-person to third-person view.
        TestScene.Menu("ToggleMode");
        Assert.True(Cam.IsTPV);
    }

    [Fact]
    public void CursorFollowsTheMouseAndHidesWhenStillWhileTheGameRuns()
    {
        var cm = CursorManager.Ins;
        Input.mousePosition = new Vector3(300, 200, 0);
        // With no game running, 200 still steps must not hide the cursor.
        Player.Step(200);
        // Stopped: it stays.
        Assert.True(cm.cursor.activeSelf);

        RunGame("cursor.nes");
        Input.mousePosition = new Vector3(600, 500, 0);
        Player.Step();
        Assert.True(cm.cursor.activeSelf && cm.panelTrigger.activeSelf);
        // pos follows the mouse in x and y to within half a pixel, its own z left out of the
        // comparison.
        Assert.True((cm.pos - new Vector3(600, 500, cm.pos.z)).magnitude < 0.5f);
        Player.Step(110);
        Assert.True(cm.cursor.activeSelf);
        Player.Step(15);
        // The cursor is still shown after 111 still steps and hidden by 126, so hiding falls in
        // that range, and both objects hide together.
        Assert.False(cm.cursor.activeSelf || cm.panelTrigger.activeSelf);

        Input.mousePosition = new Vector3(610, 500, 0);
        // A move of 10 pixels is enough to show both again.
        Player.Step();
        Assert.True(cm.cursor.activeSelf && cm.panelTrigger.activeSelf);
    }

    [Fact]
    public void ScreenResolutionAndHeadsetHelpers()
    {
        bool full = Screen.fullScreen;
        TestScene.Menu("ToggleScreen");
        Assert.Equal(!full, Screen.fullScreen);
        // The window resized by the user, then fitted to 10:9 at most 1080 high.
        Screen.SetResolution(1000, 720, full);
        TestScene.Menu("AdjustResolution");
        // 720 high allows 720 × 10 / 9 = 800 wide, so the 1000-wide window narrows to 800.
        Assert.Equal((800, 720), (Screen.width, Screen.height));
        Screen.SetResolution(2400, 2000, full);
        TestScene.Menu("AdjustResolution");
        // 2000 high is capped at 1080, and 1080 × 10 / 9 = 1200 wide.
        Assert.Equal((1200, 1080), (Screen.width, Screen.height));

        // The headset remote recenters once per press.
        int n = OVRManager.display.RecenterCount;
        OVRInput.SetButton(OVRInput.RawButton.Y, true);
        Player.Step(5);
        OVRInput.SetButton(OVRInput.RawButton.Y, false);
        // The button was held over five steps, yet RecenterCount rose by one, so a held press
        // counts once.
        Assert.Equal(n + 1, OVRManager.display.RecenterCount);

        // The wait cursor turns 60 degrees a second.
        var wait = UnityEngine.Object.FindObjectOfType<OVRWaitCursor>().transform;
        float z = wait.eulerAngles.z;
        Player.Step(30);
        // The cursor turns towards lower z: 30 steps are expected to take 30 degrees off, and
        // adding 360 before the modulo keeps the expected angle within 0 to 360 when z starts
        // below 30.
        Assert.Equal((z - 30 + 360) % 360, wait.eulerAngles.z, 1);
    }
}
