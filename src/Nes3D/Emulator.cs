/*
 * Unity component that starts the emulator and turns UI, command-line and window events into
 * engine commands. Awake sets up the singleton, config and saved settings. Start creates the
 * engine, which starts its own worker thread, and passes its video info to the 3D renderer and
 * video output. Most public methods only queue a command with engine.SetCmd for that worker to run
 * later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using System.IO;
using Nes3D.Utils;
using Nes3D.Engine3D;
using Nes3D.UI;

namespace Nes3D {
  public class Emulator : MonoBehaviour {

    public Engine engine;
    public Speaker speaker;
    public Video3D video;
    public LightControl lightControl;
    [NonSerialized]
    public UIController ui;
    public static Emulator Ins {
      get; private set;
    }
    private readonly string[] PARAMS = new string[] { "--r=" };
    void Awake() {
      Ins = this;
      Info.Init();
      ProtobufHelper.Init();
      SettingManager.Ins.Load();
      Analytics.CustomEvent("Start", new Dictionary<string, object>
      {
        {"version", Info.Ins["version"]}
      });
    }
    void Start() {
      engine = Engine.Init();

      Engine3D.Engine3D.Init(engine.info);
      video.Init(engine.info);

      ProcessArgs();
    }

    private void ProcessArgs() {
      string[] args = Environment.GetCommandLineArgs();

      // Each argument starting with "--r=" is opened using the rest as its path, so "--r=game.zip"
      // opens game.zip. SetCmd holds one command, so a later match replaces one the worker has not
      // taken yet.
      for(int i = 0; i < args.Length; ++i) {
        if(args[i].StartsWith(PARAMS[0])) {
          string path = args[i].Substring(PARAMS[0].Length);
          ui.DisablePanel();
          Open(path);
        }
      }
    }

    public void ToggleScreen() {
      Screen.fullScreen = !Screen.fullScreen;
    }

    public void Open(string path) {
      // The extension, without its dot, is compared to the sav_ext setting: a match loads a save
      // state, anything else loads as a ROM.
      if(Path.GetExtension(path).TrimStart('.') == Info.Ins["sav_ext"])
        engine.SetCmd(Engine.CMD.LOADSTATE, path);
      else
        engine.SetCmd(Engine.CMD.LOADROM, path);
    }

    public void Pause() {
      engine.SetCmd(Engine.CMD.PAUSE, null);
    }

    public void Play() {
      engine.SetCmd(Engine.CMD.PLAY, null);
    }

    public void Quit() {
      engine.SetCmd(Engine.CMD.QUIT, null);
    }

    public void Save3DN() {
      engine.SetCmd(Engine.CMD.SAVE3DN, null);
    }

    public void LoadState(string path) {
      engine.SetCmd(Engine.CMD.LOADSTATE, path);
    }

    public void SaveState(string path) {
      // Forces the save extension so that Open later treats the file as a state.
      path = Path.ChangeExtension(path, Info.Ins["sav_ext"]);
      engine.SetCmd(Engine.CMD.SAVESTATE, path);
    }

    public void QuickLoad() {
      engine.SetCmd(Engine.CMD.QUICKLOAD, string.Empty);
    }

    public void QuickSave() {
      engine.SetCmd(Engine.CMD.QUICKSAVE, string.Empty);
    }

    public void TogglePlayPause() {
      if(engine.IsRunning) {
        engine.SetCmd(Engine.CMD.PAUSE, string.Empty);
      } else if(engine.IsPaused) {
        engine.SetCmd(Engine.CMD.PLAY, string.Empty);
      }
    }

    public void RunFrame(int count) {
      engine.RunFrame(count);
    }
    /// <summary>
    /// Suspend drops queued frames, and Resume moves the engine clock to now so time away is not
    /// caught up as a burst of frames.
    /// </summary>
    void OnApplicationFocus(bool hasFocus) {
      if(engine != null) {
        if(!hasFocus) {
          engine.Suspend();
        } else {
          engine.Resume();
        }
      }
    }
    void OnApplicationPause(bool pause) {
      if(engine != null) {
        if(pause) {
          engine.Suspend();
        } else {
          engine.Resume();
        }
      }
    }
    public void Reset() {
      engine.SetCmd(Engine.CMD.RESET, null);
    }

    void OnApplicationQuit() {
      // The first quit is cancelled and sent to the worker as QUIT. The worker saves settings and
      // calls Application.Quit again, and because quitting is set by then, the app closes.
      if(!Engine.Ins.quitting)
      {
        Application.CancelQuit();
        engine.SetCmd(Engine.CMD.QUIT, string.Empty);
      }
    }
  }
}
