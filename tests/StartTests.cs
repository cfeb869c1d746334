using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Nes3D;
using Nes3D.Engine3D;
using UnityEngine;
using Xunit;

/// <summary>
/// The program started as a user starts it, on ROM files made by hand.
/// </summary>
public class StartTests
{
    /// <summary>Runs the built program in its own folder; returns its exit code and its log.</summary>
    static (int code, string log) Run(string dir, params string[] args)
    {
        var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.ArgumentList.Add(typeof(Emulator).Assembly.Location);
        foreach (var arg in args)
            psi.ArgumentList.Add(arg);
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        string log = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(60000), "the program did not end");
        return (p.ExitCode, log + err.Result);
    }

    static string Folder(string name)
    {
        var dir = Path.Combine(TestScene.Home, name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void StartRunsTheRomAndQuitsSavingTheSettings()
    {
        var dir = Folder("start");
        var rom = TestScene.Rom(Path.Combine(dir, "game.nes"));
        var (code, log) = Run(dir, "--r=" + rom, "--frames=120");

        Assert.Equal(0, code);
        Assert.Contains("Analytics: Start version=2.1.0", log);
        Assert.Contains("Analytics: Load Rom name=game.nes", log);
        Assert.True(File.Exists(Path.Combine(dir, "Nes3D_Data", "Persistent", "settings.dat")));

        // The same start in this process, where the frames can be seen: the first CHR tile's low
        // plane reaches FrameManager's online frame and Video3D's scene objects.
        long low = BitConverter.ToInt64(File.ReadAllBytes(rom), 16 + 16384);
        TestScene.Load();
        try
        {
            Emulator.Ins.Open(rom);
            Assert.True(TestScene.WaitUntil(() => FrameManager.Ins.OnlineFrame.tiles.Any(t => t.bg && t.data.low == low)));
            Assert.Contains(GameObject.Find("Shapes").GetComponentsInChildren<TileObject>(), o => o.tile.data.low == low);
        }
        finally
        {
            Player.Close();
        }
    }

    [Fact]
    public void AFileThatIsNotARomIsRefused()
    {
        var dir = Folder("bad");
        var bad = Path.Combine(dir, "bad.nes");
        File.WriteAllText(bad, "not a rom");

        var (code, log) = Run(dir, "--r=" + bad, "--frames=30");

        Assert.Equal(0, code);
        Assert.Contains("MsgBox: Error: Invalid Rom.", log);
        Assert.Contains("Analytics: Fail To Load Rom name=bad.nes", log);
        Assert.DoesNotContain("Analytics: Load Rom", log);
    }
}
