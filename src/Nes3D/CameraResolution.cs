/*
 * Whenever the screen's width or height changes, sets the resolution to that size and keeps the
 * fullscreen setting.
 */
using UnityEngine;

namespace Nes3D
{
	public class CameraResolution : MonoBehaviour {
		Rect screenRect;

		private void Update()
		{
			if (screenRect.width != Screen.width || screenRect.height != Screen.height)
			{
				screenRect.width = Screen.width;
				screenRect.height = Screen.height;
				Screen.SetResolution((int)screenRect.width, (int)screenRect.height, Screen.fullScreen);
			}
		}
	}
}
