/*
 * Runs the emulation core on a worker thread and paces it in fixed time steps. Tick turns elapsed
 * stopwatch time into pending frames and signals StartFrame, and SetCmd posts one command at a
 * time. The loop in Process wakes on that signal and handles one command or one frame per pass
 * through ProcessOne. When nothing is pending, it sleeps again. The command handlers move the
 * state between STOP, PAUSED and RUNNING, and the pending-frame count is shared under frameLocker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Analytics;
using Nes3D.Utils;
using Nes3D.Engine3D;
using Nes3D.DefaultCore;
using Nes3D.UI;

namespace Nes3D {

  public class Engine {
    #region Core functions
    public ICore core;
    private const int MaxFrameToRun = 10;
    public enum STATE {
      STOP,
      RUNNING,
      PAUSED
    }
    public enum CMD {
      NONE,
      PLAY,
      PAUSE,
      RESET,
      LOADROM,
      LOADSTATE,
      SAVESTATE,
      QUICKLOAD,
      QUICKSAVE,
      SAVE3DN,
      QUIT
    }
    public volatile bool quitting = false;
    private Engine() {
      // The core is created first because the Speed setter below passes the rate to it.
      core = new Core();
      core.Init();
      core.SetRenderVideoCallback(Nes3D.Engine3D.Converter.RenderVideoCallback);
      core.SetGetInputStateCallback(Gamepads.Ins.GetInput);
      core.GetVideoInfo(out info);
      state = STATE.STOP;
      frameToRun = 0;
      cmd = CMD.NONE;
      // Starts signalled, so the worker's first wait returns at once.
      StartFrame = new AutoResetEvent(true);
      SettingManager.Ins.PropertyChanged += OnSettingChanged;
      Speed = SettingManager.Ins.GameSpeed;
      timer = new Stopwatch();
      timer.Start();
      // The worker starts last, after every field it reads has been set.
      thread = new Thread(Process);
      thread.Start();
    }

    public static Engine Ins {
      get; private set;
    }

    /// <summary>
    /// Seconds per emulated frame, and the shortest gap that counts as one frame. The Speed setter
    /// in the constructor overwrites both.
    /// </summary>
    private static double emuStep = defEmuStep;
    private static double lowBound = emuStep / 2;
    public long cycle = 0;
    private const double defFre = 60.0;
    private const double defEmuStep = 1.0 / 60.0;
    public int frameCounter;
    /// <summary>
    /// Frames owed to the worker, capped at MaxFrameToRun and only written under frameLocker.
    /// </summary>
    public volatile int frameToRun;
    private float speed;
    private Thread thread;
    /// <summary>
    /// Single pending command slot, which SetCmd overwrites.
    /// </summary>
    private volatile CMD cmd;
    public Stopwatch timer;
    /// <summary>
    /// Stopwatch time, in seconds, up to which Tick has already counted frames.
    /// </summary>
    private double clock;
    public VideoInfo info;

    public static Engine Init() {
      Ins = new Engine();
      return Ins;
    }
    public event Action onStartFrame;
    public event Action onEndFrame;
    public event Action onStart;
    public event Action onEnd;
    public event Action onResume;
    public event Action onPause = delegate { };

    public AutoResetEvent StartFrame {
      get; private set;
    }

    public STATE state {
      get; private set;
    }
    public bool IsRunning {
      get { return state == STATE.RUNNING; }
    }
    public bool IsPaused {
      get { return state == STATE.PAUSED; }
    }
    public bool IsStopped {
      get { return state == STATE.STOP; }
    }
    public string RomPath {
      get { return Info.Ins.RomPath; }
      set { Info.Ins.RomPath = value; }
    }
    public string RomName {
      get { return Info.Ins.RomName; }
      set { Info.Ins.RomName = value; }
    }
    public float Speed {
      get { return speed; }
      set {
        speed = value;
        // Speed 0 gives 1/60 s and a core speed of 1.0, while speed 4 gives 1/90 s and 1.5. The 1
        // ms slack lets a tick that arrives just short of a full step still count it.
        emuStep = 1 / (defFre + speed * 7.5);
        lowBound = emuStep - 0.001;
        core.SetSpeed((float)(defEmuStep / emuStep));
      }
    }

    public void Tick() {
      if(IsRunning) {
        int frameToProcess = 0;
        double now = timer.Elapsed.TotalSeconds;
        // With clock 1.000, a step of 0.01667 and now 1.040, two passes bring clock to 1.0333 and
        // queue 2 frames. The remainder waits for later ticks.
        while(now >= clock + lowBound) {
          clock += emuStep;
          ++frameToProcess;
        }
        RunFrame(frameToProcess);
      }
      // This fires on every tick, even when not running, because SetCmd does not wake a sleeping
      // worker.
      StartFrame.Set();

    }
    private void OnSettingChanged(object sender, PropertyChangedEventArgs args) {
      if(object.ReferenceEquals(args.PropertyName, "GameSpeed"))
        Speed = SettingManager.Ins.GameSpeed;
    }
    #endregion Core functions

    public int ReadAudioData(float[] data) {
      return core.ReadAudioData(data);
    }

    public void Quit() {
      onEnd();
      // The Process loop ends after its current pass.
      quitting = true;
      timer.Stop();
    }

    public void Suspend() {
      lock(frameLocker) {
        frameToRun = 0;
      }
    }

    public void Resume() {
      if(timer != null)
        clock = timer.Elapsed.TotalSeconds;
    } 

    public void SetCmd(CMD newCMD, string newParam) {
      // param is stored before the volatile cmd, so the worker reads the matching parameter once
      // it sees the command.
      param = newParam;
      cmd = newCMD;
    }

    #region Frame Process
    private void Process() {
      while(!quitting) {
        if(frameToRun == 0 && cmd == CMD.NONE)
          StartFrame.WaitOne();
        ProcessOne();
      }
      // Application.Quit is a Unity call, so it is posted to the main thread.
      SettingManager.Ins.Save();
      Misc.RunInMainThread(() => {
        Application.Quit();
      });
    }
    private object frameLocker = new object();
    private string param = string.Empty;
    public void ProcessOne()
    {
      switch (cmd)
      {
        case CMD.NONE:
          RunFrame();
          break;
        case CMD.PLAY:
          // Most cases clear cmd before running their handler so the next pass runs frames again.
          // The state load and save cases clear it afterwards.
          cmd = CMD.NONE;
          Play();
          break;
        case CMD.PAUSE:
          cmd = CMD.NONE;
          Pause();
          break;
        case CMD.RESET:
          cmd = CMD.NONE;
          Reset();
          break;
        case CMD.LOADROM:
          cmd = CMD.NONE;
          LoadRom();
          break;
        case CMD.LOADSTATE:
          LoadState(param);
          cmd = CMD.NONE;
          break;
        case CMD.SAVESTATE:
          SaveState(param);
          cmd = CMD.NONE;
          break;
        case CMD.QUICKLOAD:
          cmd = CMD.NONE;
          QuickLoad();
          break;
        case CMD.QUICKSAVE:
          cmd = CMD.NONE;
          QuickSave();
          break;
        case CMD.SAVE3DN:
          cmd = CMD.NONE;
          Save3DData();
          break;
        case CMD.QUIT:
          cmd = CMD.NONE;
          Quit();
          break;
      }
    }

    public void RunFrame(int count) {
      lock(frameLocker) {
        // Caps the backlog: 8 pending plus 5 gives 10, so a long stall is not replayed in full.
        frameToRun = Mathf.Min(frameToRun + count, MaxFrameToRun);
      }
    }

    public void RunFrame() {
      // A paused game still runs queued frames, so RunFrame(count) can step it. Only Tick stops
      // adding frames while paused.
      if(!IsStopped) {
        bool isFrameToRun;
        lock(frameLocker) {
          if(frameToRun > 0) {
            --frameToRun;
            isFrameToRun = true;
          } else {
            isFrameToRun = false;
          }
        }
        // The frame runs outside the lock so that Tick and Suspend are not blocked during
        // emulation.
        if(isFrameToRun) {
          try {
            ++frameCounter;
            onStartFrame();
            core.RunFrame();
            onEndFrame();
          } catch(Exception e) {
            // A failing frame stops the game and shows the error, and the worker loop keeps going.
            this.Stop();
            UIController.Ins.MsgBox(e, true);
          }
        }
      }
    }
    #endregion Frame Process

    #region CMD Process
    private void Pause() {
      if(IsRunning) {
        state = STATE.PAUSED;
        lock(frameLocker) {
          frameToRun = 0;
        }

        onPause();
      }
    }

    private void Play() {
      if(IsPaused) {
        lock(frameLocker) {
          frameToRun = 0;
        }
        // Dropping the backlog and moving clock to now keeps paused time from being counted as
        // frames to catch up.
        clock = timer.Elapsed.TotalSeconds;
        state = STATE.RUNNING;
        onResume();
      }
    }

    private void Reset() {
      if (!IsStopped) {
        cycle = 0;
        frameCounter = 0;
        core.Reset();
        // Play acts only when paused, so a running game keeps running, and a ROM just loaded as
        // PAUSED starts here.
        Play();
      }
    }

    public void Stop() {
      if(state != STATE.STOP) {
        state = STATE.STOP;
        onEnd();
      }
    }

    public void LoadRom(string _romPath) {
      byte[] buf = null;
      RomPath = _romPath;
      string ext = Path.GetExtension(RomPath);
      // Only the lowercase ".zip" extension is read as an archive, and its first listed entry
      // becomes the ROM.
      if(ext == ".zip") {
        lzip.getFileInfo(RomPath, Info.Ins["temp_dir"]);
        RomName = lzip.ninfo[0];
        lzip.entry2Buffer(RomPath, RomName, ref buf);
      } else {
        RomName = Path.GetFileName(RomPath);
        buf = File.ReadAllBytes(RomPath);
      }
      if(!core.LoadRom(buf, RomName))
        throw new Exception("Invalid Rom.");
    }

    private void Save3DData() {
      if(state != STATE.STOP)
        Engine3D.Engine3D.Save3DN();
    }

    public void LoadRom() {
      try {
        Stop();
        LoadRom(param);
        // Set to PAUSED so that the Play inside Reset switches the game to RUNNING.
        state = STATE.PAUSED;
        onStart();
        Reset();
      } catch(Exception e) {

        Stop();
        UIController.Ins.MsgBox(e, true);
      }
      // Success is judged by the final state, because both failure paths leave it stopped.
      // Analytics is posted to the main thread.
      if(!IsStopped) {
        Misc.RunInMainThread(() => {
          Analytics.CustomEvent("Load Rom", new Dictionary<string, object>
          {
            {"name", Path.GetFileName(RomName) }
          });
        });
      } else {
        Misc.RunInMainThread(() => {
          Analytics.CustomEvent("Fail To Load Rom", new Dictionary<string, object>
          {
            {"name", Path.GetFileName(param) }
          });
        });
      }
    }

    public void QuickSave() {
      if(state != STATE.STOP) {
        string path = Path.Combine(Info.Ins.PathQuickSav, Info.Ins["quick_save"]);
        SaveState(path);
      }
    }

    public void QuickLoad() {
      string path = Path.Combine(Info.Ins.PathQuickSav, Info.Ins["quick_save"]);
      if(File.Exists(path))
        LoadState(path);
      else {
        UIController.Ins.MsgBox("Error", "quick.sav not found", true);
      }
    }
    public void SaveState(string path) {
      if(state != STATE.STOP) {
        try {
          File.WriteAllBytes(path, core.SaveState());
          // After a save, RomPath points at the save file.
          RomPath = path;
        } catch(Exception e) {
          UIController.Ins.MsgBox(e, true);
        }
        // Resumes a game that was paused for saving. A running game is not affected.
        Play();
      }
    }

    public void LoadState(string path) {
      try {
        Stop();
        string newRomName;
        core.LoadState(File.ReadAllBytes(path), out newRomName);
        // An empty name from the state keeps the current RomName.
        if(!newRomName.Equals(string.Empty))
          RomName = newRomName;

        state = STATE.PAUSED;
        onStart();
        Play();
      } catch(Exception e) {
        Stop();
        UIController.Ins.MsgBox(e, true);
      }
      if(!IsStopped) {
        Misc.RunInMainThread(() => {
          Analytics.CustomEvent("Load Save", new Dictionary<string, object> {
              {"name", Path.GetFileName(RomName) }
            });
        });
      } else {
        Misc.RunInMainThread(() => {
          Analytics.CustomEvent("Fail To Load Save", new Dictionary<string, object>
          {
            {"name", Path.GetFileName(path) }
          });
        });
      }
    }
  }
  #endregion CMD Process
}
