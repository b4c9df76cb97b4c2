/*
 * Flies the camera toward a target point with a custom-curved tween and keeps it looking at that
 * point on each refresh. While the mode is active, pause and continue events control the tween.
 */
using System;
using EasyTweener;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class FinalKillCamera : CameraBase
{
    [SerializeField] private Vector3 Offset;
    private Tween m_moveTween;
    private Vector3 m_targetPos;

    public override void Init(params object[] args)
    {
        // Expects args[0] as a Vector3 and args[1] as a float. The target height is replaced by
        // the CraftPos height of tile [0,0], so the camera aims at board level.
        Vector3 pos = (Vector3)args[0];  //获取敌人坐标
        float duration = (float)args[1];
        float height = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[0, 0].CraftPos.y;
        pos.y = height;
        m_targetPos = pos;
        var targetPos = pos + Offset;
        m_moveTween = Self.transform.DoTranslate(targetPos, duration, TweenMode.Smooth).SetCustomCurve("FinalKill");
    }
    protected override void _Refresh()
    {
        Self.transform.LookAt(m_targetPos, Vector3.up) ;     
    }

    protected override void _OnEnable()
    {
        TSingleton<EventManager>.Instance.AddEventListener(CameraEvent.FinalKillCamera_Continue, _continue);
        TSingleton<EventManager>.Instance.AddEventListener(CameraEvent.FinalKillCamera_Pause, _pause);
    }

    protected override void _OnDisable()
    {
        // Stops the tween before restoring the backup pose so the tween cannot keep moving the
        // camera afterward.
        m_moveTween?.StopImmediately();
        ResetCamera();
        TSingleton<EventManager>.Instance.RemoveEvent(CameraEvent.FinalKillCamera_Continue);
        TSingleton<EventManager>.Instance.RemoveEvent(CameraEvent.FinalKillCamera_Pause);
    }
    void _pause()
    {
        m_moveTween?.Pause();
    }

    void _continue()
    {
        m_moveTween?.Continue();
    }
}
