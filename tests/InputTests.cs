/*
 * Tests both players' pads by setting simulated keys on Input and attaching InControl devices
 * through InputManager, then stepping the player's frames. The constructor loads a fresh scene,
 * and Dispose closes it and deletes the saved bindings. Player 0 starts with keyboard defaults and
 * player 1 with controller defaults only. Attached devices go to free players in the order they
 * arrive.
 */
using System;
using System.IO;
using InControl;
using Nes3D;
using UnityEngine;
using Xunit;
using Id = Nes3D.Gamepads.ActionIdent;

/// <summary>
/// The two players' pads and remapping, from key presses and controllers given through
/// the stand-ins, in the scene the player builds.
/// </summary>
public class InputTests : IDisposable
{
    static Gamepads Pads { get { return Gamepads.Ins; } }

    public InputTests()
    {
        // Every test starts from a newly loaded scene.
        TestScene.Load();
    }

    public void Dispose()
    {
        Player.Close();
        // Closing saves the bindings; dropping them gives the next scene the defaults again.
        PlayerPrefs.DeleteKey("Gamepad0 Binding");
        PlayerPrefs.DeleteKey("Gamepad1 Binding");
        PlayerPrefs.Save();
    }

    static void Hold(params KeyCode[] keys)
    {
        foreach (var key in keys)
            Input.SetKey(key, true);
        // The keys are set first, then two frames run so the pads read the change before any
        // assertion.
        Player.Step(2);
    }

    static void Release(params KeyCode[] keys)
    {
        foreach (var key in keys)
            Input.SetKey(key, false);
        Player.Step(2);
    }

    static void Tap(KeyCode key)
    {
        Hold(key);
        Release(key);
    }

    static InputDevice Attach(string name)
    {
        var device = new InputDevice(name);
        InputManager.AttachDevice(device);
        // One step lets Gamepads hand the new device to a free player.
        Player.Step();
        return device;
    }

    [Fact]
    public void DefaultKeysAndControllersMakeStateBits()
    {
        Hold(KeyCode.X, KeyCode.Return, KeyCode.RightArrow);
        // X, Return and Right Arrow give bits 1, 8 and 128, which is 137.
        Assert.Equal(1 | 8 | 128, Pads.State);

        // postProcess filters only the reported State; RawState still holds every pressed bit.
        Pads[0].postProcess = s => s & ~8;
        Assert.Equal(1 | 128, Pads.State);
        Assert.Equal(1 | 8 | 128, Pads[0].RawState);

        // Player 1 has only controller defaults: its A, held with player 0's A, stays held; its Up adds.
        Attach("Pad 1");
        var pad = Attach("Pad 2");
        pad.SetControl(InputControlType.Action1, 1);
        pad.SetControl(InputControlType.DPadUp, 1);
        Player.Step(2);
        Assert.Equal(1 | 16, Pads[1].State);
        // State combines both players: player 1's A and Up (1 and 16) join player 0's bits 1 and
        // 128, and player 0's bit 8 stays masked.
        Assert.Equal(1 | 128 | 16, Pads.State);
    }

    [Fact]
    public void GetInputMovesTheCoresSprite()
    {
        Emulator.Ins.Open(TestScene.Rom("pad.nes"));
        Assert.True(TestScene.WaitUntil(() => Emulator.Ins.engine != null && Emulator.Ins.engine.IsRunning, 300));

        int x = -1;
        // Records the x of the last sprite tile in each frame, then forwards to the converter so
        // frames are still built.
        Emulator.Ins.engine.core.SetRenderVideoCallback((tiles, count, palette) =>
        {
            for (int i = 0; i < count; ++i)
                if (!tiles[i].isBg)
                    x = tiles[i].x;
            Nes3D.Engine3D.Converter.RenderVideoCallback(tiles, count, palette);
        });
        Assert.True(TestScene.WaitUntil(() => x >= 0, 120));
        int start = x;
        Hold(KeyCode.RightArrow);
        Assert.True(TestScene.WaitUntil(() => x >= start + 10, 120));
        Release(KeyCode.RightArrow);
        int stop = x;
        Player.Step(10);
        // Once released, the sprite drifts at most 3 more pixels over 10 steps.
        Assert.InRange(x, stop, stop + 3);

        // Player 2's pad reaches the game too.
        Attach("Pad 1");
        Attach("Pad 2").SetControl(InputControlType.DPadRight, 1);
        Assert.True(TestScene.WaitUntil(() => x >= stop + 10, 120));
    }

    [Fact]
    public void ListenTakesTheNextKeyAndControllersOnlyWithADevice()
    {
        int a = (int)Id.A, b = (int)Id.B;
        // The arguments are player 0, binding type 0 (keyboard) and action A; type 1 is the
        // controller.
        Pads.Listen(0, 0, a);
        Tap(KeyCode.C);
        Assert.Equal("C", Pads[0].GetBindingTexts(0)[a]);
        Hold(KeyCode.X);
        // After rebinding A to C, X no longer presses A.
        Assert.False(Pads.APressed);
        Release(KeyCode.X);
        Hold(KeyCode.C);
        Assert.True(Pads.APressed);
        Release(KeyCode.C);

        // Player 1 has no controller yet, so nothing listens and its binding stays.
        Pads.Listen(1, 1, b);
        Assert.Null(Pads[1].listenWithAction);
        Assert.Equal("Action 3", Pads[1].GetBindingTexts(1)[b]);

        Attach("Pad 1");
        var pad = Attach("Pad 2");
        // With a device attached, the next control pressed becomes B's binding and listening ends.
        Pads.Listen(1, 1, b);
        pad.SetControl(InputControlType.Action4, 1);
        Player.Step(2);
        Assert.Null(Pads[1].listenWithAction);
        Assert.Equal("Action 4", Pads[1].GetBindingTexts(1)[b]);
        Assert.True(Pads[1].BPressed);
    }

    [Fact]
    public void StopListenBindsNothing()
    {
        int a = (int)Id.A;
        Pads.Listen(0, 0, a);
        Pads.StopListen();
        // Listen had already dropped A's old key, so after stopping, A has no key at all.
        Tap(KeyCode.C);
        Assert.Null(Pads[0].listenWithAction);
        Assert.Equal("", Pads[0].GetBindingTexts(0)[a]);
    }

    [Fact]
    public void ClearBindingRemovesOnlyThatType()
    {
        int left = (int)Id.Left;
        // Only the keyboard binding is cleared; Left keeps its controller binding.
        Pads[0].ClearBinding(0, left);
        Assert.Equal("", Pads[0].GetBindingTexts(0)[left]);
        Assert.Equal("DPad Left", Pads[0].GetBindingTexts(1)[left]);
        Hold(KeyCode.LeftArrow);
        Assert.False(Pads.LeftPressed);
    }

    [Fact]
    public void BindingTextsNameTheDefaults()
    {
        // Keyboard defaults in action order. Clone compares a copy of the returned array.
        Assert.Equal(new[] { "Left Arrow", "Right Arrow", "Up Arrow", "Down Arrow", "X", "Z", "Space", "Return",
            "F7", "F8", "F9", "F10", "-", "=" }, (string[])Pads[0].GetBindingTexts(0).Clone());
        Assert.All(Pads[1].GetBindingTexts(0), text => Assert.Equal("", text));
        Assert.Equal("Action 1", Pads[1].GetBindingTexts(1)[(int)Id.A]);
        Assert.Equal("Right Trigger", Pads[1].GetBindingTexts(1)[(int)Id.RotUp]);
    }

    [Fact]
    public void RemappedKeySurvivesARestart()
    {
        int a = (int)Id.A;
        Pads.Listen(0, 0, a);
        Tap(KeyCode.C);
        Player.Close();
        // Closing the player writes the bindings to the prefs file.
        Assert.Contains("Gamepad0 Binding", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));

        Player.Load();
        Assert.Equal("C", Pads[0].GetBindingTexts(0)[a]);
        Hold(KeyCode.C);
        Assert.True(Pads.APressed);
    }

    [Fact]
    public void ControllersGoToFreePlayersAndDetachFreesThem()
    {
        var pad1 = Attach("Pad 1");
        var pad2 = Attach("Pad 2");
        Assert.Same(pad1, Pads[0].Device);
        Assert.Same(pad2, Pads[1].Device);

        InputManager.DetachDevice(pad1);
        Player.Step();
        // A detached device leaves InputDevice.Null on its player, and the next device attached
        // fills that free slot.
        Assert.Same(InputDevice.Null, Pads[0].Device);
        Assert.Same(pad2, Pads[1].Device);

        var pad3 = Attach("Pad 3");
        Assert.Same(pad3, Pads[0].Device);
    }

    [Fact]
    public void RotAndZoomTurnTheCamera()
    {
        // Past the camera's start-up reset.
        Player.Step(60);
        var cam = CameraControl.Ins;
        float y = cam.Rot.y, x = cam.Rot.x, distance = cam.Distance;
        // F7 turns the camera's yaw down and Minus brings the camera closer.
        Hold(KeyCode.F7, KeyCode.Minus);
        Player.Step(20);
        Assert.True(cam.Rot.y < y - 3);
        Assert.True(cam.Distance < distance - 10);
        Release(KeyCode.F7, KeyCode.Minus);

        // RotUp's trigger counts only past 0.6.
        var pad = Attach("Pad");
        pad.SetControl(InputControlType.RightTrigger, 0.5f);
        Player.Step(20);
        Assert.Equal(x, cam.Rot.x);
        pad.SetControl(InputControlType.RightTrigger, 0.9f);
        Player.Step(20);
        Assert.True(cam.Rot.x > x + 3);
    }

    [Fact]
    public void DirectionsTiltTheView()
    {
        bool tilting = SettingManager.Ins.Tilting;
        try
        {
            SettingManager.Ins.Tilting = true;
            Player.Step(2);
            // The view tilts: the shapes Video3D shows.
            var tran = GameObject.Find("Shapes").transform;

            Hold(KeyCode.UpArrow, KeyCode.LeftArrow);
            Player.Step(20);
            // Each held frame restarts the 0.2 s tilt toward (1.5, 1.5, 0) from where it is.
            Assert.InRange(tran.eulerAngles.x, 1.2f, 1.51f);
            Assert.InRange(tran.eulerAngles.y, 1.2f, 1.51f);

            // Released, it eases back to level within the 1 s return.
            Release(KeyCode.UpArrow, KeyCode.LeftArrow);
            Player.Step(80);
            Assert.Equal(0f, Quaternion.Angle(tran.rotation, Quaternion.identity), 2);

            // On the shapes' parent, each held frame's sequence replaces the one before: one runs.
            Hold(KeyCode.UpArrow);
            Player.Step(5);
            // DOComplete returns how many tweens it completed, so exactly one sequence is left on
            // the parent.
            Assert.Equal(1, DG.Tweening.ShortcutExtensions.DOComplete(tran.parent));
            Release(KeyCode.UpArrow);
        }
        finally
        {
            // Tilting is restored here because Dispose does not cover it.
            SettingManager.Ins.Tilting = tilting;
        }
    }
}
