/*
 * Keeps every setting in one protobuf-serializable instance that callers reach through Ins. Load
 * swaps Ins for a deserialized or default copy and pushes quality, vsync and frame rate to Unity.
 * Setters store a value and raise PropertyChanged through Set or Raise. Save writes the whole
 * instance back. The nested LightConfig and LayerConfig raise through Ins rather than their owner,
 * so their events reach whoever listens on the current Ins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ProtoBuf;
using UnityEngine;
using Nes3D.Engine3D;

namespace Nes3D
{
    /// <summary>
    /// The user's settings, kept in settings.dat under persistentDataPath: read by Emulator.Awake,
    /// written by the engine thread at quit. Listeners compare the raised names with
    /// ReferenceEquals, so every name is raised as a literal (interned) string.
    /// </summary>
    [ProtoContract]
    public class SettingManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as a default instance, so code that reads settings before Load still gets values.
        /// Load replaces it, which drops any handler attached to the old instance.
        /// </summary>
        public static SettingManager Ins { get; private set; } = new SettingManager();

        public event PropertyChangedEventHandler PropertyChanged;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "settings.dat"); }
        }

        /// <summary>
        /// Field initialisers are the defaults for a missing file. IsRequired makes protobuf-net
        /// write each field even when it holds its default value.
        /// </summary>
        [ProtoMember(1, IsRequired = true)] private float gameSpeed = 0;
        [ProtoMember(2, IsRequired = true)] private float volume = 1;
        [ProtoMember(3, IsRequired = true)] private int vrMode = 0;
        [ProtoMember(4, IsRequired = true)] private bool mapEnable = true;
        [ProtoMember(5, IsRequired = true)] private int graphicQuality = 2;
        [ProtoMember(6, IsRequired = true)] private int vSync = 1;
        [ProtoMember(7, IsRequired = true)] private int frameRate = 60;
        [ProtoMember(8, IsRequired = true)] private bool tilting = true;
        [ProtoMember(9, IsRequired = true)] private bool samePalette = true;
        [ProtoMember(10, IsRequired = true)] private int spriteTolerance = 1;
        [ProtoMember(11, IsRequired = true)] private int scanDirection = 0;
        [ProtoMember(12, IsRequired = true)] private SelectionMode selectionMode = SelectionMode.Shape3D;
        [ProtoMember(13, IsRequired = true)] private LightConfig light = new LightConfig();
        [ProtoMember(14, IsRequired = true)] private LayerConfig layer = new LayerConfig();
        /// <summary>
        /// OverwriteList makes a loaded list replace the five presets instead of being appended to
        /// them.
        /// </summary>
        [ProtoMember(15, OverwriteList = true)] private List<RecordedPattern3D> savedPattern3D = Presets("Preset");
        [ProtoMember(16, OverwriteList = true)] private List<RecordedPattern3D> saveAnimPattern3D = Presets("Anim");

        /// <summary>
        /// Replaces Ins with the saved settings, or with the defaults when there is no file, and
        /// applies quality, vsync and frame rate. Listeners subscribe after it (Emulator.Awake runs
        /// first).
        /// </summary>
        public void Load()
        {
            // Load is an instance method, but it writes the static Ins whichever instance it is
            // called on.
            if (File.Exists(FilePath))
            {
                using (var f = File.OpenRead(FilePath))
                    Ins = Serializer.Deserialize<SettingManager>(f);
            }
            else
                Ins = new SettingManager();
            // Unity is configured from Ins rather than from this, since this may be the replaced
            // instance.
            QualitySettings.SetQualityLevel(Ins.graphicQuality);
            QualitySettings.vSyncCount = Ins.vSync;
            Application.targetFrameRate = Ins.frameRate;
        }

        /// <summary>
        /// Called on the engine thread at quit.
        /// </summary>
        public void Save()
        {
            // Serializing into memory first means the file is written in one call, and only after
            // serialization has succeeded.
            var mem = new MemoryStream();
            Serializer.Serialize(mem, this);
            // Creates the folder if it is missing; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllBytes(FilePath, mem.ToArray());
        }

        private static List<RecordedPattern3D> Presets(string name)
        {
            var list = new List<RecordedPattern3D>();
            // Makes entries named name + " 1" through name + " 5", each with a new Pattern3D.
            for (int i = 1; i <= 5; ++i)
                list.Add(new RecordedPattern3D { name = name + " " + i, p3D = new Pattern3D() });
            return list;
        }

        private void Raise(string name)
        {
            // The handler is copied to a local, so a handler removed between the check and the
            // call cannot leave a null delegate.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        // Raises only on a change.
        private void Set<T>(ref T field, T value, string name)
        {
            // Uses the type's default equality, so assigning Volume 1 while it is already 1 raises
            // nothing.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            Raise(name);
        }

        public float GameSpeed
        {
            get { return gameSpeed; }
            set { Set(ref gameSpeed, value, "GameSpeed"); }
        }

        public float Volume
        {
            get { return volume; }
            set { Set(ref volume, value, "Volume"); }
        }

        /// <summary>Index into XRSettings.supportedDevices ("None", "Oculus", "OpenVR").</summary>
        public int VrMode
        {
            get { return vrMode; }
            set { Set(ref vrMode, value, "VrMode"); }
        }

        public bool MapEnable
        {
            get { return mapEnable; }
            set { Set(ref mapEnable, value, "MapEnable"); }
        }

        public int GraphicQuality
        {
            get { return graphicQuality; }
            // Unity is updated before the comparison, so quality is re-applied even for an
            // unchanged value, while the event fires only on a change; VSync and FrameRate behave
            // the same way.
            set { QualitySettings.SetQualityLevel(value); Set(ref graphicQuality, value, "GraphicQuality"); }
        }

        public int VSync
        {
            get { return vSync; }
            set { QualitySettings.vSyncCount = value; Set(ref vSync, value, "VSync"); }
        }

        public int FrameRate
        {
            get { return frameRate; }
            set { Application.targetFrameRate = value; Set(ref frameRate, value, "FrameRate"); }
        }

        public bool Tilting
        {
            get { return tilting; }
            // From here on, the raised names differ from the property names (TiltingId rather than
            // Tilting), and listeners must compare against exactly these literals.
            set { Set(ref tilting, value, "TiltingId"); }
        }

        public bool SamePalette
        {
            get { return samePalette; }
            set { Set(ref samePalette, value, "SamePaletteId"); }
        }

        public int SpriteTolerance
        {
            get { return spriteTolerance; }
            set { Set(ref spriteTolerance, value, "SpriteToleranceId"); }
        }

        public int ScanDirection
        {
            get { return scanDirection; }
            set { Set(ref scanDirection, value, "ScanDirectionId"); }
        }

        public SelectionMode SelectionMode
        {
            get { return selectionMode; }
            set { Set(ref selectionMode, value, "SelectionModeId"); }
        }

        public LightConfig Light
        {
            get { return light; }
        }

        public LayerConfig Layer
        {
            get { return layer; }
        }

        public List<RecordedPattern3D> SavedPattern3D
        {
            get { return savedPattern3D; }
            // There is no equality check here: assigning even the same list raises SavePatternId.
            set { savedPattern3D = value; Raise("SavePatternId"); }
        }

        public List<RecordedPattern3D> SaveAnimPattern3D
        {
            get { return saveAnimPattern3D; }
            set { saveAnimPattern3D = value; Raise("SaveAnimPatternId"); }
        }

        /// <summary>
        /// The scene's light; LightControl.transform.LookAt(Direction) aims it at that point.
        /// </summary>
        [ProtoContract]
        public class LightConfig
        {
            [ProtoMember(1, IsRequired = true)] private Vector3 direction = new Vector3(0.3f, -0.5f, 1f);
            [ProtoMember(2, IsRequired = true)] private Color color = new Color(1, 1, 1, 1);
            [ProtoMember(3, IsRequired = true)] private float intensity = 1;

            public Vector3 Direction
            {
                get { return direction; }
                // Raises through Ins, so the event comes from the current SettingManager even for
                // a LightConfig it does not own.
                set { Ins.Set(ref direction, value, "Light.Direction"); }
            }

            public Color Color
            {
                get { return color; }
                set { Ins.Set(ref color, value, "Light.Color"); }
            }

            public float Intensity
            {
                get { return intensity; }
                set { Ins.Set(ref intensity, value, "Light.Intensity"); }
            }
        }

        /// <summary>
        /// How the 3D engine puts shapes in depth: one LayerP per ZLayer, the layer new shapes
        /// get, and whether layers are picked automatically.
        /// </summary>
        [ProtoContract]
        public class LayerConfig
        {
            [ProtoMember(1, IsRequired = true)] private bool auto = true;
            /// <summary>
            /// Without a saved value, this is the zero value of ZLayer.
            /// </summary>
            [ProtoMember(2, IsRequired = true)] private ZLayer defLayer;
            [ProtoMember(3, OverwriteList = true)] private LayerP[] layers;

            public LayerConfig()
            {
                // One LayerP per ZLayer value, with offsets 0, 16, 32 and so on, so each layer
                // sits 16 units deeper than the one before. A loaded file replaces the whole
                // array, keeping whatever length was saved.
                layers = new LayerP[Enum.GetValues(typeof(ZLayer)).Length];
                for (int i = 0; i < layers.Length; ++i)
                    layers[i] = new LayerP { Offset = i * 16 };
            }

            public bool Auto
            {
                get { return auto; }
                set { Ins.Set(ref auto, value, "Layer.Auto"); }
            }

            public ZLayer DefLayer
            {
                get { return defLayer; }
                // Unlike Auto, this setter raises no event.
                set { defLayer = value; }
            }

            public LayerP this[int index]
            {
                get { return layers[index]; }
            }

            public LayerP this[ZLayer layer]
            {
                // Uses the enum's numeric value as the index, which matches the array only while
                // ZLayer values run from 0 to count - 1.
                get { return layers[(int)layer]; }
            }
        }

        [ProtoContract]
        public class LayerP
        {
            [ProtoMember(1, IsRequired = true)] private float offset;
            [ProtoMember(2, IsRequired = true)] private Alignment aligned = Alignment.Center;

            /// <summary>Depth of the layer in scene units.</summary>
            public float Offset
            {
                get { return offset; }
                // Offset and Aligned change silently: neither setter raises an event.
                set { offset = value; }
            }

            public Alignment Aligned
            {
                get { return aligned; }
                set { aligned = value; }
            }

            /// <summary>
            /// Share of a shape's depth that lies behind the layer offset: Front 0, Center 0.5,
            /// Back 1.
            /// </summary>
            public float Coef
            {
                get
                {
                    // Any value other than Front or Back, Center included, gives 0.5.
                    switch (aligned)
                    {
                        case Alignment.Front: return 0;
                        case Alignment.Back: return 1;
                        default: return 0.5f;
                    }
                }
            }
        }
    }
}
