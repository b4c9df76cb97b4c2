/*
 * Frames a target by tweening the main camera in unscaled time, so the camera still moves while
 * the game is paused. Init saves the camera's current pose first, and disabling the mode tweens
 * back to that pose in 0.1 seconds. An EnemyController argument is framed using its collider
 * bounds and a direction from the global settings table. Any other arguments are read as an
 * explicit position, rotation and duration, and EnemyShowCameraDone is dispatched when the
 * rotation tween ends.
 */
using System;
using System.Collections.Generic;
using EasyTweener;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Events;

[Serializable]
public class FocusCamera : CameraBase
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

    private List<Tween> tweens = new List<Tween>();
    private Vector3 posTemp;
    private Quaternion rotTemp;

    public override void Init(params object[] args)
    {
        posTemp = CameraController.Instance.MainCamera.transform.position;
        rotTemp = CameraController.Instance.MainCamera.transform.rotation;
        if (args[0] is EnemyController)
            FocusTransform(args);
        else
        {
            //挪出遮罩镜头位置
            posTemp = CameraController.Instance.MainCamera.transform.position;
            rotTemp = CameraController.Instance.MainCamera.transform.rotation;
            TranslateCamera((Vector3)args[0], (Quaternion)args[1], (float)args[2],
                            ()=>TSingleton<EventManager>.Instance.DispatchEvent(UIEvent.EnemyShowCameraDone));
        }
            
    }

    protected override void _OnEnable()
    {
    }

    protected override void _OnDisable()
    {
        TranslateCamera(posTemp, rotTemp, 0.1f);
    }

    protected override void _Refresh()
    {
    }
    
    private void FocusTransform(params object[] args)
    {
        float fovy = Self.fieldOfView * Mathf.Deg2Rad;
        float fovx = Mathf.Atan(Mathf.Tan(fovy / 2) / Self.aspect);
        Transform targetTransform = (args[0] as EnemyController).transform;
        var settingTb = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>();
        var setting = settingTb.GetRecord("Global");
        Vector3 direction = setting.FocusCameraDirection;
        Vector3 forward = -targetTransform.TransformVector(direction);

        // This vector lies perpendicular to forward, in the plane of forward and world up. For
        // forward (0,0,1), forward×up is (-1,0,0), and crossing that with forward gives (0,1,0).
        // LookRotation uses it as the up direction, so the shot has no roll.
        var right = Vector3.Cross(Vector3.Cross(forward, new Vector3(0, 1, 0)), forward);
        var targetRot = Quaternion.LookRotation(forward, right);

        Collider col = targetTransform.GetComponent<Collider>();
        // Worked example for the distance computed next: a 2-unit-tall upright enemy seen level
        // projects to 2. With a 60 degree vertical field of view, the distance is 2×1.5/(2×tan
        // 30°) ≈ 2.6, so the enemy fills about two thirds of the frame height. The sideways offset
        // is zero when CameraDelta is 0.5.
        float height = col.bounds.size.y;
        //居中d1
        float step = Mathf.Abs(Vector3.Dot(right.normalized, targetTransform.up.normalized * height)) * 1.5f / (2 * Mathf.Tan(fovy / 2));
        //偏移d2
        float offset = (float)(step / (2 * Mathf.Tan(fovx)) * 2 * (0.5 - setting.CameraDelta));
        //模型长宽厚
        float h = Math.Max(Math.Max(Vector3.Dot(col.bounds.size.x * targetTransform.right, forward),
                                    Vector3.Dot(col.bounds.size.y * targetTransform.up, forward)),
                           Vector3.Dot(col.bounds.size.z * targetTransform.forward, forward));
        //防止距离太近
        if(step < Self.nearClipPlane)
        {
            // Used only when the fitted distance falls inside the near clip plane. h, the largest
            // bounds extent projected on forward, pushes the camera back past the model's depth.
            step = Self.nearClipPlane + h;
        }
        // Starts from the bounds centre, backs off along forward by step, and shifts sideways
        // along the camera's current right rather than the target rotation's right.
        Vector3 targetPos = (col.bounds.max + col.bounds.min) / 2
                                     - forward * step
                                     + Self.transform.right * offset;
        TranslateCamera(targetPos, targetRot);
    }

    private void TranslateCamera(Vector3 targetPos, Quaternion targetRotation, float TranslateTime=0.2f, UnityAction callback=null)
    {
        Self.transform.DoTranslate(targetPos, TranslateTime, TweenMode.Smooth).SetIsUnscaleTime(true);
        Self.transform.DoRotation(targetRotation, TranslateTime, TweenMode.Smooth, callback).SetIsUnscaleTime(true);
    }
}
