namespace Nes3D
{
    /// <summary>
    /// The console pad's buttons and its state as button bits.
    /// </summary>
    public interface INespad
    {
        bool UpPressed { get; }
        bool DownPressed { get; }
        bool LeftPressed { get; }
        bool RightPressed { get; }
        bool SelectPressed { get; }
        bool StartPressed { get; }
        bool APressed { get; }
        bool BPressed { get; }
        int State { get; }
    }

    /// <summary>
    /// The extra actions that turn and zoom the 3D view.
    /// </summary>
    public interface INespad3D
    {
        bool RotLeftPressed { get; }
        bool RotRightPressed { get; }
        bool RotUpPressed { get; }
        bool RotDownPressed { get; }
        bool ZoomInPressed { get; }
        bool ZoomOutPressed { get; }
    }
}
