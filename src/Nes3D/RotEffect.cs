/*
 * Briefly tilts a transform when either player presses a direction. LateUpdate builds a target
 * Euler angle, tweens to it over 0.2 s and then back to zero over 1 s with DOTween. The
 * component's enabled flag follows SettingManager.Tilting, and Unity skips LateUpdate while the
 * component is disabled.
 */
using UnityEngine;
using DG.Tweening;
using Nes3D;
using Nes3D.Utils;

namespace Nes3D
{
    public class RotEffect : MonoBehaviour
    {
        [SerializeField]
        Transform tran;

        /// <summary>
        /// Tilt in degrees per axis.
        /// </summary>
        public float delta = 1.5f;

        void Start()
        {
            if (tran == null)
            {
                tran = transform;
            }

            SettingManager.Ins.PropertyChanged += OnSettingChanged;
            enabled = SettingManager.Ins.Tilting;
        }

        void OnDestroy()
        {
            SettingManager.Ins.PropertyChanged -= OnSettingChanged;
        }

        void OnSettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Misc.RunInMainThread(() =>
            {
                if (ReferenceEquals(e.PropertyName, "TiltingId"))
                {
                    enabled = SettingManager.Ins.Tilting;
                }
            });
        }

        void LateUpdate()
        {
            var angle = Vector3.zero;

            if (Gamepads.Ins.UpPressed)
            {
                angle.x = delta;
            }

            // Assigned after Up, so Down wins when both are held; likewise Right wins over Left.
            if (Gamepads.Ins.DownPressed)
            {
                angle.x = -delta;
            }

            if (Gamepads.Ins.LeftPressed)
            {
                angle.y = delta;
            }

            if (Gamepads.Ins.RightPressed)
            {
                angle.y = -delta;
            }

            // For example, Up plus Left gives (1.5, 1.5, 0).
            if (angle != Vector3.zero)
            {
                var orgRot = tran.rotation;

                // DOComplete jumps running tweens on tran to their end. Restoring orgRot then
                // keeps the current tilt, so the new sequence starts from there without a snap.
                // Holding a direction restarts the sequence every frame.
                tran.DOComplete();
                tran.rotation = orgRot;

                Sequence seq = DOTween.Sequence();
                // DORotate targets absolute Euler angles, so the second step returns tran to zero
                // rotation.
                seq.Append(tran.DORotate(angle, 0.2f, RotateMode.Fast));
                seq.Append(tran.DORotate(Vector3.zero, 1, RotateMode.Fast));
            }
        }
    }
}
