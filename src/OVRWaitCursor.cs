using UnityEngine;
public class OVRWaitCursor : MonoBehaviour
{
	public Vector3 rotateSpeeds = new Vector3(0.0f, 0.0f, -60.0f);

	// Update is called once per frame
	void Update () {
		// At -60 degrees per second on z, one full turn takes six seconds.
		transform.Rotate (rotateSpeeds * Time.smoothDeltaTime);
	}
}
