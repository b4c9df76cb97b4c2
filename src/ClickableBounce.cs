/*
 * Plays a squash-and-stretch bounce on click: the object stretches on Y and narrows on X and Z,
 * then springs back to its first scale.
 */
using UnityEngine;
using EasyTweener;

public class ClickableBounce : MonoBehaviour, IClickable
{
    [SerializeField] float Scale_Y = 1.4f;
    [SerializeField] float Scale_X = 0.8f;
    [SerializeField] float Duration_1 = 0.2f;
    [SerializeField] float Duration_2 = 0.6f;
    private TweenSequence m_sequence;

    public void Click()
    {
        // Clicks are ignored while a bounce runs, because onSequenceCompleted is what clears the
        // sequence.
        if (m_sequence != null)
            return;
        
        // With scale (1,1,1) and the defaults, the object goes to (0.8,1.4,0.8) in 0.2 s, then
        // back to (1,1,1) in 0.6 s.
        Vector3 oldScale = transform.localScale;
        m_sequence = TMonoSingleton<EasyTween>.Instance.Sequence();
        m_sequence.Append(transform.DoScale(new Vector3(oldScale.x * Scale_X, oldScale.y * Scale_Y, oldScale.z * Scale_X), Duration_1, mode: TweenMode.Parabola))
            .Append(transform.DoScale(oldScale, Duration_2, mode: TweenMode.Normal).SetCustomCurve("Bounce"))
            .OnCompleted(onSequenceCompleted).Play();
    }

    void onSequenceCompleted()
    {
        m_sequence = null;
    }
}
