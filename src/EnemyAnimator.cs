/*
 * Wraps the Animator found under this object. It drives a "MoveSpeed" parameter from a base speed
 * and a multiplier, and it avoids restarting a state that is already playing or being blended to.
 * It crossfades in seconds or in normalized time depending on whether the current clip loops. It
 * can fit a clip into a given duration through a speed parameter, and it pauses or resumes through
 * playback mode.
 */
using UnityEngine;

public class EnemyAnimator : MonoBehaviour
{

    public Animator animator { get; private set; }

    /// <summary>
    /// Set by SetBaseMoveSpeed; SetMoveSpeed multiplies it by the speed it is given.
    /// </summary>
    private float baseMoveSpeed;
    /// <summary>
    /// Base times the speed passed to SetBaseMoveSpeed; e.g. base 2 and speed 1.5 give 3, so
    /// SetMoveSpeedRate(0.5) then sets 1.5 and ResetMoveSpeed restores 3.
    /// </summary>
    private float originSpeed;

    private bool m_isPause;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void SetBaseMoveSpeed(float baseSpeed, float speed)
    {
        baseMoveSpeed = baseSpeed;
        originSpeed = speed * baseSpeed;
        animator.SetFloat("MoveSpeed", speed * baseSpeed);
    }

    public void SetMoveSpeed(float speed)
    {
        animator.SetFloat("MoveSpeed", baseMoveSpeed * speed);
    }

    public void SetMoveSpeedRate(float rate)
    {
        animator.SetFloat("MoveSpeed", originSpeed * rate);
    }

    public void SetFloatParam(string name, float value)
    {
        animator.SetFloat(name, value);
    }

    public void ResetMoveSpeed()
    {
        animator.SetFloat("MoveSpeed", originSpeed);
    }

    public void SetActive(bool isActive)
    {
        animator.enabled = isActive;
    }

    public void SetAnimationPrograss(float normalizedTime)
    {
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        // Restarts the current state of layer 0 at normalizedTime, where 0 is its start and 1 its
        // end.
        animator.Play(stateInfo.shortNameHash, 0, normalizedTime);
    }

    /// <summary>
    /// Only layer 0 is checked for the current state and the transition target.
    /// </summary>
    public void Play(string name, bool isTranslate = true)
    {
        int layerIndex = 0;
        AnimatorStateInfo curState = animator.GetCurrentAnimatorStateInfo(layerIndex);
        if (curState.IsName(name))
        {
            return;
        }

        AnimatorStateInfo nextState = animator.GetNextAnimatorStateInfo(layerIndex);
        if (animator.IsInTransition(layerIndex) && nextState.IsName(name))
        {
            return;
        }

        SwitchTo(name, isTranslate);
    }

    /// <summary>
    /// m_isPause keeps StartPlayback and StopPlayback paired, so repeated calls do nothing.
    /// </summary>
    public void Pause()
    {
        if (m_isPause)
        {
            return;
        }

        m_isPause = true;
        animator.StartPlayback();
    }

    public void Continue()
    {
        if (!m_isPause)
        {
            return;
        }

        m_isPause = false;
        animator.StopPlayback();
    }

    public void SwitchTo(string name, bool isTranslate = true)
    {
        if (isTranslate)
        {
            // CrossFadeInFixedTime reads 0.1 as seconds, while CrossFade reads it as a fraction of
            // the state's length.
            if (getCurrentClipIsLoop())
            {
                animator.CrossFadeInFixedTime(name, 0.1f);
            }
            else
            {
                animator.CrossFade(name, 0.1f);
            }
        }
        else
        {
            animator.Play(name);
        }
    }

    /// <summary>
    /// 按持续时间播放动画
    /// </summary>
    /// <param name="name">动画名字</param>
    /// <param name="speedParamName">动画速度参数名字</param>
    /// <param name="duration">持续时间</param>
    /// <param name="isTranslate">是否平滑过渡</param>
    public bool SwitchTo(string name, string speedParamName, float duration, bool isTranslate = true)
    {
        var length = getAnimationClipLength(name);
        if (length == 0)
        {
            return false;
        }

        // e.g. a 2 s clip with duration 0.5 sets the parameter to 4. A length of 0 means there is
        // no animator, no controller or no clip of that name, and nothing is played.
        var speed = length / duration;
        SetFloatParam(speedParamName, speed);
        SwitchTo(name, isTranslate);
        return true;
    }


    /// <summary>
    /// 获得指定动画片段的长度
    /// </summary>
    /// <param name="name">动画名字</param>
    public float getAnimationClipLength(string name)
    {
        if (animator == null)
            return 0f;
        var ac = animator.runtimeAnimatorController;
        if (ac == null)
        {
            return 0f;
        }

        // Clips are matched by clip name, so a state named differently from its clip is not found.
        foreach (var clip in ac.animationClips)
        {
            if (clip.name == name)
                return clip.length;
        }

        return 0f;
    }

    private bool getCurrentClipIsLoop()
    {
        var state = animator.GetCurrentAnimatorStateInfo(0);
        var ac = animator.runtimeAnimatorController;
        if (ac == null)
        {
            return false;
        }

        foreach (var clip in ac.animationClips)
        {
            // Clip names are compared with the current state's name; no match counts as not
            // looping.
            if (state.IsName(clip.name))
            {
                return clip.isLooping;
            }
        }

        return false;
    }
}
