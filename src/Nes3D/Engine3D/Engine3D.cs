using System;
using System.Collections.Generic;
using System.IO;
using Nes3D.UI;
using Nes3D.Utils;
using ProtoBuf;
using UnityEngine;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// Joins the 3D engine to the emulation engine and keeps the running ROM's stored patterns,
    /// saved as a 3DN file: Info.Path3DN + RomName + ".3dn" (a protobuf-net Data3DN).
    /// </summary>
    public static class Engine3D
    {
        [ProtoContract]
        public class Data3DN
        {
            [ProtoMember(1, IsRequired = true)] public int format;
            [ProtoMember(2)] public string rom;
            [ProtoMember(3, OverwriteList = true)] public List<Pattern> patterns = new List<Pattern>();
        }

        /// <summary>Guards patterns and the stored Pattern3Ds (engine thread and main thread).</summary>
        public static readonly object locker = new object();
        /// <summary>The running ROM's patterns, matched by every frame.</summary>
        public static readonly List<Pattern> patterns = new List<Pattern>();

        /// <summary>Before a ROM loads: the engine raises its events with no null check.</summary>
        public static void Init(VideoInfo info)
        {
            FrameManager.Init(info);
            var fm = FrameManager.Ins;
            lock (locker)
                Clear();
            var e = Engine.Ins;
            e.onStartFrame += () => fm.TakeNewOfflineFrame();
            e.onEndFrame += () => fm.ReleaseOfflineFrame();
            e.onStart += () =>
            {
                Load3DN();
                Misc.RunInMainThread(fm.Reset);
            };
            e.onEnd += () => Misc.RunInMainThread(fm.tracker.Stop);
            e.onResume += () => { }; // nothing to do, but the engine needs a subscriber
        }

        static string Path3DN
        {
            get { return Info.Ins.Path3DN + Info.Ins.RomName + "." + Info.Ins["3dn_ext"]; }
        }

        internal static void Store(Pattern p)
        {
            if (p.stored) return;
            p.stored = true;
            patterns.Add(p);
        }

        internal static void Unstore(Pattern p)
        {
            p.stored = false;
            patterns.Remove(p);
        }

        static void Clear()
        {
            foreach (var p in patterns) p.stored = false;
            patterns.Clear();
        }

        /// <summary>Engine thread: writes the patterns, an older file kept as .bak.</summary>
        public static void Save3DN()
        {
            string path = Path3DN;
            try
            {
                var data = new Data3DN { format = int.Parse(Info.Ins["3dn_format"]), rom = Info.Ins.RomName };
                var mem = new MemoryStream();
                lock (locker)
                {
                    data.patterns.AddRange(patterns);
                    Serializer.Serialize(mem, data);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                if (File.Exists(path))
                    File.Copy(path, Path.ChangeExtension(path, Info.Ins["bak_ext"]), true);
                File.WriteAllBytes(path, mem.ToArray());
                Debug.Log("3DN saved: " + path);
            }
            catch (Exception e)
            {
                UIController.Ins.MsgBox(e, true);
            }
        }

        /// <summary>Engine thread, when a ROM starts: its 3DN file's patterns, or none.</summary>
        static void Load3DN()
        {
            string path = Path3DN;
            lock (locker)
            {
                Clear();
                if (!File.Exists(path)) return;
                Data3DN data;
                using (var f = File.OpenRead(path))
                    data = Serializer.Deserialize<Data3DN>(f);
                foreach (var p in data.patterns)
                {
                    if (p.tiles.Count == 0 || p.list.Count == 0) continue;
                    foreach (var p3 in p.list) p3.pattern = p;
                    Store(p);
                }
                Debug.Log("3DN loaded: " + path + " (" + patterns.Count + " patterns)");
            }
        }
    }
}
