/*
 * Drives one enemy unit. Init turns table stats into per-mode values scaled by level buffs, builds
 * a behavior tree and fills its blackboard. Each Update then writes the current grid cell and HP
 * into that blackboard before ticking the tree. Traps and effects reach the unit through the
 * interface methods, which mostly write keys that the tree's nodes read, so the blackboard is the
 * state this class and the nodes share. GetDamage and Kill mark death on the blackboard, and
 * ProcessDead then pays rewards once and runs the cleanup in OnDestroy. Subclasses reshape
 * behavior through the virtual tree builders and the OnAwake, OnInit and Destroy hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using BT;
using Enemy.Behaviors;

/// <summary>
/// Awake fetches EnemyAnimator with GetComponent, so the attribute makes sure one is present.
/// </summary>
[RequireComponent(typeof(EnemyAnimator))]
public class EnemyController : MonoBehaviour, IDecelerate, IStun, ILockable, IDamageable, IShifted, IThrown, IPushed, IGrabbable, IBurn, IFear, IAddled, IPoison, IBackPoint, IShoot, IDeformedable,IElectric
{
    #region 可配置字段
    [SerializeField, Header("单位速度动画播放速度")]
    private float moveSpeedBase = 1f;
    [SerializeField, Tooltip("当与目标点距离小于stoppingDistance，开始寻下一个点")] 
    private float stoppingDistance = .5f;
    [SerializeField, Header("是否无视单位体积碰撞")]
    private bool IsIgnoreCollision;
    /// <summary>
    /// Scales the per-second push out of overlaps in OnTriggerStay.
    /// </summary>
    private float CollisionFactor = 2;
    #endregion
    #region 隐式字段
    EnemyChemistryReceiver m_chemistryReceiver = new EnemyChemistryReceiver();
    /// <summary>
    /// Both are negative and go into the blackboard at init; GetAcceleration and Thrown also read
    /// them directly, with friction acting as an opposing acceleration and gravity pointing down.
    /// </summary>
    private float friction = -10f;
    private float gravity = -10f;
    /// <summary>
    /// Stays true unless Kill passes false; ProcessDead pays coins, score and kill count only while
    /// it is true.
    /// </summary>
    private bool m_isDeadByPlayer = true;
    /// <summary>
    /// Tracks the relative size applied through BodySize, starting at 1 whatever scale Init set.
    /// </summary>
    private float m_bodySize = 1;
    /// <summary>
    /// Shared with the tree under the key FrameMovement; OnTriggerStay queues separation pushes
    /// into it.
    /// </summary>
    private FrameMovement m_frameMovement = new();
    #endregion

    #region 显式字段
    [HideInInspector]
    public bool isDead = false;
    [HideInInspector]
    public Vector2Int goalPos;
    [HideInInspector]
    public Vector2Int startPos;
    protected EnemySkillController skillController;
    protected EnemyAnimator animator;
    protected BehaviorTree behaviorTree;
    #endregion

    #region 隐藏字段
    float m_currHP;
    /// <summary>
    /// Set at the start of Init; until then Update returns at once and OnDestroy skips the cleanup.
    /// </summary>
    bool isInit = false;
    Collider bodyCollider;
    /// <summary>
    /// Keeps the cleanup in OnDestroy to one run, since ProcessDead calls OnDestroy directly and
    /// Unity calls it again when the object is destroyed.
    /// </summary>
    bool m_isProcessDestroy = false;
    Corpse m_corpse;
    DeformController m_deformController;
    /// <summary>
    /// Vertical gap at which a player push fades to zero in OnTriggerStay.
    /// </summary>
    const float m_collisionHeightThreshold = .4f;
    #endregion

    #region 公开属性
    public EnemyInfoTemp Info { get; private set; }
    public float CurrHP
    {
        get => m_currHP;
        set
        {
            // Assigning the same value does nothing, so OnHealthChanged fires only on a real
            // change.
            if (value == m_currHP)
                return;
            m_currHP = value;
            OnHealthChanged?.Invoke(value);
        }
    }
    public ComboCalculator ComboCalc { get; private set; }
    public BuffController buffController { get; private set; } = new();
    public bool IsCrit { get; private set; }
    public float MoveSpeedBase
    {
        get => moveSpeedBase;
    }
    public Vector3 Center => bodyCollider.bounds.center;
    /// <summary>
    /// Center of the collider bounds raised by half its height.
    /// </summary>
    public Vector3 Top => bodyCollider.bounds.center + bodyCollider.bounds.extents.y * Vector3.up;
    public Action OnBurnBuffEnd { get; set; }
    public Action OnFrozenBuffEnd { get; set; }
    public Action<float> OnHealthChanged { get; set; }
    /// <summary>
    /// Reads and writes the velocityFactor blackboard key, so it works only after Init has built
    /// the tree.
    /// </summary>
    public float SpeedFactor 
    {
        get => behaviorTree.blackboard.Get<float>("velocityFactor");
        set => behaviorTree.blackboard["velocityFactor"] = value;
    }
    public float BodySize
    {
        get => m_bodySize;
        set
        {
            // Negative sizes become 0. Scale is multiplied by new over old size, so going from 1
            // to 2 doubles the current localScale and going back to 1 halves it.
            value = value < 0 ? 0 : value;
            float factor = value / m_bodySize;
            m_bodySize = value;
            transform.localScale *= factor;
        }
    }
    public Collider BodyCollider => bodyCollider;
    #endregion

    #region Public Method
    #region Core
    void Awake()
    {
        // Keeps the text before the first '(', which drops a suffix such as the one Unity adds to
        // instantiated copies.
        name = name.Split('(')[0];
        bodyCollider = this.GetComponent<Collider>();
        // The collider stays off until Init turns it on, so no trigger callbacks reach an
        // uninitialized unit.
        bodyCollider.enabled = false;
        animator = GetComponent<EnemyAnimator>();
        OnAwake();
    }
    public void Init(EnemyInfo info, Vector2Int startPos, Vector2Int goalPos,string mode)
    {
        isInit = true;
        this.goalPos = goalPos;
        this.startPos = startPos;
        // Resets scale from the table, and BodySize's relative factor then starts from this scale.
        transform.localScale = info.Scale * Vector3.one;

        Info = new EnemyInfoTemp();
        Info.ID = info.ID;
        // Each stat is looked up by the mode key and multiplied by the level's buff of the same
        // name. Reward is truncated to an int after scaling, so 7 times 1.5 gives 10.
        Info.Damage = info.DamageSet[mode] * LevelManager.Instance.Logic.GetBuff("Damage");
        Info.AttackInterval = info.AttackIntervalSet[mode] * LevelManager.Instance.Logic.GetBuff("AttackInterval");
        Info.MoveSpeed = info.MoveSpeedSet[mode] * LevelManager.Instance.Logic.GetBuff("MoveSpeed");
        Info.Reward = (int)(info.RewardSet[mode] * LevelManager.Instance.Logic.GetBuff("Reward"));
        Info.Health = info.HealthSet[mode] * LevelManager.Instance.Logic.GetBuff("Health");
        Info.Mass = info.MassSet[mode] * LevelManager.Instance.Logic.GetBuff("Mass");
        // Grid, Type and Toughness are copied unscaled; Toughness later multiplies the durations
        // and rates of incoming effects.
        Info.Grid = info.Grid;
        Info.Type = info.Type;
        Info.Toughness = info.Toughness;

        Animator anim = GetComponentInChildren<Animator>();
        skillController = new EnemySkillController();
        skillController.Init(this,anim, info.SkillID);
        buffController.Init(this);
        ComboCalc = GetComponent<ComboCalculator>();
        MaterialContainer container = GetComponentInChildren<MaterialContainer>();
        // The chemistry receiver is bound only when a MaterialContainer exists among the children.
        if (container != null)
        {
            m_chemistryReceiver.Bind(this, container);
        }
        m_corpse = GetComponent<Corpse>();
        m_corpse.Init(this); 

        animator.SetBaseMoveSpeed(MoveSpeedBase, Info.MoveSpeed);
        m_deformController = new DeformController(this);

        bodyCollider.enabled = true;
        // Order matters: the tree is built, then InitBlackboard fills it, then OnInit lets
        // subclasses run with a complete blackboard.
        behaviorTree = new BehaviorTree(gameObject, CreateBehaviorTree());
        InitBlackboard();
        OnInit();
        // In trap test mode the unit is registered with the test database, and OnDestroy
        // unregisters it.
        if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
        {
            TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.RegisterControlTime(this);
        }
    }
    void Update()
    {
        if (!isInit)
            return;

        Vector2Int currGridPos;
        // Converts world position to a grid cell through the terrain event, so the tree's
        // pathfinding nodes read the current cell.
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, transform.position, true, out currGridPos);

        // Position and HP are written before the tick so every node sees this frame's values.
        behaviorTree.blackboard["currPos"] = currGridPos;
        behaviorTree.blackboard["currHP"] = CurrHP;

        behaviorTree.Update();

        UpdateComboBuff();
        DialogBoxManager.Instance.Show(this);
        // Also catches deaths flagged outside GetDamage, such as Kill, which only sets isDead and
        // HP.
        ProcessDead();
    }
    void OnTriggerStay(Collider other)
    {
        // Player-tagged colliders push only when IsIgnoreCollision is off; Wall pushes ignore that
        // flag.
        if (other.tag.CompareTo("Player") == 0 && !IsIgnoreCollision)
        {
            // 是否同一平面，在Collider水平面，有位移差，没有高度差
            Vector3 dis = transform.position - other.transform.position;

            #region 计算边界逻辑
            /*-----------------------------计算边界逻辑-----------------------------*/
            float top = bodyCollider.bounds.extents.x;
            float bottom = other.bounds.extents.x;
            // Keeps the vertical offset for the height fade, then flattens dis so the overlap uses
            // horizontal distance only.
            float dis0 = dis.y;
            dis.y = 0;
            // Half of the gap between the summed x extents and the horizontal distance, clamped at
            // 0. With extents 0.5 and 0.5 at distance 0.6, d is 0.2 and s is 0.2 / 0.5 = 0.4.
            float d = Mathf.Clamp((top + bottom - dis.magnitude) * .5f, 0, float.MaxValue);
            float s = Mathf.LerpUnclamped(0, 1, d / top);
            /*-----------------------------计算边界逻辑-----------------------------*/
            #endregion


            #region 计算高度逻辑
            /*-----------------------------计算高度逻辑-----------------------------*/
            float dist_y = Mathf.Lerp(1, 0, Mathf.Abs(dis0) / m_collisionHeightThreshold);
            /*-----------------------------计算高度逻辑-----------------------------*/
            #endregion

            #region 核心逻辑
            dis.y = 0;
            // Mathf.Lerp clamps its factor, so dist_y is 1 at equal height, 0.5 at a 0.2 vertical
            // gap and 0 from the 0.4 threshold up. The step points away from the other collider
            // and is scaled per frame by deltaTime.
            Vector3 nextPosition = dis.normalized * s * CollisionFactor * Time.deltaTime*dist_y;
            #endregion

            // 最终画面表现
            // 初始距离越近，趋近于匀速
            // 初始距离越远，初始爆发力往无碰撞方向，等到刚好不相碰
            m_frameMovement.SetMovement(nextPosition, MovementType.Player);
        }
        else if(other.tag.CompareTo("Wall") == 0)
        {
            #region 计算边界逻辑
            /*-----------------------------计算边界逻辑-----------------------------*/
            Vector3 dis = transform.position - other.transform.position;
            // Same overlap push as for the player, without the height fade, queued as a Wall
            // movement.
            dis.y = 0;
            float top = bodyCollider.bounds.extents.x;
            float bottom = other.bounds.extents.x;

            float d = Mathf.Clamp((top + bottom - dis.magnitude) * .5f, 0, float.MaxValue);
            float s = Mathf.LerpUnclamped(0, 1, d / top);
            /*-----------------------------计算边界逻辑-----------------------------*/
            #endregion

            #region 核心逻辑
            dis.y = 0;
            Vector3 nextPosition = dis.normalized * s * CollisionFactor * Time.deltaTime;
            #endregion

            m_frameMovement.SetMovement(nextPosition, MovementType.Wall);
        }
    }
    void OnDestroy()
    {
        // Cleanup runs once and only for initialized units; the generator removal at the end runs
        // on every call.
        if (isInit && !m_isProcessDestroy)
        {
            m_isProcessDestroy = true;

            EventManager.Instance.DispatchEvent(EnemyEvent.EnemyDeath, this);
            // Stops every effect collected by the tree before the controllers are cleared.
            List<EffectBase> effectList = behaviorTree.blackboard.Get<List<EffectBase>>("EffectList");
            foreach (var effect in effectList)
            {
                if(effect != null)
                    effect.Stop();
            }
            effectList.Clear();
            skillController.End();
            buffController.Clear();
            m_chemistryReceiver.Clear();
            m_deformController.Clear();

            // Subclass hook, called after the shared cleanup.
            Destroy();
            if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
            {
                TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.UnRegisterControlTime(this);
            }
        }
        EnemyGenerator.Instance.Remove(this);
    }
    #endregion
    #region 行为树初始化
    protected virtual void InitBlackboard()
    {
        // These keys exist from the first tick on; EffectList is created here and drained in
        // OnDestroy.
        behaviorTree.blackboard["friction"] = friction;
        behaviorTree.blackboard["gravity"] = gravity;
        behaviorTree.blackboard["isOnGround"] = true;

        // Setting CurrHP through the property raises OnHealthChanged with the starting health.
        CurrHP = Info.Health;
        behaviorTree.blackboard["enemyInfo"] = Info;
        behaviorTree.blackboard["baseMoveSpeed"] = MoveSpeedBase;
        behaviorTree.blackboard["stoppingDistance"] = stoppingDistance;
        behaviorTree.blackboard["goalPos"] = goalPos;
        // targetPos starts at the goal; ChangeTarget and Addled redirect it later while goalPos
        // stays fixed.
        behaviorTree.blackboard["targetPos"] = goalPos;
        behaviorTree.blackboard["nextPosition"] = transform.position;
        behaviorTree.blackboard["collider"] = bodyCollider;
        behaviorTree.blackboard["skillController"] = skillController;
        behaviorTree.blackboard["corpse"] = m_corpse;
        behaviorTree.blackboard["animator"] = animator;
        behaviorTree.blackboard["enemyControler"] = this;
        behaviorTree.blackboard["ChemistryReceiver"] = m_chemistryReceiver;
        behaviorTree.blackboard["EffectList"] = new List<EffectBase>();
        behaviorTree.blackboard["FrameMovement"] = m_frameMovement;
    }
    /// <summary>
    /// Hurt and buff branches run every tick first; then exactly one movement mode is chosen in
    /// priority order: controlled, fixed displacement, skill, walking. Being controlled or displaced
    /// interrupts the releasing skill; a skill that releases is not interrupted by itself.
    /// </summary>
    protected virtual Node CreateBehaviorTree()
    {
        return new Sequence(
            CreateHurtTree(),
            CreateBuffTree(),
            new Selector(
                new Sequence(
                    new Selector(
                        CreateControlledDisplacementTree(),
                        CreateFixedDisplacementTree()
                    ),
                    new InterruptSkill()
                ),
                CreateSkillTree(),
                new Inverter(CreateWalkingTree())
            )
        );
    }
    protected virtual Node CreateHurtTree()
    {
        // Drown and FallDown sit under inverters, so under usual behavior tree rules either one
        // succeeding fails this sequence before Hurt runs; Hurt itself is wrapped so it never
        // fails it.
        return new Sequence(
            new Inverter(new Drown()),
            new Inverter(new FallDown()),
            new AlwaysSuccess(new Hurt()),
            new Inverter(new IsHPEmpty(new Explore()))
        );
    }
    protected virtual Node CreateSkillTree()
    {
        // A running skill also stops walking.
        return new Sequence(new UpdateSkill(), new StopWalking());
    }
    protected virtual Node CreateControlledDisplacementTree()
    {
        // Either a lock or a grab is enough.
        return new Selector(new Locked(), new Grabbed());
    }
    protected virtual Node CreateFixedDisplacementTree()
    {
        // Thrown and Pushed are ticked in parallel before the vertical and horizontal moves apply
        // them.
        return new Sequence(
            new Parallel(1, -1, new Thrown(), new Pushed()),
            new VerticalMove(), 
            new HorizontalMove());
    }
    protected virtual Node CreateWalkingTree()
    {
        // Walk buffs gate the rest. Path steps run only when not stopped and on the ground, and
        // their result is wrapped so HorizontalMove still runs after vertical movement.
        return new Sequence(
            CreateWalkBuffTree(), 
            new VerticalMove(),
            new AlwaysSuccess(new IsNotStopWalk(new IsOnGround(new Sequence(CreatePathfindingTree(), CreatePathfindingWalkingTree())))), 
            new HorizontalMove());
    }
    protected virtual Node CreatePathfindingTree()
    {
        // A new path is found when off the way, or after resetting the target once it is reached.
        return new AlwaysSuccess(new Selector(
                new IsNotOnTheWay(
                    new Sequence(
                        new FindPath(), 
                        new FindNext())),
                new IsReachedTarget(
                    new Sequence(
                        new ResetTarget(), 
                        new FindPath(), 
                        new FindNext())
                )));
    }
    protected virtual Node CreatePathfindingWalkingTree()
    {
        // At the goal the unit enters it; otherwise it moves on to the next waypoint once the
        // current one is reached, then walks.
        return new Selector(
                new IsReachedGoal(new EnterGoal()),
                new Sequence(
                    new AlwaysSuccess(new IsReachedPosition(new FindNext())),
                    new Walk()));
    }
    protected virtual Node CreateWalkBuffTree()
    {
        // Shift and deceleration always let walking go on; shooting, fear or back-pointing stop
        // this walking branch for the frame.
        return new Sequence(
                new AlwaysSuccess(new Shifted()),
                new AlwaysSuccess(new Decelerate()),
                new Inverter(new Shooting()),
                new Inverter(new Fearing()),
                new Inverter(new BackPointing()));
    }
    protected Node CreateBuffTree()
    {

        return new Sequence(
            new AlwaysSuccess(new Burning()),
            new AlwaysSuccess(new Poisoning()),
            new AlwaysSuccess(CreateUnwalkBuff())
            );
    }
    protected Node CreateUnwalkBuff()
    {
        // Freeze, Dizzy and Electric are ticked together; when the parallel succeeds, walking
        // stops and any skill is interrupted.
        Parallel freezeDizzy = 
            new Parallel(1, -1, 
            new Freeze(), 
            new Dizzy(),
            new Electric());
        return new Sequence(
                freezeDizzy,
                new StopWalking(),
                new InterruptSkill());
    }
    #endregion
    #region 可影响函数
    public virtual bool GetDamage(float damage, TrapBase trap = null)
    {
        // Damage is counted for trap tests before the HP check, so hits on a dead unit are counted
        // too.
        if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
        {
            TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.CountDamage(trap, damage);
        }

        if (CurrHP <= 0)
            return false;

        // A damage buff may rewrite the amount. A negative result is dropped, while zero still
        // passes and counts toward the combo.
        IDamageBuff buffComponent = buffController.ApplyBuff<IDamageBuff>();
        if(buffComponent != null)
        {
            damage = buffComponent.OnDamage(damage);
        }
        if (damage < 0)
            return false;
        CurrHP -= damage;

        if (trap != null)
            ComboCalc.IncreaseBuffCount(trap);
        // Only the killing hit returns true; it may swap in the next form through enterNextState
        // and then runs the death processing.
        if (CurrHP <= 0)
        {
            behaviorTree.blackboard["isDead"] = true;
            enterNextState();
            ProcessDead();
            return true;
        }
        behaviorTree.blackboard["isHurt"] = true;
        return false;
    }
    public virtual void Decelerate(float rate, float duration)
    {
        // Toughness scales how far the rate sits from 1: rate 0.5 with toughness 0.5 becomes 0.75,
        // toughness 1 keeps 0.5 and toughness 0 gives 1.
        behaviorTree.blackboard["decelerate"] = (rate - 1) * Info.Toughness + 1;
        behaviorTree.blackboard["decelerateDuration"] = duration;

        behaviorTree.blackboard["underFreezingArea"] = true;
    }
    public virtual void Frozen(float duration)
    {
        behaviorTree.blackboard["FrozenFlag"] =true;
        // Duration is scaled by toughness, as for stun, lock and fear.
        behaviorTree.blackboard["FrozenDuration"] = duration*Info.Toughness;
    }
    public virtual void UnFrozen()
    {
        // An unfreeze request is recorded only while the frozen flag is set.
        if (!behaviorTree.blackboard.Get<bool>("FrozenFlag"))
            return;
        behaviorTree.blackboard["UnFrozenFlag"] = true;
    }
    public virtual void Stun(float duration)
    {
        behaviorTree.blackboard["dizzyDuration"] = duration * Info.Toughness;
    }
    public virtual void UnStun()
    {
        behaviorTree.blackboard["dizzyDuration"] = 0f;
    }
    public virtual bool Locked(float duration)
    {
        // Fails while already locked or grabbed. Duration -1 marks a lock with no time limit, and
        // the stored lockDuration is then -1 times toughness.
        if (isLocked())
            return false;
        if (duration == -1)
            behaviorTree.blackboard["NonTimeLocked"] = true;
        behaviorTree.blackboard["isLocked"] = true;
        behaviorTree.blackboard["lockDuration"] = duration * Info.Toughness;
        return true;
    }
    public virtual void Unlocked()
    {
        // Removes all three lock keys, including the untimed flag.
        behaviorTree.blackboard.Remove("isLocked");
        behaviorTree.blackboard.Remove("lockDuration");
        behaviorTree.blackboard.Remove("NonTimeLocked");
    }
    public virtual bool Grabbed(Transform grappleTransform)
    {
        // A grab also counts as locked, so a second grab fails until Released removes the
        // transform.
        if (isLocked())
            return false;
        behaviorTree.blackboard["grappleTransform"] = grappleTransform;
        return true;
    }
    public virtual void Released()
    {
        behaviorTree.blackboard.Remove("grappleTransform");
    }
    public virtual void Shifted(Vector3 direction, float offset, TrapBase trap = null)
    {
        if (isLocked())
            return;
        // Mass is capped at 1 here, so heavy units shift the full offset and a unit of mass 0.5
        // shifts half.
        float v = Info.Mass <= 1 ? Info.Mass : 1;
        Vector3 dis = direction * offset * v;
        behaviorTree.blackboard["shiftedOffset"] = dis;

        ComboCalc.IncreaseBuffCount(trap);
    }
    public virtual void Thrown(Vector3 origin, Vector3 displacement, float angle, TrapBase trap)
    {
        if (isLocked())
            return;
        // The landing point depends on mass, since the displacement is multiplied by Info.Mass.
        var goalPos = origin + displacement * Info.Mass;
        Vector3 flatPosition = goalPos - transform.position;
        flatPosition.y = 0;

        // 水平初速度
        float tangent = Mathf.Tan(angle * Mathf.Deg2Rad);
        float height = goalPos.y - transform.position.y;
        float flatDistance = flatPosition.magnitude;
        // Solves the launch so an arc at the given angle ends at the goal: with vertical speed
        // equal to horizontal speed times tan, time = sqrt(2 × (flat distance × tan − height) /
        // 10). A 4 unit flat throw at 45° on level ground gives time ≈ 0.89 and speeds ≈ 4.47 both
        // ways, landing back at height 0.
        float time = Mathf.Sqrt(Mathf.Abs(2 * (flatDistance * tangent - height) / -gravity));
        Vector3 velocity = flatPosition / time;
        // velocity.magnitude is still the horizontal speed here, since y was 0 before this line.
        velocity.y = velocity.magnitude * tangent;
        behaviorTree.blackboard["thrownVelocity"] = velocity;
        ComboCalc.IncreaseBuffCount(trap);
    }
    public virtual void Pushed(Vector3 direction, float offset, TrapBase trap)
    {
        if (isLocked())
            return;
        // The push scales with mass and keeps only its horizontal part.
        var force = direction * offset * Info.Mass;
        force.y = 0;
        var displacement = GetAcceleration(force.normalized);
        // Each axis gets the speed that friction brings to rest over that axis's share of the
        // force, v = sqrt(2 × a × d) with the force's sign. A force of (3, 0, 4) gives
        // decelerations 6 and 8, speeds 6 and 8, stopping after 3 and 4 units.
        Vector3 velocity = new Vector3(Mathf.Sign(force.x) * Mathf.Sqrt(Mathf.Abs(-2 * displacement.x * force.x)), 0, Mathf.Sign(force.z) * Mathf.Sqrt(Mathf.Abs(-2 * displacement.z * force.z)));

        behaviorTree.blackboard["pushedVelocity"] = velocity;
        ComboCalc.IncreaseBuffCount(trap);
    }
    public virtual void Burn(float damage,float duration,TrapBase trap = null)
    {
        behaviorTree.blackboard["burn"] = damage;
        behaviorTree.blackboard["burnDuration"] = duration;
        // burningMoment marks an active burn; IfBeInBurning and StopBurn test for it.
        behaviorTree.blackboard["burningMoment"] = true;
        behaviorTree.blackboard["trap"] = trap;
    }
    public virtual bool IfBeInBurning()
    {
        if(behaviorTree.blackboard.Get("burningMoment")== null)
        {
            return false;
        }
        return true;
    }
    public virtual void ChangeBurnTime(float damage, float duration)
    {
        // Rewrites duration and damage only; it does not set burningMoment.
        behaviorTree.blackboard["burnDuration"] = duration;
        behaviorTree.blackboard["burn"] = damage;
    }
    public virtual TrapBase GetTrapBurn()
    {
        if(behaviorTree.blackboard["trap"] != null)
        {
            return (TrapBase)behaviorTree.blackboard["trap"];
        }
        return null;
    }
    public virtual void StopBurn()
    {
        if(behaviorTree.blackboard["burningMoment"]== null)
        {
            return;
        }
        behaviorTree.blackboard.Remove("burningMoment");
        behaviorTree.blackboard.Remove("burnDuration");
        behaviorTree.blackboard.Remove("burn");
        behaviorTree.blackboard.Remove("trap");
    }
    public virtual void Addled()
    {
        // Retargets to startPos, sending the unit back toward its spawn cell.
        ChangeTarget(startPos);
    }
    public virtual void Fear(int duration, float buffTime, float decelerationRate, Vector2Int pose)
    {
        // Fear's range is scaled by toughness and stored as a float; SetTargetPoint truncates it
        // back to whole cells.
        behaviorTree.blackboard["fearDuration"] = duration* Info.Toughness;
        behaviorTree.blackboard["fearBuffTime"] = buffTime;
        behaviorTree.blackboard["fearDecelerationRate"] = decelerationRate;
        behaviorTree.blackboard["fearPose"] = pose;
    }
    public virtual void Poison(float BuffDamage,float BuffDeceleration,float BuffTime, TrapBase trap = null)
    {
        behaviorTree.blackboard["poisonDamage"] = BuffDamage;
        // Only the poison's slowdown is scaled by toughness; damage and time are stored as given.
        behaviorTree.blackboard["poisonDeceleration"] = BuffDeceleration* Info.Toughness;
        behaviorTree.blackboard["poisonTime"] = BuffTime;
        behaviorTree.blackboard["poisonTrap"] = trap;
    }
    public virtual TrapBase GetTrapPoison()
    {
        if (behaviorTree.blackboard["poisonTrap"] != null)
        {
            return (TrapBase)behaviorTree.blackboard["poisonTrap"];
        }
        return null;
    }
    public virtual void StopPoison()
    {
        // poisonTime marks an active poison; all four keys are removed together.
        if (behaviorTree.blackboard.Get("poisonTime") == null)
        {
            return;
        }
        behaviorTree.blackboard.Remove("poisonTime");
        behaviorTree.blackboard.Remove("poisonTrap");
        behaviorTree.blackboard.Remove("poisonDeceleration");
        behaviorTree.blackboard.Remove("poisonDamage");

    }
    public virtual void BackPoint(Vector2Int Target, float BackTime = -1)
    {
        behaviorTree.blackboard["backTarget"] = Target;
        // BackTime is -1 when not given.
        behaviorTree.blackboard["backTime"] = BackTime;
    }
    public virtual void Shoot(TrapBase trap, Vector3 dir, float offset, float damage, float distance, float velocity)
    {
        // One projectile flight at a time: ShootFlag blocks new shots until the bullet's callback
        // clears it, and locked or grabbed units cannot be shot.
        if (behaviorTree.blackboard.Get<bool>("ShootFlag"))
            return;
        if (isLocked())
            return;
        behaviorTree.blackboard["ShootFlag"] = true;
        // The EnemyBullet component is reused when present and added otherwise.
        var bullet = gameObject.GetComponent<EnemyBullet>();
        if (bullet == null)
            bullet = gameObject.AddComponent<EnemyBullet>();
        bullet.Init(trap, dir, offset, damage, distance, velocity, () => { behaviorTree.blackboard["ShootFlag"] = false; });
    }
    public virtual bool CheckShootValidity()
    {
        return !behaviorTree.blackboard.Get<bool>("ShootFlag") && !isLocked();
    }
    public virtual void Move(TriggerState triggerState, Wind wind)
    {
        Vector3 v = wind.velocity;
        // windVelocity sums the winds acting on the unit: each Stay call adds this wind's velocity
        // and Exit subtracts it.
        if (triggerState == TriggerState.Stay)
        {
            behaviorTree.blackboard["windVelocity"] = behaviorTree.blackboard.Get<Vector3>("windVelocity") + v;
        }
        else if (triggerState == TriggerState.Exit)
        {
            behaviorTree.blackboard["windVelocity"] = behaviorTree.blackboard.Get<Vector3>("windVelocity") - v;
        }
    }
    public virtual void Deform(Vector3 scale, float duration)
    {
        // Scale changes go through DeformController, which OnDestroy clears.
        m_deformController.Deform(scale, duration);
    }
    public virtual void Electric(float duration, float stunDuration, float probability)
    {
        // Electric values are stored without toughness scaling.
        behaviorTree.blackboard["ElectricDuration"] = duration;
        behaviorTree.blackboard["ElectricStunDuration"] = stunDuration;
        behaviorTree.blackboard["ElectricProbability"] = probability;
    }
    #endregion
    #region 友元函数
    /// <summary>
    /// Subclass hooks: OnAwake runs at the end of Awake, OnInit at the end of Init with the
    /// blackboard filled, Destroy inside the one-time cleanup.
    /// </summary>
    protected virtual void OnAwake() { }
    protected virtual void OnInit() { }
    protected virtual void Destroy() { }
    public virtual void OnLevelStartTimeline() { }
    public virtual void OnDisplayTimeline() { }

    public void Kill(bool isDeadByPlayer)
    {
        // Marks death without damage; the next ProcessDead call, at the latest in Update, handles
        // it and pays rewards only if isDeadByPlayer is true.
        m_isDeadByPlayer = isDeadByPlayer;
        behaviorTree.blackboard["isDead"] = true;
        CurrHP = 0;
    }
    #endregion
    #region 被影响函数
    #region 移动目标点
    public Vector2Int SetTargetPoint()
    {
        Vector2Int newTargetPos;
        newTargetPos.x = 0;
        newTargetPos.y = 0;
        Vector2Int distance;
        distance.x = 0;
        distance.y = 0;
        int failTime = 3;
        // distance skews the random range by how far the current cell lies from the fear source.
        distance = (Vector2Int)behaviorTree.blackboard.Get("currPos") - (Vector2Int)behaviorTree.blackboard.Get("fearPose");

        newTargetPos = (Vector2Int)behaviorTree.blackboard.Get("currPos");
        Vector2Int originTargetPos = newTargetPos;


        int row = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles).GetLength(0);
        int col = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles).GetLength(1);

        // Fear stores the range times the toughness, a float; the cells are whole.
        int fearDuration = (int)behaviorTree.blackboard.Get<float>("fearDuration");
        // Up to three random cells are tried, and the loop breaks on the first one inside the grid
        // that is not a wall. failTime ends at -1 only when all three fail, and then the goal is
        // returned instead.
        while (failTime-- > 0)
        {
            newTargetPos = originTargetPos;
            // Integer Random.Range excludes its upper bound, so with fearDuration 2 and distance.x
            // 1 the x offset is drawn from -2 to 3.
            newTargetPos.x += UnityEngine.Random.Range(-fearDuration, fearDuration + 1 + distance.x);
            newTargetPos.y += UnityEngine.Random.Range(-fearDuration, fearDuration + 1 + distance.y);
            // x is bounded by the first tile dimension and y by the second.
            if (newTargetPos.x <= row - 1 && newTargetPos.y <= col - 1 && newTargetPos.x >= 0 && newTargetPos.y >= 0 )
            {
                if (!GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[newTargetPos.x, newTargetPos.y].IsWall)
                {
                    break;
                }
            }
        }
        if (failTime < 0)
            return (Vector2Int)behaviorTree.blackboard.Get("goalPos");
        return newTargetPos;
    }
    public void ChangeTarget(Vector2Int pos)
    {
        behaviorTree.blackboard["targetPos"] = pos;
    }
    #endregion
    #region 死亡奖励
    public void ProcessDead()
    {
        // Runs at most once per unit, and only after isDead is on the blackboard.
        if (isDead) 
            return;
        if (behaviorTree.blackboard.Get("isDead") == null)
            return;
        isDead = true;
        if (m_isDeadByPlayer)
        {
            // Coins are the reward plus CalcBuff's bonus: with reward 10, three combo buffs and a
            // BuffCoin of 5, the kill pays 10 + 2 × 5 = 20 and adds ComboScore × 3 to the score.
            int coin = Info.Reward;
            int buff = CalcBuff(coin, ComboCalc.GetBuffCount());
            LevelManager.Instance.Logic.IncreaseCoin(coin + buff);
            if (ComboCalc.GetBuffCount() > 1)
            {
                int s = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").ComboScore * ComboCalc.GetBuffCount();
                TMonoSingleton<LevelManager>.Instance.Logic.IncreaseScore(s);
            }
            LevelManager.Instance.Logic.IncreaseEnemyKillCount(Info.Type, 1);
        }

        // The combo count is added for every death, including those not by the player.
        LevelManager.Instance.Logic.IncreaseComboCount(ComboCalc.GetEmemyBuffTotal());

        // Death ends with the one-time cleanup.
        OnDestroy();
    }
    private int CalcBuff(int coin, int buff)
    {
        // The combo sound plays for two or more buffs; the bonus pays for each buff beyond the
        // first and never goes below 0.
        if (buff > 1)
        {
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.ComboKill);
        }
        buff -= 1;
        if (buff < 0)
            buff = 0;
        return buff * TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").BuffCoin;
    }
    #endregion
    #region Combo
    private void UpdateComboBuff()
    {
        // Refreshes the combo state each frame and shows the combo view from two buffs up.
        ComboCalc.UpdateBuff();
        if (ComboCalc.GetBuffCount() >= 2)
        {
            TSingleton<ComboViewManager>.Instance.ShowCombo(transform);
        }
    }
    #endregion
    #endregion

    #endregion

    #region Private Function
    private Vector3 GetDirectionXZ(Vector3 s)
    {
        // Flattens a vector onto the ground plane and normalizes it; a vertical input gives the
        // zero vector.
        Vector3 start = s;
        start.y = 0;
        return start.normalized;
    }
    private Vector3 GetAcceleration(Vector3 direction)
    {
        // Friction along the given direction with gravity as y; Pushed uses only the x and z
        // parts.
        Vector3 a = direction * friction;
        a.y = gravity;
        return a;
    }
    private bool isLocked()
    {
        bool isLocked = behaviorTree.blackboard.Get<bool>("isLocked");
        // A grab counts as a lock.
        bool isGrappled = behaviorTree.blackboard["grappleTransform"] != null;
        return isLocked || isGrappled;
    }
    private void enterNextState()
    {
        int NextID = TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>().GetRecord(Info.ID).NextState;
        // NextState -1 means the unit has no next form.
        if (NextID == -1)
        {
            return;
        }
        if (TSingleton<CfgManager>.Instance.GetTable<EnemyInfoTable>().GetRecord(NextID) == null)
        {
            Debug.LogErrorFormat("EnemyInfo表NextState项配置错误：{0} 项配置不存在怪物ID {1}", Info.ID, NextID);
            return;
        }
        // The old object is hidden and destroyed, and the next form spawns at the same grid cell
        // with the same goal and facing.
        TSceneSingleton<EffectManager>.Instance.Play(1019, Center);
        gameObject.SetActive(false);
        TSingleton<AssetsManager>.Instance.DestroyGameobject(this.gameObject);
        Vector2Int currPos;
        EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, transform.position, true, out currPos);
        TSingleton<EnemyGenerator>.Instance.Generate(NextID, currPos, goalPos, transform.forward);
    }
    #endregion
}
