/*
 * Runs Lua chunks in an xLua environment against the live engine objects and checks that what
 * scripts read, create, subscribe to or fail on matches the C# side. Each test gets a fresh LuaEnv
 * and a freshly loaded test scene, and Dispose frees the environment and closes the player so no
 * state carries over. Tests that need a running game first open a generated ROM through RunRom. A
 * chunk's return values arrive as an object array in return order. The last test starts the built
 * program as a separate process to check its command-line Lua option.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Nes3D;
using Nes3D.Engine3D;
using UnityEngine;
using XLua;
using Xunit;

/// <summary>
/// Lua scripts reaching the program's classes through the generated wraps, run on the live
/// objects of the scene the player builds; results come back as the chunk's return values.
/// </summary>
public class LuaTests : IDisposable
{
    /// <summary>
    /// One Lua state per test instance; globals set by a chunk, such as tracked and onTracked in
    /// the subscription test, stay readable by later DoString calls until Dispose.
    /// </summary>
    readonly LuaEnv env = new LuaEnv();

    public LuaTests()
    {
        TestScene.Load();
    }

    public void Dispose()
    {
        env.Dispose();
        Player.Close();
    }

    static void RunRom(string name)
    {
        Emulator.Ins.Open(TestScene.Rom(name));
        // Waits until the engine runs this very ROM and has built at least one shape, so chunks
        // that index shapes never meet an empty frame manager.
        Assert.True(TestScene.WaitUntil(() => Engine.Ins.IsRunning && Engine.Ins.RomName == name && FrameManager.Ins.shapeCount > 0));
    }

    [Fact]
    public void ScriptReadsRomNameAndPadState()
    {
        RunRom("lua.nes");
        Input.SetKey(KeyCode.RightArrow, true);
        try
        {
            // Stepping after setting the key lets the input reach the pad state before the chunk
            // reads it; the finally block releases the key even when an assert fails.
            Player.Step(2);
            // Lua integers come back as long, which is why the pad state is compared with 128L and
            // counts elsewhere are cast to long.
            var r = env.DoString("return CS.Nes3D.Info.Ins.RomName, CS.Nes3D.Gamepads.Ins.State");
            Assert.Equal("lua.nes", r[0]);
            Assert.Equal(128L, r[1]);
        }
        finally
        {
            Input.SetKey(KeyCode.RightArrow, false);
        }
    }

    [Fact]
    public void ScriptReadsAGamepadsBindingTexts()
    {
        // No ROM is opened, so pad 0's binding texts must exist as soon as the scene loads; the C#
        // array keeps zero-based indexing in Lua, texts[0] being the first element.
        var r = env.DoString(@"
            local texts = CS.Nes3D.Gamepads.Ins[0]:GetBindingTexts(0)
            return texts.Length, texts[0], texts[1]");
        var expected = Gamepads.Ins[0].GetBindingTexts(0);
        Assert.Equal((long)expected.Length, r[0]);
        Assert.Equal(expected[0], r[1]);
        Assert.Equal(expected[1], r[2]);
        // Guards against a pass where both sides give an empty first text.
        Assert.False(string.IsNullOrEmpty(expected[0]));
    }

    [Fact]
    public void ScriptReadsShapeCountAndShapes()
    {
        RunRom("shapes.nes");
        // Also asks for one index past the last shape; the test expects nil there, returned as
        // null, rather than an error, while index 0 returns the very same object as the C# call.
        var r = env.DoString(@"
            local fm = CS.Nes3D.Engine3D.FrameManager.Ins
            local last = fm:GetShape(fm.shapeCount - 1)
            return fm.shapeCount, fm:GetShape(0), last.sizeZ, fm:GetShape(fm.shapeCount)");
        var fm = FrameManager.Ins;
        Assert.Equal((long)fm.shapeCount, r[0]);
        Assert.Same(fm.GetShape(0), r[1]);
        Assert.Equal((long)fm.GetShape(fm.shapeCount - 1).sizeZ, r[2]);
        Assert.Null(r[3]);
    }

    static int Handlers()
    {
        // The event's backing delegate is private, so reflection reads it; a null field means no
        // subscribers and counts as 0.
        var field = typeof(FrameManager).GetField("onNewPatternTracked", BindingFlags.NonPublic | BindingFlags.Instance);
        return ((Delegate)field.GetValue(FrameManager.Ins))?.GetInvocationList().Length ?? 0;
    }

    [Fact]
    public void ScriptSubscribesToNewTrackedPatterns()
    {
        RunRom("track.nes");
        int before = Handlers();
        // Calling the event member with '+' and a function adds a handler. fm and onTracked are
        // globals so the later '-' call can pass the identical function, which lets the removal
        // find it. Starting the tracker on the first shape makes the event fire.
        env.DoString(@"
            fm = CS.Nes3D.Engine3D.FrameManager.Ins
            tracked = 0
            onTracked = function() tracked = tracked + 1 end
            fm:onNewPatternTracked('+', onTracked)
            fm.tracker:Start(fm:GetShape(0).shape)");
        Assert.Equal(before + 1, Handlers());
        // Polls the Lua global until the handler has run at least once, with a limit of 60.
        Assert.True(TestScene.WaitUntil(() => (long)env.DoString("return tracked")[0] > 0, 60));

        // "-" with the same function removes the handler again.
        env.DoString("fm:onNewPatternTracked('-', onTracked)");
        Assert.Equal(before, Handlers());
    }

    [Fact]
    public void ScriptCreatesAndSetsSettingObjects()
    {
        // Builds setting objects from Lua: a Vector3 through its constructor, a Color from a table
        // of r, g, b, a fields, and enum values through their CS paths. layers[1] reads back the
        // entry written through ZLayer.Sprite, so the test expects the integer 1 to reach that
        // same entry.
        var r = env.DoString(@"
            local light = CS.Nes3D.SettingManager.LightConfig()
            light.Direction = CS.UnityEngine.Vector3(1, 2, 3)
            light.Color = { r = 1, g = 0.5, b = 0, a = 1 }
            light.Intensity = 0.25
            local layers = CS.Nes3D.SettingManager.LayerConfig()
            layers.Auto = false
            layers.DefLayer = CS.Nes3D.Engine3D.ZLayer.Far
            layers[CS.Nes3D.Engine3D.ZLayer.Sprite].Offset = 7
            local p = CS.Nes3D.SettingManager.LayerP()
            p.Offset = 2.5
            p.Aligned = CS.Nes3D.Engine3D.Alignment.Back
            return light, layers, p, light.Direction.y, light.Intensity, layers.Auto, layers[1].Offset,
                layers.DefLayer == CS.Nes3D.Engine3D.ZLayer.Far, p.Offset, p.Coef, tostring(p.Aligned)");
        var light = (SettingManager.LightConfig)r[0];
        var layers = (SettingManager.LayerConfig)r[1];
        var p = (SettingManager.LayerP)r[2];
        Assert.Equal(new Vector3(1, 2, 3), light.Direction);
        Assert.Equal(new Color(1, 0.5f, 0, 1), light.Color);
        Assert.Equal(0.25f, light.Intensity);
        Assert.False(layers.Auto);
        Assert.Equal(ZLayer.Far, layers.DefLayer);
        Assert.Equal(7f, layers[ZLayer.Sprite].Offset);
        Assert.Equal(2.5f, p.Offset);
        Assert.Equal(Alignment.Back, p.Aligned);
        // Lua numbers come back as double and booleans as bool, so the tail r[3..] is compared as
        // an object array; p.Coef was never set and is expected at 1.0.
        Assert.Equal(new object[] { 2.0, 0.25, false, 7.0, true, 2.5, 1.0, "Back" }, r[3..]);
    }

    [Fact]
    public void WrongConstructorArgumentsGiveTheWrapsError()
    {
        // Each bad call raises LuaException whose message starts with the wrap's own text: wrong
        // argument count, wrong argument type, and a type without a constructor.
        var e = Assert.Throws<LuaException>(() => env.DoString("local p = CS.Nes3D.SettingManager.LayerP(1)"));
        Assert.StartsWith("invalid arguments to Nes3D.SettingManager.LayerP constructor!", e.Message);
        e = Assert.Throws<LuaException>(() => env.DoString("local g = CS.Nes3D.Gamepad('one')"));
        Assert.StartsWith("invalid arguments to Nes3D.Gamepad constructor!", e.Message);
        e = Assert.Throws<LuaException>(() => env.DoString("local i = CS.Nes3D.Info()"));
        Assert.StartsWith("Nes3D.Info does not have a constructor!", e.Message);
        // The state is still usable after the errors.
        Assert.Equal(3L, env.DoString("return 1 + 2")[0]);
    }

    [Fact]
    public void StartRunsTheLuaFileOnTheRunningGame()
    {
        var dir = Path.Combine(TestScene.Home, "luastart");
        Directory.CreateDirectory(dir);
        var rom = TestScene.Rom(Path.Combine(dir, "game.nes"));
        File.WriteAllText(Path.Combine(dir, "report.lua"), @"
            local pad = CS.Nes3D.Gamepads.Ins[0]
            print('lua: rom ' .. CS.Nes3D.Info.Ins.RomName .. ', left key ' .. pad:GetBindingTexts(0)[0])
            local p = CS.Nes3D.SettingManager.LayerP(1)");

        // The program assembly runs through dotnet with the new directory as working directory,
        // which is where the test later looks for the saved settings file.
        var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in new[] { typeof(Emulator).Assembly.Location, "--r=" + rom, "--lua=report.lua", "--frames=30" })
            psi.ArgumentList.Add(arg);
        using var p = Process.Start(psi);
        // Standard error is drained asynchronously while standard output is read to the end;
        // reading both synchronously could block if the child fills the error pipe.
        var err = p.StandardError.ReadToEndAsync();
        string log = p.StandardOutput.ReadToEnd();
        // Gives the process up to 60 seconds to exit.
        Assert.True(p.WaitForExit(60000));
        // The script's error is logged; the game runs on and quits as usual, saving the settings.
        Assert.Equal(0, p.ExitCode);
        log += err.Result;
        // The script's last line makes a wrong constructor call, so the joined output of both
        // streams must hold both the printed line and the wrap's error.
        Assert.Contains("lua: rom game.nes, left key Left Arrow", log);
        Assert.Contains("invalid arguments to Nes3D.SettingManager.LayerP constructor!", log);
        Assert.True(File.Exists(Path.Combine(dir, "Nes3D_Data", "Persistent", "settings.dat")));
    }
}
