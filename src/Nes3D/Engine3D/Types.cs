using ProtoBuf;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// Depth layers, nearest first; SettingManager.Layer holds one LayerP (depth offset and
    /// alignment) for each. With Layer.Auto, new background shapes go to Background and sprites to
    /// Sprite; otherwise both go to Layer.DefLayer.
    /// </summary>
    public enum ZLayer
    {
        Near,
        Sprite,
        Background,
        Far
    }

    /// <summary>Where a shape sits against its layer's offset (see LayerP.Coef).</summary>
    public enum Alignment
    {
        Front,
        Center,
        Back
    }

    /// <summary>What a click on a tile selects: its whole 3D shape, or the tile alone.</summary>
    public enum SelectionMode
    {
        Shape3D,
        Tile
    }

    /// <summary>A named preset of 3D values (the editor's save buttons).</summary>
    [ProtoContract]
    public class RecordedPattern3D
    {
        [ProtoMember(1)] public string name;
        [ProtoMember(2)] public Pattern3D p3D;
    }
}
