using UnityEngine;
public class OVRResetOrientation : MonoBehaviour
{
	public OVRInput.RawButton resetButton = OVRInput.RawButton.Y;

	// Update is called once per frame
	void Update () {
		// Recenters only on the frame the button goes down, not while held.
		if (OVRInput.GetDown(resetButton, OVRInput.Controller.Active))
		{
			OVRManager.display.RecenterPose();
		}
	}
}
