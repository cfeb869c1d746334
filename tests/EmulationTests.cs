/*
 * Drives the emulator through the UI menu in a freshly loaded test scene and checks the engine's
 * state, frame counts, files and log lines. The constructor loads the scene and Dispose closes the
 * player, so each test starts from its own scene. Open issues a menu command, then polls until the
 * engine runs the expected ROM name past its second frame. FramesDuring and Rate count the engine
 * frames that pass while the player steps a number of frames. Several tests change
 * SettingManager.Ins values, which outlive the scene, and set them back before ending.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Nes3D;
using Nes3D.Engine3D;
using UnityEngine;
using Xunit;

/// <summary>
/// The emulator's commands from the menu on the UI panel, in the scene the player builds.
/// </summary>
public class EmulationTests : IDisposable
{
    static Emulator Emu { get { return Emulator.Ins; } }
    static Engine Engine { get { return Engine.Ins; } }

    public EmulationTests()
    {
        TestScene.Load();
    }

    public void Dispose()
    {
        Player.Close();
    }

    /// <summary>Opens a file from the menu and waits until its game runs under romName.</summary>
    static void Open(string path, string romName)
    {
        TestScene.Menu("Open", path);
        // Requiring frameCounter above 2 makes sure the new game has really started, not just that
        // the name has been set.
        Assert.True(TestScene.WaitUntil(() => Engine.IsRunning && Engine.RomName == romName && Engine.frameCounter > 2));
    }

    /// <summary>Frames the engine runs while the player steps the given frames.</summary>
    static int FramesDuring(int frames)
    {
        int start = Engine.frameCounter;
        Player.Step(frames);
        // The short sleep gives the engine time to finish frames the steps started before the
        // counter is read again.
        Thread.Sleep(50);
        return Engine.frameCounter - start;
    }

    /// <summary>Whether the frame on show holds the first CHR tile of rom.</summary>
    static bool Shows(string rom)
    {
        // The offset skips the 16-byte header and one 16 KB program bank, so the eight bytes read
        // are the first tile's low bit plane, assuming the ROM has a single program bank.
        long low = BitConverter.ToInt64(File.ReadAllBytes(rom), 16 + 16384);
        return FrameManager.Ins.OnlineFrame.tiles.Any(t => t.data.low == low);
    }

    /// <summary>Frames a second the engine runs while the player steps the given frames.</summary>
    static double Rate(int frames)
    {
        var clock = Stopwatch.StartNew();
        // The rate counts frames over wall-clock time: 60 frames in one second gives 60.
        return FramesDuring(frames) / clock.Elapsed.TotalSeconds;
    }

    [Fact]
    public void PausePlayAndSteppingWhilePaused()
    {
        Open(TestScene.Rom("pause.nes"), "pause.nes");
        TestScene.Menu("Pause");
        Assert.True(TestScene.WaitUntil(() => Engine.IsPaused));
        // While paused, ten player steps run no engine frame at all.
        Assert.Equal(0, FramesDuring(10));

        Emu.RunFrame(3);
        // RunFrame(3) runs exactly three frames, even though the player steps five.
        Assert.Equal(3, FramesDuring(5));

        TestScene.Menu("Play");
        Assert.True(TestScene.WaitUntil(() => Engine.IsRunning));
        // The range is a tolerance around 60 frames a second.
        Assert.InRange(Rate(60), 45, 75);

        TestScene.Menu("TogglePlayPause");
        Assert.True(TestScene.WaitUntil(() => Engine.IsPaused));
        TestScene.Menu("TogglePlayPause");
        Assert.True(TestScene.WaitUntil(() => Engine.IsRunning));
    }

    [Fact]
    public void ResetStartsTheGameAgain()
    {
        Open(TestScene.Rom("reset.nes"), "reset.nes");
        Assert.True(TestScene.WaitUntil(() => Engine.frameCounter > 30));
        TestScene.Menu("Reset");
        Assert.True(TestScene.WaitUntil(() => Engine.frameCounter < 10));
        Assert.True(Engine.IsRunning);
    }

    [Fact]
    public void GameSpeedSettingChangesEngineSpeed()
    {
        Open(TestScene.Rom("speed.nes"), "speed.nes");
        SettingManager.Ins.GameSpeed = 4;
        // The setting is passed straight through to Engine.Speed.
        Assert.Equal(4, Engine.Speed);
        // Each speed step adds 7.5 frames a second: 90 Hz.
        Assert.InRange(Rate(120), 75, 105);
        SettingManager.Ins.GameSpeed = 0;
        Assert.Equal(0, Engine.Speed);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TimeAwayIsNotCaughtUp(bool focus)
    {
        Open(TestScene.Rom("away.nes"), "away.nes");
        // Away: no frame is stepped for half a second, then the program comes back.
        if (focus) PlayerLoop.SendFocus(false); else PlayerLoop.SendPause(true);
        Thread.Sleep(500);
        if (focus) PlayerLoop.SendFocus(true); else PlayerLoop.SendPause(false);
        // Three stepped frames should run a handful of engine frames, not the thirty or so that
        // half a second away would owe at 60 Hz.
        Assert.InRange(FramesDuring(3), 1, 6);
    }

    [Fact]
    public void OpensARomInsideAZip()
    {
        Open(TestScene.Rom("zipped.zip"), "game.nes");
    }

    [Fact]
    public void SavedStateRestoresGameAndRomName()
    {
        var first = TestScene.Rom("first.nes", seed: 1);
        Open(first, "first.nes");
        // A state that can't be written shows the error, and the engine goes on to the next command.
        TestScene.Menu("SaveState", Path.Combine(TestScene.Home, "missing", "state.txt"));
        Assert.True(TestScene.WaitUntil(() => TestScene.Logged("MsgBox: Error: Could not find a part of the path")));
        var state = Path.Combine(TestScene.Home, "state.txt");
        TestScene.Menu("SaveState", state);
        // The engine saves with the extension changed, so state.txt ends up as state.sav.
        state = Path.ChangeExtension(state, "sav");
        // The engine drops a command set while it saves a state, so the next waits for the save.
        Assert.True(TestScene.WaitUntil(() => Engine.RomPath == state && File.Exists(state)));
        Player.Step();

        var other = TestScene.Rom("second.nes", seed: 9);
        Open(other, "second.nes");
        // Opening a .sav through the ordinary Open command restores the saved game and its ROM
        // name in place of second.nes.
        TestScene.Menu("Open", state);
        Assert.True(TestScene.WaitUntil(() => Engine.RomName == "first.nes" && Engine.IsRunning && Shows(first)));
        Assert.True(TestScene.WaitUntil(() => TestScene.Logged("Analytics: Load Save name=first.nes")));

        Open(other, "second.nes");
        TestScene.Menu("LoadState", state);
        Assert.True(TestScene.WaitUntil(() => Engine.RomName == "first.nes" && Engine.IsRunning && Shows(first)));
    }

    [Fact]
    public void QuickSaveAndQuickLoad()
    {
        var quick = Path.Combine(Info.Ins.PathQuickSav, "quick.sav");
        // The file is deleted so that the first QuickLoad is sure to find nothing.
        File.Delete(quick);
        Open(TestScene.Rom("quick.nes"), "quick.nes");
        TestScene.Menu("QuickLoad");
        Assert.True(TestScene.WaitUntil(() => TestScene.Logged("MsgBox: Error: quick.sav not found")));
        // The error stays until its OK is clicked.
        var box = Nes3D.UI.UIController.Ins.msgBox;
        // Two hundred steps check that the box does not close on a timer.
        Player.Step(200);
        Assert.True(box.activeSelf);
        TestScene.Click(TestScene.Control<UnityEngine.UI.Button>(box.transform, "OK"));
        Assert.False(box.activeSelf);

        TestScene.Menu("QuickSave");
        Assert.True(TestScene.WaitUntil(() => File.Exists(quick)));
        Open(TestScene.Rom("other.nes"), "other.nes");
        TestScene.Menu("QuickLoad");
        Assert.True(TestScene.WaitUntil(() => Engine.RomName == "quick.nes" && Engine.IsRunning));
    }

    [Fact]
    public void QuitSavesTheSettingsThenQuits()
    {
        var settings = Path.Combine(Application.persistentDataPath, "settings.dat");
        // The file is deleted so that the existence check proves Quit wrote it.
        File.Delete(settings);
        SettingManager.Ins.Volume = 0.25f;
        TestScene.Menu("Quit");
        Assert.True(TestScene.WaitUntil(() => Application.HasQuit));
        Assert.True(File.Exists(settings));
        // Reading the file back shows that the 0.25 volume was really stored.
        SettingManager.Ins.Load();
        Assert.Equal(0.25f, SettingManager.Ins.Volume);
        File.Delete(settings);
    }

    [Fact]
    public void SpeakerSoundsWhileAButtonIsHeldAtTheVolume()
    {
        Open(TestScene.Rom("sound.nes"), "sound.nes");
        var samples = new float[1024];
        Func<float> loudest = () =>
        {
            AudioListener.GetOutputData(samples, 0);
            return samples.Max(Math.Abs);
        };
        SettingManager.Ins.Volume = 0.5f;
        try
        {
            // The output is silent before the button is held.
            Assert.Equal(0, loudest());
            Input.SetKey(KeyCode.X, true);
            Assert.True(TestScene.WaitUntil(() => loudest() > 0));
            // At volume 0.5 the peak is expected to be 0.125, to three decimals: a quarter of the
            // volume setting.
            Assert.Equal(0.125f, loudest(), 3);
            Input.SetKey(KeyCode.X, false);
            Assert.True(TestScene.WaitUntil(() => loudest() == 0));
        }
        finally
        {
            // The finally block releases the key and restores full volume even when an assertion
            // fails, because the settings singleton outlives this test.
            Input.SetKey(KeyCode.X, false);
            SettingManager.Ins.Volume = 1;
        }
    }
}
