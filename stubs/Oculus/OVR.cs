// Stands in for the Oculus headset plug-in: OVRInput reads the headset remote's buttons, which a
// host or test sets (a headset is a device), and OVRManager.display.RecenterPose records recentering.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum RawButton
    {
        None, A, B, X, Y,
    }

    public enum Controller
    {
        None, Active,
    }

    static readonly Dictionary<RawButton, int> downFrames = new Dictionary<RawButton, int>();

    /// <summary>Presses or releases a button; GetDown is true in the frame it went down.</summary>
    public static void SetButton(RawButton button, bool down)
    {
        if (!down)
            downFrames.Remove(button);
        else if (!downFrames.ContainsKey(button))
            downFrames[button] = Time.frameCount;
    }

    public static bool GetDown(RawButton button, Controller controller = Controller.Active)
    {
        int frame;
        return controller != Controller.None && downFrames.TryGetValue(button, out frame) && frame == Time.frameCount;
    }
}

public static class OVRManager
{
    public static readonly OVRDisplay display = new OVRDisplay();
}

public class OVRDisplay
{
    /// <summary>How many times the pose was recentered.</summary>
    public int RecenterCount { get; private set; }

    public void RecenterPose()
    {
        RecenterCount++;
    }
}
