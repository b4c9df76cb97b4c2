/*
 * Common base for the camera modes that CameraController drives. SetActive runs the enable and
 * disable hooks only when the state actually changes. Refresh passes per-frame work to _Refresh
 * only while the mode is active. TransferTo_Lock tweens the main camera and broadcasts the
 * occupied flag that pauses refreshing.
 */
using System;
using EasyTweener;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public abstract class CameraBase
{
    protected virtual Camera Self
    {
        get
        {
            return CameraController.Instance.MainCamera;
        }
    }
    public bool IsActive
    {
        get;
        protected set;
    }

    protected Vector3 cameraPosBackup;
    protected Quaternion cameraRotBackup;

    [SerializeField] protected AnimationCurve transferCurve;
    [SerializeField] protected float transferTime;

    /// <summary>
    /// IsActive is written after the hook runs, so inside _OnEnable it still reads false and inside
    /// _OnDisable it still reads true.
    /// </summary>
    public void SetActive(bool value)
    {
        if(value && !IsActive)
        {
            _OnEnable();
        }
        else if(!value && IsActive)
        {
            _OnDisable();
        }
        IsActive = value;
    }

    public void Refresh()
    {
        if (!IsActive) return;
        _Refresh();
    }

    public virtual void Init(params object[] args) { }
    protected virtual void _OnEnable() { }
    protected virtual void _OnDisable() { }
    protected virtual void _Refresh() { }

    protected virtual void ResetCamera()
    {
        Self.transform.position = cameraPosBackup;
        Self.transform.rotation = cameraRotBackup;
    }

    /// <summary>
    /// SetOccupied true is sent before the one-second tweens start, and false is sent only when the
    /// translate tween finishes. CameraController therefore skips Refresh for the whole move.
    /// </summary>
    protected void TransferTo_Lock(Vector3 targetPosition, Quaternion targetRotation)
    {
        TSingleton<EventManager>.Instance.DispatchEvent<bool>(CameraEvent.SetOccupied, true);

        Self.transform.DoRotation(targetRotation, 1f, TweenMode.Smooth);
        Self.transform.DoTranslate(targetPosition, 1f, TweenMode.Smooth, () =>
        {
            TSingleton<EventManager>.Instance.DispatchEvent<bool>(CameraEvent.SetOccupied, false);
        });
    }
}
