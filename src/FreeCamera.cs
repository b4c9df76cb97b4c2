/*
 * Fly-through camera: WASD moves along the camera's local X and Z, Q and E along local Y,
 * right-drag looks around, and the scroll wheel dollies forward with eased motion. The last pose
 * is kept in posTemp and rotTemp across deactivation. Enabling glides back to that pose through
 * TransferTo_Lock, which raises the controller's occupied flag and so freezes input until the
 * glide ends. Init sets both the home pose and the remembered pose to position (0,1,0) with no
 * rotation, and Space glides home.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class FreeCamera : CameraBase
{
    [Serializable]
    public class CameraParams
    {
        [Header("旋转速度")]
        public float rotationSpeed = 10f;

        [Header("缩放速度")]
        public float scaleSpeed = 5f;

        [Header("移动速度")]
        public float moveSpeed = 1f;

        [Header("加速倍数")]
        public float extraSpeed = 2.5f;

        [Header("插值速度")]
        public float interpolationSpeed = 0.15f;
    }

    [SerializeField] private CameraParams PCParams = new CameraParams();

    private float totalScale;
    private float currScale;

    private Vector3 posTemp;
    private Quaternion rotTemp;
    private bool isRotating;
    private Vector2 lastMousePos;
    private Vector2 mouseOffset;

    public override void Init(params object[] args)
    {
        cameraPosBackup = Vector3.up;
        cameraRotBackup = Quaternion.identity;

        posTemp = cameraPosBackup;
        rotTemp = cameraRotBackup;
    }
    protected override void _OnEnable()
    {
        isRotating = false;
        TransferTo_Lock(posTemp, rotTemp);
    }
    protected override void _OnDisable()
    {
        //如果当前镜头正在移动过程中, 则禁用时位置记录需要还原为目的地, 防止在后续调用中实际未改变镜头角度
        if (!CameraController.Instance.IsOccupied)
        {
            posTemp = Self.transform.position;
            rotTemp = Self.transform.rotation;
        }
    }

    protected override void _Refresh()
    {
        // The temps are set to the home pose right away, so disabling mid-glide still remembers
        // the destination.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            TransferTo_Lock(cameraPosBackup, cameraRotBackup);
            posTemp = cameraPosBackup;
            rotTemp = cameraRotBackup;
        }
        else
        {
            RotateCamera();
            TranslateCamera();
            ScaleView();
        }
    }

    private void TranslateCamera()
    {
        // Each axis is +1, -1 or 0 from its key pair. The vector is not normalised, so W with D
        // gives (1,0,1) and moves about 1.41 times faster than a single key.
        Vector3 movDir = new Vector3((Input.GetKey(KeyCode.D) ? 1 : 0) - (Input.GetKey(KeyCode.A) ? 1 : 0),
                                    (Input.GetKey(KeyCode.E) ? 1 : 0) - (Input.GetKey(KeyCode.Q) ? 1 : 0),
                                    (Input.GetKey(KeyCode.W) ? 1 : 0) - (Input.GetKey(KeyCode.S) ? 1 : 0));
        // LeftShift multiplies the speed, by 2.5 with the default settings.
        float extraSpeed = Input.GetKey(KeyCode.LeftShift) ? PCParams.extraSpeed : 1f;
        Self.transform.Translate(movDir * PCParams.moveSpeed * extraSpeed * Time.unscaledDeltaTime, Space.Self);
    }

    private void RotateCamera()
    {
        if (Input.GetMouseButtonDown(1))
        {
            isRotating = true;
            lastMousePos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(1))
        {
            isRotating = false;
            // Cleared on release; the next press overwrites it before any offset is computed.
            lastMousePos = Vector2.negativeInfinity;
        }

        if (isRotating)
        {
            Vector2 offset = (Vector2)Input.mousePosition - lastMousePos;
            lastMousePos = Input.mousePosition;
            // Pitch turns about the camera's local right and yaw about world up, so repeated drags
            // never build up roll.
            Self.transform.rotation = Quaternion.AngleAxis(-offset.y * PCParams.rotationSpeed * Time.unscaledDeltaTime, Self.transform.right) * Self.transform.rotation;
            Self.transform.rotation = Quaternion.AngleAxis(offset.x * PCParams.rotationSpeed * Time.unscaledDeltaTime, Vector3.up) * Self.transform.rotation; // rotate around Y axis in world space
        }
    }

    /// <summary>
    /// 放缩视角
    /// </summary>
    void ScaleView()
    {
        float scrollValue = 0;
        float scaleSpeed = 0;
        float interpolationSpeed = 1;
        scrollValue = Input.GetAxis("Mouse ScrollWheel");
        scaleSpeed = PCParams.scaleSpeed;
        interpolationSpeed = PCParams.interpolationSpeed;

        //方向改变, 会打断现有缩放过程
        if (scrollValue * totalScale < 0f)
        {
            currScale = totalScale = 0f;
        }

        totalScale += scrollValue * scaleSpeed;

        //停止
        if (currScale == totalScale)
        {
            return;
        }

        //缓动
        float temp = currScale;
        // Worked example: a scroll of 0.1 with scaleSpeed 5 makes totalScale 0.5. With
        // interpolationSpeed 0.15, currScale goes from 0 to 0.075, moving the camera 0.075 times
        // the frame's delta time.
        currScale = Mathf.Lerp(currScale, totalScale, interpolationSpeed);
        float scaleDistance = (currScale - temp) * Time.unscaledDeltaTime;
        if (Mathf.Abs(scaleDistance) <= 0.00001f) //一直缩放到0的话会导致上面基于方向的检测失效，从而无法往反方向继续滚动，因此需要重置
        {
            currScale = totalScale = 0;
            return;
        }
        Self.transform.Translate(Self.transform.forward * scaleDistance, Space.World);
    }

}
