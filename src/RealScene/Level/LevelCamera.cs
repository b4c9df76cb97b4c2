/*
 * A level camera mode that orbits, zooms and pans around a pivot transform from mouse input. Each
 * motion eases toward an accumulated target. Init takes a level id and the level's bounds; it
 * builds the pivot on the level's top plane and, for levels without scene resources, places the
 * camera at a default spot. InitOrigin then aims the camera at the pivot and stores the backups
 * used by resets. Each refresh, a right drag adds to totalAngle, the scroll wheel to totalScale
 * and a left drag to totalDistance. RotateCamera, ScaleView and TranslateCamera move the applied
 * values part of the way toward those targets and apply the change. Space animates back to the
 * backups. On disable the current pose is cached, and enabling again restores it.
 */
using EasyTweener;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace RealScene.Level
{
    [System.Serializable]
    public class LevelCamera : CameraBase
    {
        /// <summary>
        /// 平行摄像机初始位置设置
        /// </summary>
        [SerializeField]
        private CameraParams PCParams = new CameraParams();

        /// <summary>
        /// 安卓摄像机初始位置设置
        /// </summary>
        [SerializeField]
        private CameraParams AndroidParams = new CameraParams();

        /// <summary>
        /// Curve and duration in seconds for the animated reset in ResetCameraToOrigin.
        /// </summary>
        [SerializeField]
        private AnimationCurve autoMoveCurve;
        [SerializeField]
        private float autonMoveTime;

        /// <summary>
        /// 摄像机缩放最小距离
        /// </summary>
        [SerializeField]
        private float scaleMin = 3f;

        #region 内部值
        private bool requireInit = true;
        /// <summary>
        /// 旋转中心
        /// </summary>
        private Transform center;
        /// <summary>
        /// 物体的顶面高度
        /// </summary>
        private float planeY;
        /// <summary>
        /// 摄像头缩放范围
        /// </summary>
        private Vector2 scaleRange;
        /// <summary>
        /// 可移动范围
        /// </summary>
        private Bounds translateRange;
        /// <summary>
        /// 鼠标移动起点
        /// </summary>
        private Vector3 mousePosition;
        /// <summary>
        /// 累计缩放值
        /// </summary>
        private float totalScale;
        /// <summary>
        /// 当前缩放值
        /// </summary>
        private float currScale;
        /// <summary>
        /// 累计旋转总量
        /// </summary>
        private float totalAngle;
        /// <summary>
        /// 已旋转量
        /// </summary>
        private float rotatedAngle;
        /// <summary>
        /// 记录角度
        /// </summary>
        private float angleOffset;
        /// <summary>
        /// 累计移动总量
        /// </summary>
        private Vector2 totalDistance;
        /// <summary>
        /// 已移动量
        /// </summary>
        private Vector2 movedDistance;
        /// <summary>
        /// 备份
        /// </summary>
        private Vector3 centerPosBackup;
        private Quaternion centerRotBackup;
        /// <summary>
        /// 拖拽状态
        /// </summary>
        private bool translating;
        /// <summary>
        /// 旋转状态
        /// </summary>
        private bool rotating;
        /// <summary>
        /// 锁定镜头
        /// </summary>
        private bool lockMovement;
        /// <summary>
        /// 对镜头的缓存
        /// </summary>
        private Vector3 posTemp;
        private Quaternion rotTemp;
        #endregion
        public override void Init(params object[] args)
        {
            // args[0] must be an int level id and args[1] a Bounds, or the casts throw.
            int levelId=(int)args[0];
            Bounds b = (Bounds)args[1];
            // After the first Init, later calls only snap back to the backups until _OnDisable
            // sets requireInit again.
            if (!requireInit)
            {
                ResetCamera(false);
                return;
            }
            requireInit = false;

            LevelInfo levelInfo = CfgManager.Instance.GetTable<LevelInfoTable>().GetRecord(levelId);
            if (levelInfo == null || !levelInfo.hasSceneResources)
            {
                // Default placement uses the bounds' max x and z. For example, with x 3 and z 4,
                // dis is 5 × 2 = 10 and the direction is (-3, 7, -4) normalised, so the camera
                // sits 10 units from the centre, raised and toward negative x and z.
                float x = b.max.x, z = b.max.z;
                float dis = Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(z, 2)) * 2;
                Self.transform.position = (new Vector3(-x, x + z, -z)).normalized * dis + b.center;
            }

            // A pivot from an earlier Init is destroyed before a new one is made.
            if (center != null) Object.Destroy(center.gameObject);
            var centerGo = new GameObject("Center");
            translateRange = b;
            center = centerGo.transform;
            // Height of the plane the pivot sits on: the bounds' centre y plus Grid.HalfSize.
            planeY = b.center.y + Grid.HalfSize;
            //中心点随物体中心点移动
            InitOrigin();
            // Cleared before being added, since Init can run more than once. The listener returns
            // InitOrigin's status code.
            TSingleton<EventManager>.Instance.RemoveEvent(CameraEvent.LevelCamera_SetOrigin);
            TSingleton<EventManager>.Instance.AddEventListener<int>(CameraEvent.LevelCamera_SetOrigin, InitOrigin);
        }

        /// <summary>
        /// pause/exit 启用该模块时要做的事情
        /// </summary>
        protected override void _OnEnable()
        {
            // GetCenter hands out the pivot transform. The LockMovement listener returns false
            // when the lock already has the requested state and true when it changed.
            TSingleton<EventManager>.Instance.AddEventListener(CameraEvent.LevelCamera_GetCenter, () => center);
            TSingleton<EventManager>.Instance.AddEventListener(CameraEvent.LevelCamera_Reset, () => ResetCamera());
            TSingleton<EventManager>.Instance.AddEventListener<bool, bool>(CameraEvent.LevelCamera_LockMovement, flag =>
             {
                 if (lockMovement == flag)
                     return false;
                 lockMovement = flag;
                 return true;
             });
            // Restores the pose cached at the last disable, or the one InitOrigin stored.
            TransferTo_Lock(posTemp, rotTemp);
        }

        /// <summary>
        /// 禁用该模块时要做的事情
        /// </summary>
        protected override void _OnDisable()
        {
            TSingleton<EventManager>.Instance.RemoveEvent(CameraEvent.LevelCamera_GetCenter);
            TSingleton<EventManager>.Instance.RemoveEvent(CameraEvent.LevelCamera_Reset);
            TSingleton<EventManager>.Instance.RemoveEvent(CameraEvent.LevelCamera_LockMovement);
            // The pose is kept for the next enable only when the controller is not occupied.
            if (!TMonoSingleton<CameraController>.Instance.IsOccupied)
            {
                posTemp = Self.transform.position;
                rotTemp = Self.transform.rotation;
            }
            // Makes the next Init rebuild the pivot and origin instead of just resetting.
            requireInit = true;
        }

        protected override void _Refresh()
        {
            // Space starts an animated reset and skips all other input for that frame.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                ResetCamera(true);
                return;
            }

            UpdateRotateAngle();
            RotateCamera();

            ScaleView();

            // The lock blocks only panning; rotation and zoom still run.
            if (!lockMovement)
            {
                UpdateTranslateDistance();
                TranslateCamera();
            }
        }

        private void ResetCamera(bool useAnimation)
        {
            // Setting the targets equal to the applied values ends any easing in progress, so
            // leftover motion cannot undo the reset.
            totalAngle = rotatedAngle;
            totalDistance = movedDistance;
            totalScale = currScale;

            if (!useAnimation)
                ResetCamera();
            else
                TMonoSingleton<CameraController>.Instance.StartCoroutine(ResetCameraToOrigin());
        }
        protected override void ResetCamera()
        {
            // Running tweens are stopped first so they cannot move the camera after it snaps to
            // the backups.
            Self.transform.StopAllTweenImmediately();
            base.ResetCamera();
            center.position = centerPosBackup;
            center.rotation = centerRotBackup;
            angleOffset = 0;
        }

        /// <summary>
        /// 更新旋转角度
        /// </summary>
        private void UpdateRotateAngle()
        {
            float deltaX = 0;
            float speed = 0;

            speed = PCParams.rotationSpeed;
            if (Input.GetMouseButtonDown(1))
            {
                // A right press over UI does not start rotation. The press frame only records the
                // starting mouse point.
                rotating = !UIUtilities.IsPointerOverUIObject(Input.mousePosition);
                mousePosition = Input.mousePosition;
                return;
            }
            else if (rotating && Input.GetMouseButton(1))
            {
                deltaX = Input.mousePosition.x - mousePosition.x;
                mousePosition = Input.mousePosition;
            }
            if (rotating)
            {
                // Reversing direction drops whatever rotation is still pending the other way. For
                // example, with 30 pending and a drag of -2, both values go to 0 and the target
                // becomes -2 × speed.
                if (deltaX * totalAngle < 0)
                    totalAngle = rotatedAngle = 0;
                totalAngle += deltaX * speed;
            }
            if (Input.GetMouseButtonUp(1))
            {
                rotating = false;
            }
        }
        /// <summary>
        /// 摄像机开始转动
        /// </summary>
        private void RotateCamera()
        {
            if (rotatedAngle == totalAngle)
                return;
            float speed = PCParams.interpolationSpeed;
            float temp = rotatedAngle;
            // Each frame the applied value closes interpolationSpeed of the remaining gap. With
            // 0.15 and a target of 100, it goes 15, 27.75 and so on.
            rotatedAngle = Mathf.Lerp(rotatedAngle, totalAngle, speed);

            // The frame's lerp step is scaled by frame time before it is applied. For example, a
            // step of 15 at 0.016 s turns the camera 0.24 degrees. Once the step is at most 1e-5,
            // both values reset to 0 and easing ends.
            float delta = (rotatedAngle - temp) * Time.unscaledDeltaTime;
            if (Mathf.Abs(delta) <= 1e-05f)
            {
                rotatedAngle = totalAngle = 0;
                return;
            }
            // The camera orbits the pivot about world up, and the pivot turns by the same amount
            // so its right and forward axes, which panning uses, follow the view. angleOffset
            // keeps the net turn for the animated reset.
            Self.transform.RotateAround(center.position, Vector3.up, delta);
            center.Rotate(Vector3.up, delta);
            angleOffset = (angleOffset + delta) % 360;
        }


        /// <summary>
        /// 缩放视角
        /// </summary>
        private void ScaleView()
        {
            // Scrolling over UI is ignored.
            if (UIUtilities.IsPointerOverUIObject(Input.mousePosition))
                return;

            float deltaY = 0, speed = 0, moveMax = 1;

            deltaY = Input.GetAxis("Mouse ScrollWheel");
            speed = PCParams.scaleSpeed;
            moveMax = PCParams.interpolationSpeed;

            // As with rotation, scrolling the other way discards the pending zoom.
            if (deltaY * totalScale < 0)
                currScale = totalScale = 0;
            totalScale += deltaY * speed;
            if (currScale == totalScale)
                return;

            float temp = currScale;
            currScale = Mathf.Lerp(currScale, totalScale, moveMax);

            float delta = (currScale - temp) * Time.unscaledDeltaTime;
            if (Mathf.Abs(delta) <= 1e-05f)
            {
                currScale = totalScale = 0;
                return;
            }
            // A positive delta moves the camera forward, toward the pivot.
            Self.transform.Translate(Self.transform.forward * delta, Space.World);
            // min is the nearest allowed point (scaleMin in front of the pivot) and max the
            // farthest (scaleRange.y). A positive xTemp means the camera has passed min; a
            // negative yTemp means it is behind max. With a range of (3, 20), a distance of 2
            // snaps to 3 and 25 snaps to 20.
            Vector3 min = center.position - Self.transform.forward * scaleRange.x;
            Vector3 max = center.position - Self.transform.forward * scaleRange.y;
            float xTemp = Vector3.Dot(Self.transform.position - min, Self.transform.forward);
            float yTemp = Vector3.Dot(Self.transform.position - max, Self.transform.forward);
            if (xTemp > 0)
                Self.transform.position = min;
            else if (yTemp < 0)
                Self.transform.position = max;
        }

        /// <summary>
        /// 更新移动距离
        /// </summary>
        private void UpdateTranslateDistance()
        {
            // A left press over UI does not start panning.
            if (Input.GetMouseButtonDown(0))
            {
                translating = !UIUtilities.IsPointerOverUIObject(Input.mousePosition);
                mousePosition = Input.mousePosition;
                return;
            }
            else if (translating && Input.GetMouseButton(0))
            {
                Vector2 deltaPos = Input.mousePosition - mousePosition;
                // Each axis drops its pending distance when the drag reverses on that axis.
                if (deltaPos.x * totalDistance.x < 0)
                    totalDistance.x = movedDistance.x = 0;
                if (deltaPos.y * totalDistance.y < 0)
                    totalDistance.y = movedDistance.y = 0;
                totalDistance += deltaPos * PCParams.moveSpeed;
                mousePosition = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                translating = false;
            }
        }

        /// <summary>
        /// 摄像头移动处理
        /// </summary>
        private void TranslateCamera()
        {
            if (movedDistance == totalDistance)
                return;

            float speed = PCParams.interpolationSpeed;

            Vector2 temp = movedDistance;
            movedDistance.x = Mathf.Lerp(movedDistance.x, totalDistance.x, speed);
            movedDistance.y = Mathf.Lerp(movedDistance.y, totalDistance.y, speed);
            // The camera's offset from the pivot is taken before the pivot moves, so the camera
            // keeps the same relative position.
            Vector3 tempOffset = Self.transform.position - center.position;

            Vector2 second = movedDistance - temp;
            second *= Time.unscaledDeltaTime;

            // Each axis ends its easing on its own once its step falls to 1e-5 or less.
            if (Mathf.Abs(second.x) <= 1e-05f)
                totalDistance.x = movedDistance.x = 0;
            else
                center.Translate(-center.right * second.x, Space.World);

            if (Mathf.Abs(second.y) <= 1e-05f)
                totalDistance.y = movedDistance.y = 0;
            else
                center.Translate(-center.forward * second.y, Space.World);

            // The pivot is clamped to the level bounds on x and z only; its height is left alone.
            float x = Mathf.Clamp(center.position.x, translateRange.min.x, translateRange.max.x);
            float z = Mathf.Clamp(center.position.z, translateRange.min.z, translateRange.max.z);
            center.position = new Vector3(x, center.position.y, z);
            Self.transform.position = center.position + tempOffset;
        }
        /// <summary>
        /// Returns 0 on success, 1 if the camera is less than 10° above the top plane, 2 if more
        /// than 80°, and 3 if it is within scaleMin of the new pivot. Any nonzero result leaves the
        /// pivot and backups unchanged.
        /// </summary>
        private int InitOrigin()
        {
            //防止物体是倾斜的
            Vector3 adjustVec = translateRange.center;
            // The pivot target is the bounds centre raised to the top plane, not the possibly
            // tilted object's own centre.
            adjustVec.y = planeY;
            float disTemp;
            var oriRay = Self.transform.position - adjustVec;
            // The dot product of the unit direction with up is the sine of the camera's elevation.
            // A camera at offset (0, 10, 10) gives 0.707, which is 45 degrees and accepted.
            disTemp = Vector3.Dot(oriRay.normalized, Vector3.up);
            if (disTemp < Mathf.Sin(10f * Mathf.Deg2Rad))
                return 1;
            if (disTemp > Mathf.Sin(80f * Mathf.Deg2Rad))
                return 2;

            // Code 3: the camera is already within scaleMin of the pivot, so there would be no
            // room to zoom in.
            if (Vector3.Distance(Self.transform.position, adjustVec) <= scaleMin)
                return 3;

            center.position = adjustVec;

            // The pivot's forward is the camera's view flattened onto the ground, which keeps
            // panning horizontal. The 80 degree cap stops this vector from becoming zero.
            Self.transform.LookAt(center);
            angleOffset = 0;
            center.forward = new Vector3(Self.transform.forward.x, 0, Self.transform.forward.z);

            // The starting distance becomes the farthest zoom-out allowed.
            scaleRange = new Vector2(scaleMin, Vector3.Distance(Self.transform.position, center.position));
            centerPosBackup = center.position;
            centerRotBackup = center.rotation;
            // Also seeds the cached pose, so the next enable returns to this origin.
            cameraPosBackup = posTemp=Self.transform.position;
            cameraRotBackup = rotTemp=Self.transform.rotation;
            return 0;
        }

        private IEnumerator ResetCameraToOrigin()
        {
            Vector3 fromPosition = center.position;
            // Wraps the angle into the range -180 to 180 so the reset takes the shorter turn. For
            // example, 270 becomes -90, giving a +90 turn instead of -270.
            var angleOffsetTemp = Mathf.Abs(angleOffset) <= 180 ? angleOffset : angleOffset - Mathf.Sign(angleOffset) * 360;
            float fromScale = Vector3.Distance(Self.transform.position, center.position);

            float timer = 0;
            // The controller is marked occupied for the animation and freed after it.
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, true, false);
            for (; ; )
            {
                timer += Time.unscaledDeltaTime;
                // t comes from the curve at the normalised time. The loop ends on the frame t
                // equals 1.
                float t = autoMoveCurve.Evaluate(Mathf.Clamp01(timer / autonMoveTime));
                Vector3 newPositon = Vector3.Lerp(fromPosition, centerPosBackup, t);
                Self.transform.position += newPositon - center.position;
                center.position = newPositon;

                // This is the frame's turn: the target total of -angleOffsetTemp × t minus what
                // has already been applied. With an offset of 60, t = 0.5 turns -30 (offset 30)
                // and t = 1 turns another -30 (offset 0).
                float newAngle = Mathf.Lerp(0, -angleOffsetTemp, t) - (angleOffset - angleOffsetTemp);
                Self.transform.RotateAround(center.position, Vector3.up, newAngle);
                center.transform.Rotate(Vector3.up, newAngle);
                angleOffset += newAngle;

                // The distance eases from the starting distance to scaleRange.y, placing the
                // camera back along its forward from the pivot.
                float newScale = Mathf.Lerp(fromScale, scaleRange.y, t);
                Self.transform.position = center.position - Self.transform.forward * newScale;

                if (t == 1)
                    break;
                yield return null;
            }
            // Final snap to the exact backups, which also stops tweens and clears angleOffset.
            ResetCamera();
            TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, false);
        }

        /// <summary>
        /// The tuning set read through PCParams. interpolationSpeed is the fraction of the
        /// remaining gap that each frame closes.
        /// </summary>
        [System.Serializable]
        public class CameraParams
        {
            [Header("旋转速度")]
            public float rotationSpeed = 10f;
            [Header("缩放速度")]
            public float scaleSpeed = 5f;
            [Header("移动速度")]
            public float moveSpeed = 1f;
            [Header("插值速度")]
            public float interpolationSpeed = .15f;
        }

    }
}
