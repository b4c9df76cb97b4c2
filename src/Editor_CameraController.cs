/*
 * Orbit-style editor camera that circles, zooms and pans around a hidden pivot object named
 * Center, placed at the terrain bounds' centre. Awake disables the component, so Update does
 * nothing until Init has created the pivot and stored the starting poses. Each frame, input is
 * turned into target amounts (totalAngle, totalScale, totalDistance), and the applied amounts
 * chase them by Lerp, giving eased motion. A reversal of input direction zeroes both amounts, so
 * motion stops instead of drifting back. Space, or a second Init call, starts a timed glide back
 * to the stored pose, and all input is ignored during it.
 */
using System;
using UnityEngine;
using RealScene.Level;

public class Editor_CameraController : TSceneSingleton<Editor_CameraController>
{
    #region arguments

    /// <summary>
    /// Built in Init as (scaleMin, starting distance from the camera to the pivot).
    /// </summary>
    private Vector2 scaleRange;
    private Bounds translateRange;

    private Transform center;

    /// <summary>
    /// Holds the last sampled mouse position and is shared by right-drag rotation and left-drag
    /// panning.
    /// </summary>
    private Vector3 mousePosition;

    private Vector2 touchPosition;
    private float touchDistance;
    private Vector2 touchDirection;

    private float totalScale;
    private float currScale;

    private float totalAngle;
    private float rotatedAngle;

    private Vector2 totalDistance;
    private Vector2 movedDistance;

    private Vector3 centerPosBackup;
    private Quaternion centerRotBackup;

    private Vector3 cameraPosBackup;
    private Quaternion cameraRotBackup;

    #endregion

    #region ctrl params

    [SerializeField] private LevelCamera.CameraParams PCParams = new LevelCamera.CameraParams();
    [SerializeField] private LevelCamera.CameraParams AndroidParams = new LevelCamera.CameraParams();
    public float scaleMin = 3f;

    #endregion

    private Camera m_camera;
    public Camera Camera => m_camera;
    public bool isLockTranslate { get; set; }

    #region reset
    private Vector3 basePosition;
    private Quaternion baseRotation;

    private bool isResetting;
    public AnimationCurve autoMoveCurve;
    public float autonMoveTime;
    private float autoMoveTimer;
    #endregion

    #region camera init

    /// <summary>
    /// The pivot's forward is flattened to the horizontal plane. Rotation later turns it only about
    /// world up, so panning along its right and forward never changes its height.
    /// </summary>
    public void Init()
    {
        if (enabled)
        {
            Debug.Log("reset camera");
            ResetCamera();//为了更新包围盒信息
            return;
        }

        GameObject centerObj = new GameObject("Center");

        translateRange = TSceneSingleton<TerrainEditManager>.Instance.GetBounds();

        //摄像机中心初始定位到底板中心同时保持原朝向
        center = centerObj.transform;
        center.position = translateRange.center;
        center.forward = new Vector3(this.transform.forward.x, 0, this.transform.forward.z);

        //摄像机看向中心点
        this.transform.LookAt(center);

        //摄像机距离缩放到一个合适的值
        scaleRange = new Vector2(scaleMin, Vector3.Distance(transform.position, center.position));

        enabled = true;

        //备份默认值
        centerPosBackup = center.position;
        centerRotBackup = center.rotation;
        cameraPosBackup = this.transform.position;
        cameraRotBackup = this.transform.rotation;

        isResetting = false;
    }

    #endregion

    protected override void Awake()
    {
        enabled = false;
        m_camera = GetComponent<Camera>();
    }

    void Update()
    {
        if(isResetting)
        {
            ResetCamera();
            return;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            ResetCamera();
        }

        UpdateRotateAngle();
        RotateCamera();

        ScaleView();

        UpdateTranslateDistance();

        TranslateCamera();
    }

    public void SetBounds(Bounds bounds)
    {
        translateRange = bounds;
    }

    /// <summary>
    /// The first call snapshots the current camera pose and sets isResetting. Update then calls
    /// this every frame to advance the glide, until the timer passes autonMoveTime or the position
    /// lands exactly on the backup. The pivot jumps back to its saved pose at once; only the camera
    /// eases. If autonMoveTime is 0, the timer divided by it becomes infinity, Clamp01 yields 1,
    /// and the camera snaps to the end on the first step.
    /// </summary>
    public void ResetCamera()
    {
        if(!isResetting)
        {
            center.position = centerPosBackup;
            center.rotation = centerRotBackup;

            basePosition = transform.position;
            baseRotation = transform.rotation;

            autoMoveTimer = 0;
            isResetting = true;
        }
        else
        {
            autoMoveTimer += Time.unscaledDeltaTime;
            float value = autoMoveCurve.Evaluate(Mathf.Clamp01(autoMoveTimer / autonMoveTime));

            transform.position = Vector3.Lerp(basePosition, cameraPosBackup, value);
            transform.rotation = Quaternion.Slerp(baseRotation, cameraRotBackup, value);

            if(autoMoveTimer >= autonMoveTime || transform.position.Equals(cameraPosBackup))
            {
                isResetting = false;
            }
        }
    }

    #region Rotation

    /// <summary>
    /// 更新旋转角度
    /// </summary>
    void UpdateRotateAngle()
    {
        float angleDistance = 0;
        float rotationSpeed = 0;

        rotationSpeed = PCParams.rotationSpeed;
        if (Input.GetMouseButtonDown(1))
        {
            mousePosition = Input.mousePosition;
        }
        if (Input.GetMouseButton(1))
        {
            // Only horizontal mouse motion turns the view. The sample point is updated here, so
            // each frame adds just that frame's movement.
            angleDistance = Input.mousePosition.x - mousePosition.x;
            mousePosition = Input.mousePosition;
        }

        //方向改变, 会打断现有旋转过程
        if (angleDistance * totalAngle < 0f)
        {
            totalAngle = rotatedAngle = 0f;
        }

        totalAngle += angleDistance * rotationSpeed;
    }
    /// <summary>
    /// 使视角绕自身y轴旋转
    /// </summary>
    void RotateCamera()
    {
        //停止
        if (rotatedAngle == totalAngle)
        {
            rotatedAngle = totalAngle = 0f;
            return;
        }

        float interpolationSpeed = PCParams.interpolationSpeed;

        //缓动
        float temp = rotatedAngle;
        // Worked example: with rotatedAngle 0, totalAngle 10 and interpolationSpeed 0.15,
        // rotatedAngle becomes 1.5. The view then turns 1.5 times the frame's unscaled delta time
        // in degrees, and later frames add ever smaller steps.
        rotatedAngle = Mathf.Lerp(rotatedAngle, totalAngle, interpolationSpeed);

        float increaseAngle = (rotatedAngle - temp) * Time.unscaledDeltaTime;
        transform.RotateAround(center.position, Vector3.up, increaseAngle);

        // The pivot is turned by the same angle so its forward and right stay aligned with the
        // camera's heading for panning.
        center.Rotate(Vector3.up, increaseAngle);
    }

    #endregion

    #region Scale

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
        currScale = Mathf.Lerp(currScale, totalScale, interpolationSpeed);
        // Zoom moves the camera along its own forward axis in world space without touching the
        // pivot, so only the distance to the centre changes.
        transform.Translate(transform.forward * (currScale - temp) * Time.unscaledDeltaTime, Space.World);
    }

    #endregion

    #region Translate

    /// <summary>
    /// 更新平移位移
    /// </summary>
    void UpdateTranslateDistance()
    {
        if(isLockTranslate)
        {
            return;
        }

        // Because of the else-if, the press frame only records the start point; movement counts
        // from the next frame.
        if (Input.GetMouseButtonDown(0))
        {
            mousePosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            Vector2 direction = Input.mousePosition - mousePosition;

            //方向改变, 会打断现有位移过程
            if (direction.x * totalDistance.x < 0f)
            {
                totalDistance.x = movedDistance.x = 0f;
            }
            if (direction.y * totalDistance.y < 0f)
            {
                totalDistance.y = movedDistance.y = 0f;
            }

            totalDistance += direction * PCParams.moveSpeed;
            mousePosition = Input.mousePosition;
        }
    }

    /// <summary>
    /// 偏移视角
    /// </summary>
    void TranslateCamera()
    {
        //停止
        if (movedDistance.Equals(totalDistance))
        {
            totalDistance = movedDistance = Vector2.zero;
        }

        Vector2 temp = movedDistance;
        float interpolationSpeed = 0;
        interpolationSpeed = PCParams.interpolationSpeed;

        //缓动
        movedDistance.x = Mathf.Lerp(movedDistance.x, totalDistance.x, interpolationSpeed);
        movedDistance.y = Mathf.Lerp(movedDistance.y, totalDistance.y, interpolationSpeed);
        // The camera's offset from the pivot is captured before the pivot moves and reapplied
        // after clamping, so the camera follows the clamped pivot exactly.
        Vector3 deltaPos = transform.position - center.position;
        // The drag direction is negated so the scene follows the cursor: dragging right moves the
        // pivot toward its left.
        center.Translate(-center.right * (movedDistance.x - temp.x) * Time.unscaledDeltaTime, Space.World);
        center.Translate(-center.forward * (movedDistance.y - temp.y) * Time.unscaledDeltaTime, Space.World);

        //边界限定
        float posX = Mathf.Clamp(center.position.x, translateRange.min.x, translateRange.max.x);
        float posZ = Mathf.Clamp(center.position.z, translateRange.min.z, translateRange.max.z);

        center.position = new Vector3(posX, center.position.y, posZ);
        transform.position = center.position + deltaPos;
    }

    #endregion
}
