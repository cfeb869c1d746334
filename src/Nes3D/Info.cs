/*
 * Lazily created singleton holding fixed application metadata as string pairs, plus paths derived
 * from Unity's data path. Init must run before Ins is used, because the constructor is private and
 * Ins stays null until then. The string indexer reads the metadata, RomPath and RomName hold the
 * current ROM, and the path properties compute their values once and then cache them.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Nes3D
{
    public class Info
    {
        public static Info Ins { get; private set; }

        Dictionary<string, string> info;

        string pathSav;
        public string appPath;

        string path3DN;

        Info()
        {
            info = new Dictionary<string, string>()
            {
                {"version", "2.1.0"},
                {"title", "3DNesVR"},
                {"author", "Valtedor Studio"},
                {"sav_format", "1"},
                {"sav_signature", "SaveState"},
                {"3dn_format", "2"},
                {"sav_ext", "sav"},
                {"3dn_ext", "3dn"},
                {"bak_ext", "bak"},
                {"rom_ext", "nes"},
                {"zipped_rom_ext", "zip"},
                {"quick_save", "quick.sav"},
                {"temp_dir", Application.persistentDataPath},
            };

            // Parent of Unity's data folder; in a player build this is the folder containing the
            // game's data directory.
            appPath = Directory.GetParent(Application.dataPath).FullName;

            Debug.Log(appPath);

            RomName = string.Empty;
            RomPath = string.Empty;
        }

        public static void Init()
        {
            if (Ins == null)
                Ins = new Info();
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing.
        /// </summary>
        public string this[string key]
        {
            get
            {
                info.TryGetValue(key, out string val);
                return val;
            }
        }

        public string RomPath
        {
            get; set;
        }

        public string RomName
        {
            get; set;
        }

        /// <summary>
        /// Falls back to appPath on first read and caches it.
        /// </summary>
        public string PathQuickSav
        {
            get
            {
                if (pathSav == null)
                    pathSav = appPath;

                return pathSav;
            }
        }

        public string Path3DN
        {
            get
            {
                // The trailing slash lets callers append a file name directly.
                if (path3DN == null)
                    path3DN = appPath + "/3dn/";

                return path3DN;
            }
        }
    }
}
