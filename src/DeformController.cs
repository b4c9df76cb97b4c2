/*
 * Squashes or stretches an enemy by tweening its scale to a multiple of its current scale, holds
 * it, then eases back to the EnemyInfoTable scale times BodySize. One tween drives the shape, and
 * a second, value-only tween serves as the timer that starts the return.
 */
using EasyTweener;
using UnityEngine;

public class DeformController
{
    private const float EaseDuration = 0.6f;

    private EnemyController m_controller;
    private EasyTweener.Tween m_timerTween;
    private EasyTweener.Tween m_deformTween;

    public DeformController(EnemyController controller)
    {
        m_controller = controller;
    }

    public void Deform(Vector3 scale, float duration)
    {
        m_deformTween?.StopImmediately();
        m_timerTween?.StopImmediately();

        // The target comes from the scale at call time, before the reset below, so it multiplies
        // whatever scale the enemy has then.
        var targetScale = new Vector3(m_controller.transform.localScale.x * scale.x, 
                                        m_controller.transform.localScale.y * scale.y,
                                        m_controller.transform.localScale.z * scale.z);
        var initScale = TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>()
                                .GetRecord(m_controller.Info.ID).Scale;
        m_controller.transform.localScale = Vector3.one * m_controller.BodySize *initScale;

        m_deformTween = m_controller.transform.DoScale(targetScale, EaseDuration, EasyTweener.TweenMode.Normal, () => 
                                        {
                                            m_deformTween = null;
                                        })
                                        .SetCustomCurve("EnemyDeform");
        
        // The setter does nothing; the tween only waits duration plus the ease time before calling
        // onRecoverDeform. So the shape is held for duration after the shape tween ends.
        m_timerTween = EasyTweener.ValueTween.To(() => 0f, (v) => 
                                                        {

                                                        }, 0f, duration + EaseDuration, EasyTweener.TweenMode.Normal, onRecoverDeform);
    }

    public void Clear()
    {
        m_deformTween?.StopImmediately();
        m_timerTween?.StopImmediately();
        m_timerTween = null;
        m_deformTween = null;
    }

    public void Recover()
    {
        m_timerTween?.Stop();
        m_deformTween?.Stop();

        m_timerTween = null;
        m_deformTween = null;
    }

    private void onRecoverDeform()
    {
        // The return tween is not stored, so Deform and Clear cannot stop it.
        m_timerTween = null;

        var initScale = TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>()
                                .GetRecord(m_controller.Info.ID).Scale;
        m_controller.transform.DoScale(Vector3.one * m_controller.BodySize * initScale, EaseDuration)
                              .SetCustomCurve("EnemyDeform");
    }
}
