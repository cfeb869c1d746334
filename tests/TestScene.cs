using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using Nes3D.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helpers every test shares: a private home folder for the program's files, captured log lines,
/// hand-made ROM files and frame stepping. Load a scene with TestScene.Load() and close it with
/// Player.Close() in a finally.
/// </summary>
public static class TestScene
{
    /// <summary>
    /// Application.dataPath and persistentDataPath of this test process. Info's app folder (quick.sav,
    /// 3dn/) is its parent, also private to the process.
    /// </summary>
    public static string Home { get; private set; }

    /// <summary>Every message logged through Debug since the process started (thread-safe).</summary>
    public static readonly LogList Logs = new LogList();

    [ModuleInitializer]
    internal static void Init()
    {
        Home = Path.Combine(Path.GetTempPath(), "nes3d-tests-" + Environment.ProcessId, "home");
        var app = Path.GetDirectoryName(Home);
        if (Directory.Exists(app))
            Directory.Delete(app, true);
        Directory.CreateDirectory(Home);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(app, true); } catch (IOException) { } };
        Application.dataPath = Home;
        Application.persistentDataPath = Home;
        Application.logMessageReceived += (condition, stackTrace, type) => Logs.Add(condition);
    }

    /// <summary>
    /// Writes an iNES file: header "NES\x1A", one 16 KB PRG bank and one 8 KB CHR bank whose first
    /// `tiles` tiles are non-empty (their bytes depend on seed). A relative path lands in Home; a
    /// ".zip" path gets a zip holding the ROM as entry. Returns the full path.
    /// </summary>
    public static string Rom(string path, int tiles = 8, byte seed = 1, string entry = "game.nes")
    {
        if (!Path.IsPathRooted(path))
            path = Path.Combine(Home, path);
        var rom = new byte[16 + 16384 + 8192];
        new byte[] { (byte)'N', (byte)'E', (byte)'S', 0x1A, 1, 1 }.CopyTo(rom, 0);
        for (int i = 0; i < tiles * 16; ++i)
            rom[16 + 16384 + i] = (byte)(seed + i * 7 + 1);
        if (Path.GetExtension(path) == ".zip")
        {
            File.Delete(path);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var s = zip.CreateEntry(entry).Open())
                s.Write(rom, 0, rom.Length);
        }
        else
            File.WriteAllBytes(path, rom);
        return path;
    }

    /// <summary>
    /// Loads the scene as a first start does: no settings saved by earlier tests.
    /// </summary>
    public static void Load()
    {
        File.Delete(Path.Combine(Home, "settings.dat"));
        Player.Load();
    }

    /// <summary>
    /// Loads the scene, opens a hand-made ROM (three shapes: two background rows and the sprite)
    /// and pauses it once its frames show, as the editors expect.
    /// </summary>
    public static void Paused(string rom, string entry = "game.nes")
    {
        Load();
        Nes3D.Emulator.Ins.Open(Rom(rom, entry: entry));
        var fm = Nes3D.Engine3D.FrameManager.Ins;
        Xunit.Assert.True(WaitUntil(() => Nes3D.Engine.Ins.IsRunning && fm.frameCounter > 2 && fm.shapeCount == 3));
        Nes3D.Emulator.Ins.Pause();
        Xunit.Assert.True(WaitUntil(() => Nes3D.Engine.Ins.IsPaused));
        Player.Step(2);
    }

    /// <summary>A user's click: the pointer moves onto target (to at, else a pixel on) and the left
    /// button goes down there for a frame.</summary>
    public static void Click(Component target, Vector2? at = null)
    {
        Input.mousePosition = at.HasValue ? (Vector3)at.Value : Input.mousePosition + Vector3.right;
        EventSystem.PointerTarget = target.gameObject;
        Input.SetMouseButton(0, true);
        Player.Step();
        Input.SetMouseButton(0, false);
        EventSystem.PointerTarget = null;
    }

    /// <summary>A command from the UI panel's menu (shown again first if a game hid it); a path is
    /// typed into the menu's path field first.</summary>
    public static void Menu(string command, string path = null)
    {
        var panel = UIController.Ins.panel;
        if (!panel.activeSelf)
            Click(CursorManager.Ins.panelTrigger.transform);
        if (path != null)
            Enter(Control<InputField>(panel.transform, "path"), path);
        Click(Control<Button>(panel.transform, command));
    }

    /// <summary>The control of that name under parent.</summary>
    public static T Control<T>(Component parent, string name) where T : Component
    {
        return parent.GetComponentsInChildren<T>(true).First(c => c.name == name);
    }

    /// <summary>Clears the field, then types text and leaves it.</summary>
    public static void Enter(InputField f, string typed) { f.text = ""; f.Type(typed); }

    /// <summary>Steps frames until cond holds, at most maxFrames; returns whether it held.</summary>
    public static bool WaitUntil(Func<bool> cond, int maxFrames = 300)
    {
        for (int i = 0; i < maxFrames; ++i)
        {
            if (cond())
                return true;
            Player.Step();
        }
        return cond();
    }

    /// <summary>Whether any captured log line contains text.</summary>
    public static bool Logged(string text)
    {
        return Logs.Any(l => l != null && l.Contains(text));
    }

    public sealed class LogList : IEnumerable<string>
    {
        readonly List<string> lines = new List<string>();

        public void Add(string line) { lock (lines) lines.Add(line); }
        public void Clear() { lock (lines) lines.Clear(); }
        public int Count { get { lock (lines) return lines.Count; } }
        public string this[int i] { get { lock (lines) return lines[i]; } }
        public bool Contains(string line) { lock (lines) return lines.Contains(line); }

        /// <summary>Enumerates a snapshot, so the engine thread may log meanwhile.</summary>
        public IEnumerator<string> GetEnumerator()
        {
            lock (lines) return lines.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
