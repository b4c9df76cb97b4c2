using UnityEngine;

/// <summary>
/// Runs a trap's animation state machine and tells the TrapBase on this object when each state
/// starts. The states, each played on the Animator under its own name:
/// Preview and PreviewBack take turns while a trap that is neither placed nor active shows itself
/// off; an active trap goes to Wait. SetDelay leads from Wait to PreForward (the wind-up), Attack
/// from there to Forward (the attack). Forward gives way to Back when its clip has played through
/// and its attack time is up (SetAttackDuration; -1 means none), unless it loops (SetLoop) and no
/// SetBack asked for the end, and at once when SetBack asks for that; Back returns to Wait when its
/// clip has played through.
/// A clip plays at the state's speed: Speed for Preview and Forward, BackSpeed (its size; a
/// negative one means the clip runs backwards) for PreviewBack and Back, and for PreForward the
/// speed that makes the clip last the delay duration. A state without a clip (the controller has no
/// clip of its name) plays through at once.
/// Requests are taken up by the next Update, one change of state per Update, and wait there until
/// the state they lead from is reached; Stop holds everything until Continue.
/// </summary>
[DisallowMultipleComponent]
public class TrapAnimatorController : MonoBehaviour
{
    private enum State
    {
        None,
        Preview,
        PreviewBack,
        Wait,
        PreForward,
        Forward,
        Back,
    }

    /// <summary>
    /// The trap model's Animator; the first one among the children when none is set.
    /// </summary>
    public Animator animator;

    private TrapBase m_trap;

    private State m_state = State.None;
    /// <summary>
    /// Seconds spent in the current state, stopped time left out.
    /// </summary>
    private float m_stateTime;
    /// <summary>
    /// How far the current state's clip has played, 1 being its end.
    /// </summary>
    private float m_progress;
    private float m_clipLength;

    private bool m_isActive;
    private bool m_isPlace;
    private bool m_hasPreview = true;
    private bool m_isLoop;
    private bool m_isStopped;

    private float m_speed = 1f;
    private float m_backSpeed = -1f;
    private float m_attackDuration = -1f;
    private float m_delayDuration;

    private bool m_isDelayRequested;
    private bool m_isAttackRequested;
    private bool m_isImmediateAttackRequested;
    private bool m_isBackRequested;
    private bool m_isImmediateBackRequested;
    private bool m_isBackFromPoseRequested;

    private TrapBase Trap
    {
        get
        {
            if (m_trap == null)
            {
                m_trap = GetComponent<TrapBase>();
            }
            return m_trap;
        }
    }

    private void Awake()
    {
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
    }

    private void Update()
    {
        if (m_isStopped)
        {
            return;
        }

        m_stateTime += Time.deltaTime;
        if (m_clipLength > 0f)
        {
            m_progress += Time.deltaTime * GetStateSpeed() / m_clipLength;
        }
        else
        {
            m_progress = 1f;
        }

        switch (m_state)
        {
            case State.None:
                if (m_isActive)
                {
                    Enter(State.Wait);
                }
                else if (m_hasPreview && !m_isPlace)
                {
                    Enter(State.Preview);
                }
                break;
            case State.Preview:
                // A trap placed or activated during its preview first plays the way back.
                if (m_progress >= 1f || m_isActive || m_isPlace || !m_hasPreview)
                {
                    Enter(State.PreviewBack);
                }
                break;
            case State.PreviewBack:
                if (m_progress >= 1f)
                {
                    TrapBase trap = Trap;
                    if (trap != null)
                    {
                        trap.PreviewBackStateExit();
                    }

                    if (m_isActive)
                    {
                        Enter(State.Wait);
                    }
                    else if (m_hasPreview && !m_isPlace)
                    {
                        Enter(State.Preview);
                    }
                    else
                    {
                        Enter(State.None);
                    }
                }
                break;
            case State.Wait:
                if (!m_isActive)
                {
                    Enter(State.None);
                }
                else if (m_isImmediateAttackRequested)
                {
                    Enter(State.Forward);
                }
                else if (m_isDelayRequested)
                {
                    Enter(State.PreForward);
                }
                else if (m_isAttackRequested)
                {
                    Enter(State.Forward);
                }
                break;
            case State.PreForward:
                if (m_isAttackRequested || m_isImmediateAttackRequested)
                {
                    Enter(State.Forward);
                }
                break;
            case State.Forward:
                if (m_isImmediateBackRequested)
                {
                    Enter(State.Back);
                }
                else if (m_progress >= 1f)
                {
                    bool isTimeUp = m_attackDuration < 0f || m_stateTime >= m_attackDuration;
                    if (m_isLoop && !(m_isBackRequested && isTimeUp))
                    {
                        Replay();
                    }
                    else if (isTimeUp)
                    {
                        Enter(State.Back);
                    }
                }
                break;
            case State.Back:
                if (m_isImmediateAttackRequested)
                {
                    Enter(State.Forward);
                }
                else if (m_progress >= 1f)
                {
                    Enter(State.Wait);
                }
                break;
        }
    }

    #region 状态参数
    /// <summary>
    /// Asks the attack to give way to Back: without isImmediately at the end it would come to
    /// anyway (its clip played through and its attack time up), even when it loops; with it, at
    /// once, and fromCurrentPose then starts Back where the attack had got to (Back plays the way
    /// back of the attack), so it is over as soon as the way out was. Asked outside the attack, it
    /// is dropped; asked twice before it is taken up, the two add up.
    /// </summary>
    public void SetBack(bool isImmediately = false, bool fromCurrentPose = false)
    {
        if (m_state != State.Forward)
        {
            return;
        }

        m_isBackRequested = true;
        m_isImmediateBackRequested |= isImmediately;
        m_isBackFromPoseRequested |= fromCurrentPose;
    }

    /// <summary>
    /// While on, the attack plays its clip again and again instead of going on to Back.
    /// </summary>
    public void SetLoop(bool isLoop)
    {
        m_isLoop = isLoop;
        SetAnimatorBool("Loop", isLoop);
    }

    /// <summary>
    /// The attack's speed (Forward and Preview), or with isChild the speed of the model's
    /// separately turning child, which the Animator alone uses (its ChildSpeed parameter).
    /// </summary>
    public void SetSpeed(float speed, bool isChild = false)
    {
        if (isChild)
        {
            SetAnimatorFloat("ChildSpeed", speed);
            return;
        }

        m_speed = speed;
        SetAnimatorFloat("Speed", speed);
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// The way back's speed (Back and PreviewBack), or with isChild that of the model's separately
    /// turning child (the Animator's ChildBackSpeed parameter).
    /// </summary>
    public void SetBackSpeed(float speed, bool isChild = false)
    {
        if (isChild)
        {
            SetAnimatorFloat("ChildBackSpeed", speed);
            return;
        }

        m_backSpeed = speed;
        SetAnimatorFloat("BackSpeed", speed);
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// Asks for the attack: with isImmediately straight from Wait or Back, without a wind-up
    /// (dropped during an attack); otherwise as the end of the wind-up that SetDelay asked for, or
    /// from Wait when none was asked for.
    /// </summary>
    public void Attack(bool isImmediately = false)
    {
        if (!isImmediately)
        {
            m_isAttackRequested = true;
        }
        else if (m_state != State.Forward)
        {
            m_isImmediateAttackRequested = true;
        }
    }

    /// <summary>
    /// Lets a state held by Stop run on.
    /// </summary>
    public void Continue()
    {
        m_isStopped = false;
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// Asks for the wind-up (PreForward) from Wait.
    /// </summary>
    public void SetDelay()
    {
        m_isDelayRequested = true;
    }

    /// <summary>
    /// Seconds the attack lasts at least before it gives way to Back; -1 for just its clip.
    /// </summary>
    public void SetAttackDuration(float duration)
    {
        m_attackDuration = duration;
        SetAnimatorFloat("AttackDuration", duration);
    }

    /// <summary>
    /// Seconds the wind-up's clip is stretched or squeezed to.
    /// </summary>
    public void SetDelayDuration(float duration)
    {
        m_delayDuration = duration;
        SetAnimatorFloat("DelayDuration", duration);
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// Whether the trap stands placed on the map; an unplaced one that is not active previews.
    /// </summary>
    public void SetIsPlace(bool isPlace)
    {
        m_isPlace = isPlace;
        SetAnimatorBool("IsPlace", isPlace);
    }

    /// <summary>
    /// An active trap runs the Wait-attack-Back cycle; an inactive one leaves it at its next Wait.
    /// </summary>
    public void Active(bool isActive)
    {
        m_isActive = isActive;
        SetAnimatorBool("IsActive", isActive);
    }

    /// <summary>
    /// Holds the current state, its clip and every request until Continue.
    /// </summary>
    public void Stop()
    {
        m_isStopped = true;
        UpdateAnimatorSpeed();
    }

    /// <summary>
    /// Whether the unplaced trap previews at all (on unless turned off).
    /// </summary>
    public void HasPreview(bool hasPreview)
    {
        m_hasPreview = hasPreview;
        SetAnimatorBool("HasPreview", hasPreview);
    }
    #endregion

    /// <summary>
    /// Starts the state, takes up the requests that lead to it and tells the trap.
    /// </summary>
    private void Enter(State state)
    {
        float startProgress = 0f;
        if (state == State.Back && m_isImmediateBackRequested && m_isBackFromPoseRequested)
        {
            startProgress = 1f - Mathf.Clamp01(m_progress);
        }

        m_state = state;
        m_stateTime = 0f;
        m_progress = startProgress;
        m_clipLength = 0f;
        // The idle state before the first activation or preview plays nothing.
        if (animator != null && state != State.None)
        {
            animator.Play(state.ToString(), 0, startProgress);
            m_clipLength = animator.GetCurrentAnimatorStateInfo(0).length;
        }
        UpdateAnimatorSpeed();

        switch (state)
        {
            case State.PreForward:
                m_isDelayRequested = false;
                break;
            case State.Forward:
                m_isDelayRequested = false;
                m_isAttackRequested = false;
                m_isImmediateAttackRequested = false;
                m_isBackRequested = false;
                m_isImmediateBackRequested = false;
                m_isBackFromPoseRequested = false;
                break;
            case State.Back:
                m_isImmediateAttackRequested = false;
                m_isBackRequested = false;
                m_isImmediateBackRequested = false;
                m_isBackFromPoseRequested = false;
                break;
        }

        TrapBase trap = Trap;
        if (trap == null)
        {
            return;
        }

        switch (state)
        {
            case State.Preview:
                trap.PreviewStateEnter();
                break;
            case State.Wait:
                trap.WaitStateEnter();
                break;
            case State.PreForward:
                trap.PreForwardStateEnter();
                break;
            case State.Forward:
                trap.ForwardStateEnter();
                break;
            case State.Back:
                trap.BackStateEnter();
                break;
        }
    }

    /// <summary>
    /// Plays a looping attack's clip again from its start, without entering the state anew.
    /// </summary>
    private void Replay()
    {
        m_progress = 0f;
        if (animator != null)
        {
            animator.Play(m_state.ToString(), 0, 0f);
        }
    }

    private float GetStateSpeed()
    {
        switch (m_state)
        {
            case State.Preview:
            case State.Forward:
                return Mathf.Abs(m_speed);
            case State.PreviewBack:
            case State.Back:
                return Mathf.Abs(m_backSpeed);
            case State.PreForward:
                return m_delayDuration > 0f && m_clipLength > 0f ? m_clipLength / m_delayDuration : 1f;
            default:
                return 1f;
        }
    }

    private void UpdateAnimatorSpeed()
    {
        if (animator != null)
        {
            animator.speed = m_isStopped ? 0f : GetStateSpeed();
        }
    }

    private void SetAnimatorBool(string name, bool value)
    {
        if (animator != null)
        {
            animator.SetBool(name, value);
        }
    }

    private void SetAnimatorFloat(string name, float value)
    {
        if (animator != null)
        {
            animator.SetFloat(name, value);
        }
    }
}
