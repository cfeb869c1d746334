/*
 * Drives one orbiting camera that looks at a target point from a set distance. It keeps a separate
 * rotation, distance and target for each view mode, so each mode's settings survive a switch.
 * Gamepad buttons, the mouse wheel and EasyTouch gestures edit the current mode's values, and
 * LateUpdate turns them into the transform. In first-person mode a Tracker follows a Shape through
 * the online frames and scenery that hides it is faded.
 */
using HedgehogTeam.EasyTouch;
using Nes3D.Engine3D;
using Nes3D.UI;
using Nes3D.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Random = UnityEngine.Random;


namespace Nes3D
{
	public class CameraControl : MonoBehaviour
	{
		public enum CamMode
		{
			ThirdPersonView,
			FirstPersonView
		}

		readonly Vector3 maxChange = new Vector3(0.4f, 0.4f, 0.4f);
		readonly Vector3 minChange = new Vector3(0.2f, 0.2f, 0.2f);
		private const float distanceMin = 0;
		private const float distanceMax = 320f;
		private const float lerpConstant1 = 0.01f;
		private const float lerpConstant2 = 0.04f;
		private const float smoothTime = 1f;

		public static CameraControl Ins = null;

		[NonSerialized]
		private float[] distance = new float[]{ 0f, 0f };
		[NonSerialized]
		public PVector3[] rot = new PVector3[]{ new PVector3(), new PVector3() };
		[NonSerialized]
		public PVector3[] target  = new PVector3[] { new PVector3(), new PVector3() };
		/// <summary>
		/// Time.time until which LateUpdate blends toward the new pose after a mode change.
		/// </summary>
		private float switchModeTime;
		private Vector3 currentTarget = Vector3.zero;
		/// <summary>
		/// Point about which shape positions are scaled by SceneScale; also the default
		/// third-person target.
		/// </summary>
		private readonly Vector3 root = new Vector3(128, 120, 0);
		private Vector3 velocity = Vector3.zero;
		/// <summary>
		/// A set, so an object is faded once even when several of its colliders are hit.
		/// </summary>
		private HashSet<GameObject> objs = new HashSet<GameObject>();

		[SerializeField]
		private Camera mapCam;
		[SerializeField]
		private GameObject mapImage;

		private Shape fpvShape;
		public CamMode Mode
		{
			get
			{
				return mode;
			}
			set
			{
				if (value != mode)
				{
					mode = value;
					// Starts a five-second blend window.
					switchModeTime = Time.time + 5;
				}
				else
				{
					mode = CamMode.ThirdPersonView;
				}
			}
		}
		public float Distance
		{
			get
			{
				return distance[(int)Mode];
			}
			set
			{
				// Writes only the current mode's slot, clamped to 0..320, so a value of 350
				// becomes 320.
				distance[(int)Mode] = Mathf.Clamp(value, distanceMin, distanceMax);
			}
		}
		public PVector3 Rot
		{
			get
			{
				return rot[(int)Mode];
			}
		}
		public PVector3 Target
		{
			get { return target[(int)Mode]; }
		}
		public Shape FpvShape
		{
			get
			{
				return fpvShape;
			}
			set
			{
				fpvShape = value;
				if (fpvShape != null)
					target[(int)CamMode.FirstPersonView].content = root + (fpvShape[0].Pos - root) * Video3D.Ins.SceneScale;
			}
		}

		private Tracker tracker;
		private CamMode mode = CamMode.ThirdPersonView;

		public void ResetTracking()
		{
			// An empty device name means no XR device is loaded, so only the flat camera's field
			// of view is set.
			if (XRSettings.loadedDeviceName.Equals(string.Empty))
				Camera.main.fieldOfView = 70;
			else if (XRSettings.loadedDeviceName.Equals("OpenVR"))
			{
				XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
				InputTracking.Recenter();
			}
			else if (XRSettings.loadedDeviceName.Equals("Oculus"))
			{
				XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
				InputTracking.Recenter();
			}
		}

		public void ResetView()
		{
			rot[0].content = rot[1].content = new Vector3(0.81f, 0.81f, 0);
			// Assigned directly, so Distance's clamp is skipped. With SceneScale 1 this is 200, or
			// 120 when VrMode is above 0.
			distance[0] = distance[1] = 200 * Video3D.Ins.SceneScale * (VrMode > 0 ? 0.6f : 1);
			target[0].content = root;
			Camera.main.transform.localRotation = Quaternion.identity;
			Camera.main.transform.localPosition = Vector3.zero;

			ResetTracking();
		}

		#region 
		public bool IsFPV
		{
			get
			{
				return Mode == CamMode.FirstPersonView;
			}
		}

		public bool IsTPV
		{
			get
			{
				return Mode == CamMode.ThirdPersonView;
			}
		}

		public void SetFPV(Shape s = null)
		{
			Mode = CamMode.FirstPersonView;
			FpvShape = s;
			if (s != null)
			{
				// With no shape the tracker is not restarted and the first-person target keeps its
				// last value.
				tracker.Start(s);
			}
		}

		public void SetTPV()
		{
			Mode = CamMode.ThirdPersonView;
		}

		public void ToggleMode()
		{
			if (IsFPV)
				SetTPV();
			else
				SetFPV();
		}
		#endregion

		private int VrMode
		{
			get
			{
				return SettingManager.Ins.VrMode;
			}
			set
			{
				SettingManager.Ins.VrMode = value;
			}
		}

		public IEnumerator SetVRMode()
		{
			// VrMode indexes XRSettings.supportedDevices, so it must lie within that array.
			XRSettings.LoadDeviceByName(XRSettings.supportedDevices[VrMode]);
			// A device named in LoadDeviceByName loads at the end of the frame, so enabling waits
			// one frame.
			yield return null;
			XRSettings.enabled = true;
			yield return new WaitForSeconds(0.5f);

			ResetView();
		}
		public void AdjustResolution(int height = -1)
		{
			if (height == -1)
				height = Screen.height;
			// Caps the height at 1080 and sets the width to 10/9 of it: 900 gives 1000×900, and
			// 1200 gives 1200×1080.
			int h = Math.Min(1080, height);
			int w = (int)(h * (10f / 9));
			Screen.SetResolution(w, h, Screen.fullScreen);
		}
		void Awake()
		{
			Ins = this;
			// Created in Awake, before Start calls SetTPV, so later SetFPV calls find it ready.
			tracker = new Tracker(true);
		}

		// Use this for initialization
		void Start()
		{
			SettingManager.Ins.PropertyChanged += OnSettingChanged;
			SetTPV();
			StartCoroutine(SetVRMode());
		}

		void OnDestroy()
		{
			SettingManager.Ins.PropertyChanged -= OnSettingChanged;
		}

		void OnEnable()
		{
			EasyTouch.On_Swipe += On_Swipe;
			EasyTouch.On_Pinch += On_Pinch;
		}

		void OnDisable()
		{
			EasyTouch.On_Swipe -= On_Swipe;
			EasyTouch.On_Pinch -= On_Pinch;
		}

		private void OnSettingChanged(object sender, PropertyChangedEventArgs args)
		{
			Misc.RunInMainThread(() =>
			{
				if (object.ReferenceEquals(args.PropertyName, "MapEnable"))
				{
					mapCam.gameObject.SetActive(SettingManager.Ins.MapEnable && IsFPV);
					mapImage.SetActive(SettingManager.Ins.MapEnable && IsFPV);
				}
				else if (object.ReferenceEquals(args.PropertyName, "VrMode"))
				{
					StartCoroutine(SetVRMode());
				}
			});
		}

		public void On_Pinch(Gesture gesture)
		{
			Distance += Time.deltaTime * gesture.deltaPinch * 0.7f;
		}

		public void On_Swipe(Gesture gesture)
		{
			// Only single-finger swipes with no Shift key held rotate the view: vertical drag
			// changes pitch and horizontal drag changes yaw.
			if (!Input.GetKey(KeyCode.RightShift) && !Input.GetKey(KeyCode.LeftShift) && gesture.touchCount == 1)
			{
				Rot.x -= gesture.deltaPosition.y;
				Rot.y += gesture.deltaPosition.x;
			}
		}
		
		public void _Update()
		{
			if (IsFPV)
			{
				// Assigning FpvShape also recomputes the first-person target that LateUpdate
				// smooths toward.
				FpvShape = tracker.Track(FrameManager.Ins.OnlineFrame);
				AssureMainCharVisible();
			}
		}
		// Update is called once per frame
		void LateUpdate()
		{
			ProcessInput();
			Quaternion rotation = Quaternion.Euler(Rot); 
			// In first-person mode, and for five seconds after a switch, the look-at point is
			// smoothed over about a second.
			if (IsFPV || Time.time < switchModeTime)
			{
				currentTarget = Vector3.SmoothDamp(currentTarget, Target, ref velocity, smoothTime);

				Vector3 p = rotation * new Vector3(0, 0, -Distance) + currentTarget;
				if(Time.time < switchModeTime)
				{
					// During the blend the camera covers 4% of the remaining gap each frame.
					transform.position = Vector3.Lerp(transform.position, p, lerpConstant2);
					transform.rotation = Quaternion.Lerp(transform.rotation, rotation, lerpConstant2);
				}
				else
				{
					transform.position = p;
					transform.rotation = rotation;
				}
			}
			else
			{
				// After the blend, third-person mode follows its values exactly.
				currentTarget = Target;
				transform.position = rotation * new Vector3(0, 0, -Distance) + currentTarget;
				transform.rotation = rotation;
			}
			mapCam.gameObject.SetActive(SettingManager.Ins.MapEnable && IsFPV);
			mapImage.SetActive(SettingManager.Ins.MapEnable && IsFPV);
		}

		private void ProcessInput()
		{
			#region 旋转摄像机
			if(Gamepads.Ins.RotLeftPressed)
			{
				// Held buttons turn the view 15 degrees per second; left wins over right and down
				// wins over up.
				Rot.y -= 15*Time.deltaTime;
			}
			else if(Gamepads.Ins.RotRightPressed)
			{
				Rot.y += 15*Time.deltaTime;
			}
			
			if(Gamepads.Ins.RotDownPressed)
			{
				Rot.x -= 15*Time.deltaTime;
			}
			else if(Gamepads.Ins.RotUpPressed)
			{
				Rot.x += 15*Time.deltaTime;
			}
			#endregion

			#region 变焦
			float sf = 0;
			// Zoom buttons step by SceneScale each frame they are held and take precedence. The
			// wheel is read only when no zoom button is held, and it is ignored over UI.
			if(Gamepads.Ins.ZoomInPressed)
			{
				Distance -= Video3D.Ins.SceneScale;
			}
			else if(Gamepads.Ins.ZoomOutPressed)
			{
				Distance += Video3D.Ins.SceneScale;
			}
			else if((sf = Input.GetAxis("Mouse ScrollWheel")) != 0 && !VRRaycaster.Ins.IsOverUI())
			{
				Distance -= Time.deltaTime * sf * 2000f * Video3D.Ins.SceneScale;
			}
			#endregion
		}

		public void AssureMainCharVisible()
		{
			if (FpvShape != null)
			{
				var block = Video3D.Ins.block;
				objs.Clear();
				// Casts from the camera to the target over exactly their distance, so only objects
				// between the two are hit.
				RaycastHit[] hitInfo = Physics.RaycastAll(transform.position, Target-transform.position, Vector3.Distance(transform.position, Target));
				foreach (RaycastHit hit in hitInfo)
				{
					if (hit.collider.GetComponent<TileObject>().shape != FpvShape)
					{
						objs.Add(hit.collider.transform.parent.gameObject);
					}
				}
				foreach (GameObject g in objs)
				{
					var renders = g.GetComponentsInChildren<MeshRenderer>();
					foreach (var mr in renders)
					{
						// Only renderers still on the normal shader are switched. The existing
						// property block is read first so it is kept while transparency is set to
						// 0.5.
						if (mr.sharedMaterial.shader == Video3D.Ins.normalMal.shader)
						{
							mr.GetPropertyBlock(block);
							mr.sharedMaterial = Video3D.Ins.tranMal;
							block.SetFloat(Video3D.ids[(int)Video3D.ShaderPropertyID.TRANS], 0.5f);
							mr.SetPropertyBlock(block);
						}
					}
				}
			}
		}
	}
}
