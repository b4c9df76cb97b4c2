/*
 * Full-screen mask animated through the material's "_Scale" property along a curve. The bool
 * packet chooses the direction, and when it is false the view closes itself from Refresh.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MaskView : UIView
{
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private float duration = 0.6f;
    [SerializeField] private float max;

    private Material material;
    private bool showMask; // 是否表示遮罩显示

    protected override void InitOnce()
    {
        material = GetUIComponent<RawImage>("RawImage").material;
    }

    protected override IEnumerator ShowAnimation()
    {
        // isActived stays false for as long as the mask animation runs.
        isActived = false;
        yield return ScaleMask(0, max, duration);
        isActived = true;
    }

    protected override void Init()
    {
        showMask = (bool)Datapacket;
    }

    protected override void Refresh()
    {
        if (!showMask)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(this); // 如果关闭遮罩就关闭视图
        }
    }

    private IEnumerator ScaleMask(float min, float max, float duration)
    {
        float timer = 0;
        material.SetFloat("_Scale", showMask ? max : min);
        // When hiding, the mask first holds at min for one real second before animating.
        if (!showMask) yield return new WaitForSecondsRealtime(1f); // 等镜头拉远提示视野消失
        while (timer < duration)
        {
            timer += Time.unscaledDeltaTime;
            float t = timer / duration;
            // Halfway through, t is 0.5 either way; at the end the curve is sampled at 0 when
            // showing and at 1 when hiding, so the two directions run along the curve in opposite
            // order.
            t = curve.Evaluate(showMask ? 1 - t : t); // 控制显示遮罩的动画
            material.SetFloat("_Scale", Mathf.Lerp(min, max, t));
            yield return null;
        }
    }
}
