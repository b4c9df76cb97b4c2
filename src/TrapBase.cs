/*
 * Runs one placeable trap: placing it on the grid, its timed attack cycle, moving, upgrading,
 * selling, silencing and removal. Trigger and damage callbacks from child colliders fill two
 * target lists. FixedUpdate runs down the cooldowns, starts a delayed attack through
 * TrapAnimatorController and, during the attack, passes the lists to the ExecuteObjectsInTrigger
 * and ExecuteObjectsInDamage hooks. The state-machine entry methods switch isWaiting and isAttack
 * and count repeat attacks, so the loop and the animation states share these flags. SetID must run
 * before anything reads Info, and colliders stay off from OnEnable until Active runs on the first
 * placement.
 */
using EasyTweener;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using RealScene;

[DisallowMultipleComponent]
[RequireComponent(typeof(TrapAnimatorController))]
public abstract class TrapBase : MonoBehaviour
{
    /// <summary>
    /// IsTarget passes an object only if its layer is in the matching mask and its tag is also in
    /// the matching list.
    /// </summary>
    public List<string> triggerCheckTags = new List<string> { "Untagged", "Player" };
    /// <summary>
    /// RemoveEmptyInList also uses these masks to drop listed objects whose layer no longer
    /// matches.
    /// </summary>
    public LayerMask triggerCheckLayers = 1 << 10;
    public List<string> damageCheckTags = new List<string> { "Untagged", "Player" };
    public LayerMask damageCheckLayers = 1 << 10 | 1 << 15;
    /// <summary>
    /// When true, Place grows the trap from 30% of its scale over 0.3 seconds and only then calls
    /// _Place.
    /// </summary>
    public bool IsDisplayPlaceAnimation = true;

    /// <summary>
    /// Filled in Awake. OnEnable turns off the ones that are enabled and stores them in
    /// tempColliders, so Active turns back on exactly those.
    /// </summary>
    Collider[] colliders;
    protected TrapAnimatorController controller = null;
    List<Collider> tempColliders = new List<Collider>();

    [HideInInspector]
    public bool isActive;
    /// <summary>
    /// Counts down only while isWaiting. A new attack can be scheduled once it reaches zero or
    /// below. It is set to WaitTime when an attack starts and to AttackInterval between the hits of
    /// a burst.
    /// </summary>
    protected float triggerCDTimer = 0f;
    /// <summary>
    /// Wind-up time counted in FixedUpdate while isInAttackDelay is set. It is zero for follow-up
    /// hits in a burst.
    /// </summary>
    protected float delayAttackTimer = 0f;
    protected float resetKillCountTimer;
    /// <summary>
    /// Time spent in the current attack. It is used only when AttackDuration is not -1.
    /// </summary>
    protected float m_attackTimer;
    protected bool isWaiting = false;
    protected bool isInAttackDelay = false;
    protected bool isAttack = false;

    /// <summary>
    /// Set by subclasses to force IsAutoAttack on, whatever the player toggle or the config says.
    /// </summary>
    protected bool autoAttack;
    protected bool isPreview = false;

    [HideInInspector]
    public int killCount;
    /// <summary>
    /// Set to Info.HP in Active and lowered by GetDamage. FixedUpdate destroys the trap at zero or
    /// below, but only on steps where it is active and not moving.
    /// </summary>
    protected float currentHP;
    protected List<int> HurtList = new List<int>();
    [HideInInspector]
    public bool canGetDamage = false;

    /// <summary>
    /// Objects in the trigger area. Duplicates are rejected. The default Execute hooks empty the
    /// list after each step of an attack.
    /// </summary>
    protected List<GameObject> inTrapTriggerGameObjects = new List<GameObject>();
    protected List<GameObject> inTrapDamageGameObjects = new List<GameObject>();

    (Vector3 position, Quaternion rotation) beforeMoving;

    protected float SilenceTime = 0;
    protected bool isSilence = false;
    /// <summary>
    /// Scales Info.Damage in Damage; for example, config damage 20 with a factor of 1.5 gives 30.
    /// </summary>
    protected float m_damageFactor = 1f;

    public TrapinfoConfigBase Info { get; private set; }
    public float ReplaceCD { get; private set; }
    public bool IsPlaced { get; private set; }
    public bool IsMoving { get; private set; }
    protected float Damage { get { return Info.Damage * m_damageFactor; } }
    /// <summary>
    /// The player toggle counts only if the config allows auto attack. For example, toggle on with
    /// Info.IsAutoAttack false gives false, unless autoAttack is set.
    /// </summary>
    public bool IsAutoAttack { get { return (m_isAutoAttack && Info.IsAutoAttack) || autoAttack; } }

    protected MaterialContainer[] m_materialContainer;

    private bool m_isAutoAttack;

    /// <summary>
    /// Hits finished in the current burst. BackStateEnter resets it to zero once it reaches
    /// Info.AttackTimes.
    /// </summary>
    private int m_attackTimes = 0;
    /// <summary>
    /// Set when a hit fires. While it is true, FixedUpdate schedules the next hit with no target
    /// and no wind-up. It is cleared when the burst ends.
    /// </summary>
    private bool m_isContinuousAttack = false;

    public virtual bool OnTrapTrigger(GameObject other, GameObject triggerObject, bool isEnter)
    {
        // In auto-attack mode this returns true without recording the object. Otherwise true means
        // the object was newly added.
        return IsAutoAttack || AddGameObjectToList(other, inTrapTriggerGameObjects);
    }

    public virtual bool OnTrapTriggerExit(GameObject other, GameObject triggerObject)
    {
        return RemoveGameObjectFromList(other, inTrapTriggerGameObjects);
    }

    public virtual bool OnTrapDamage(GameObject other, GameObject damageObject, bool isEnter)
    {
        return AddGameObjectToList(other, inTrapDamageGameObjects);
    }

    public virtual bool OnTrapDamageExit(GameObject other, GameObject damageObject)
    {
        return RemoveGameObjectFromList(other, inTrapDamageGameObjects);
    }

    public bool CheckValid()
    {
        ShowAttackArea();
        // The terrain system checks the trap's occupancy cells at its current transform. The
        // validity result comes back through the out value.
        TSingleton<EventManager>.Instance.DispatchUniqueEvent<Transform, Vector2Int[], TrapType, bool>(TerrainEvent.CheckTrapPlacementValid, transform, Info.BaseInfo.Occupancy, Info.BaseInfo.Type, out var isValid);
        return isValid;
    }

    #region 状态机事件
    /// <summary>
    /// Runs at the start of each wait phase. It forgets who was hurt and resets the kill count for
    /// the new cycle.
    /// </summary>
    public virtual void WaitStateEnter()
    {
        isActive = true;
        isWaiting = true;
        isAttack = false;
        HurtList.Clear();
        killCount = 0;
    }

    public virtual void PreForwardStateEnter()
    { }

    public virtual void ForwardStateEnter()
    {
        isAttack = true;
        foreach (var c in m_materialContainer)
        {
            c.SetAttachElementActive(true);
        }

        // For timed attacks this resets the timer and turns looping off, so FixedUpdate ends the
        // attack at AttackDuration. With -1 the loop setting is left as it is.
        if (Info.AttackDuration != -1)
        {
            m_attackTimer = 0;
            controller.SetLoop(false);
        }
    }

    public virtual void BackStateEnter()
    {
        isAttack = false;
        // Example with AttackTimes 3: the first two calls set the cooldown to AttackInterval. The
        // third ends the burst and leaves the WaitTime that was set when the attack started.
        m_attackTimes++;
        if (m_attackTimes < Info.AttackTimes)
        {
            triggerCDTimer = Info.AttackInterval;
        }
        else
        {
            m_isContinuousAttack = false;
            m_attackTimes = 0;
        }

        foreach (var c in m_materialContainer)
        {
            c.SetAttachElementActive(false);
        }
    }

    public virtual void PreviewStateEnter()
    {
        isPreview = true;
    }

    public virtual void PreviewBackStateExit()
    {
        isPreview = false;
    }
    #endregion

    protected virtual void Awake()
    {
        colliders = GetComponentsInChildren<Collider>();
        controller = GetComponent<TrapAnimatorController>();

        // Material containers stay off until Active turns them on when the trap is placed.
        m_materialContainer = GetComponentsInChildren<MaterialContainer>();
        if (m_materialContainer.Length != 0)
        {
            foreach (var c in m_materialContainer)
            {
                c.SetActive(false);
            }
        }
    }

    protected virtual void OnEnable()
    {
        // Keeps an enabled but not yet placed trap from reacting to collisions. Only colliders
        // that are enabled at this moment are recorded.
        foreach (var c in colliders)
        {
            if (c.enabled)
            {
                c.enabled = false;
                tempColliders.Add(c);
            }
        }

        isActive = false;
    }

    protected virtual void FixedUpdate()
    {
        if (!isActive)
        {
            return;
        }

        // While it is being moved the trap is frozen: no timers, attacks, HP checks or kill-count
        // reset.
        if (IsMoving)
        {
            return;
        }

        if (isWaiting && triggerCDTimer > 0f)
        {
            triggerCDTimer -= Time.deltaTime;
        }

        // The move cooldown runs down to 0 and never goes above the config value.
        ReplaceCD = Mathf.Clamp(ReplaceCD - Time.deltaTime, 0, Info.ReplaceCD);

        // With auto attack on, a new attack can be scheduled even while one is still running.
        if (!isAttack || IsAutoAttack)
        {
            if (triggerCDTimer <= 0f)
            {
                // OnCDFinish fires once each time the wait cooldown runs out.
                if (isWaiting)
                {
                    isWaiting = false;
                    OnCDFinish();
                }

                // Drops destroyed objects and objects whose layer changed before the target count
                // is checked.
                RemoveEmptyInList(inTrapTriggerGameObjects, false);

                if (!isInAttackDelay)
                {
                    // A running burst keeps going even if no target remains in the trigger area.
                    if (inTrapTriggerGameObjects.Count > 0 || IsAutoAttack || m_isContinuousAttack)
                    {
                        triggerCDTimer = Info.WaitTime;
                        isInAttackDelay = true;
                        delayAttackTimer = m_isContinuousAttack ? 0f : Info.DelayTime;
                        controller.SetDelay();
                        AttackDelay();
                    }
                }
            }
        }

        if (isInAttackDelay)
        {
            delayAttackTimer -= Time.deltaTime;
            if (delayAttackTimer <= 0f)
            {
                isInAttackDelay = false;
                controller.Attack();
                // Marks the burst as running, so the next schedule skips both the target check and
                // the wind-up.
                m_isContinuousAttack = true;
            }
        }

        if (isAttack)
        {
            if (Info.AttackDuration != -1)
            {
                m_attackTimer += Time.deltaTime;
                // Example: with AttackDuration 2 the attack is sent back once more than 2 seconds
                // have built up. The return skips the HP and kill-count checks for that step.
                if (m_attackTimer > Info.AttackDuration)
                {
                    controller.SetLoop(false);
                    controller.SetBack();
                    return;
                }
            }

            RemoveEmptyInList(inTrapTriggerGameObjects, false);
            ExecuteObjectsInTrigger();
            //当attack状态被设为false时，及时跳出逻辑
            if (isAttack)
            {
                // The damage list is pruned against the damage layers, not the trigger layers.
                RemoveEmptyInList(inTrapDamageGameObjects, true);
                ExecuteObjectsInDamage();
            }
        }
        
        if (currentHP <= 0)
        {
            DestroyTrap(false);
        }

        // A value of 0 turns the reset off. While kills exist, the timer repeats: with 5, the kill
        // count is cleared every 5 seconds and the timer is refilled.
        if (Info.KillCountResetTime != 0 && killCount > 0)
        {
            resetKillCountTimer -= Time.deltaTime;
            if (resetKillCountTimer <= 0)
            {
                resetKillCountTimer = Info.KillCountResetTime;
                killCount = 0;
            }
        }
    }

    protected virtual void Start() { }
    protected virtual void OnInitMaterialContainer() { }
    protected virtual void OnCDFinish() { }
    protected virtual void AttackDelay() { }
    protected virtual void ExecuteObjectsInTrigger() { inTrapTriggerGameObjects.Clear(); }
    protected virtual void ExecuteObjectsInDamage() { inTrapDamageGameObjects.Clear(); }

    public void SetID(int ID)
    {
        // Info must be set here before placement, ticking or any other member reads it.
        // TrapManager.GetTrap calls this right after it creates the trap.
        Info = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(ID);
        //初始时让所有关键帧缓存
        controller.SetSpeed(Info.Speed, false);
        // The back animation speed is negative, so the back state plays at the attack speed in
        // reverse.
        controller.SetBackSpeed(-Info.Speed, false);
        //让需要播放的动画速度正确
        controller.SetSpeed(Info.Speed);
        controller.SetBackSpeed(-Info.Speed);
    }

    public int GetAttackDistance()
    {
        var boxTrigger = GetComponentInChildren<DynamicBoxTrigger>();
        if (boxTrigger == null)
        {
            return 0;
        }

        boxTrigger.CalculateCastDistance();
        // Converts the cast length into grid cells. Example: 5.2 units with a cell size of 2 gives
        // 2.6, which rounds to 3. With no box trigger the result is 0.
        return Mathf.RoundToInt(boxTrigger.CastDistance / Grid.Size);
    }

    public virtual void ShowAttackArea()
    {
        var distance = GetAttackDistance();
        distance = Mathf.Clamp(distance, 0, distance);
        TSingleton<EventManager>.Instance.DispatchEvent(TerrainEvent.ShowTrapAttackArea, transform.position, transform.forward, distance, true, out bool _);
    }

    public void Place()
    {
        // The tiles are claimed before the grow animation, so the cells are already taken while it
        // plays.
        SetTilesInfo(true);
        if (IsDisplayPlaceAnimation)
        {
            var scale = transform.localScale;
            transform.localScale = 0.3f * scale;
            transform.DoScale(scale, 0.3f, TweenMode.Normal, () =>
            {
                _Place();
            }).SetIsUnscaleTime(true).SetCustomCurve("TrapPlace");
        }
        else
        {
            _Place();
        }
    }

    protected virtual void _Place()
    {
        if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
        {
            TSceneSingleton<TrapTestManager>.Instance.AddTrapTestInfoView(this);
            Info = TSceneSingleton<TrapTestManager>.Instance.GetTrapInfo(Info.BaseInfo.ID);
        }

        // Only the first placement turns the trap on and uses up one of the level's remaining
        // count. An upgraded trap reaches this on its own first placement.
        if (!IsPlaced)
        {
            Active(true);
            IsPlaced = true;
            TSingleton<TrapManager>.Instance.ReduceTrapNum(Info.BaseInfo.ID);
        }

        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Placement);
        TSceneSingleton<EffectManager>.Instance.Play(1006, transform.position, null);

        // Passes the config timing to the animator, then resumes it.
        controller.SetAttackDuration(Info.AttackDuration);
        controller.SetDelayDuration(Info.DelayTime);
        controller.Continue();

        ChemicalSystemUtility.ActiveAllElementWithFlag(transform, true);
    }

    protected virtual void Active(bool isPlace)
    {
        //放置陷阱时要检测它下面是不是移动地砖
        TSingleton<EventManager>.Instance.DispatchUniqueEvent<Vector3, bool, Vector2Int>(TerrainEvent.Position2GridIndex, transform.position, false, out var index);
        var tile = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[index.x, index.y];
        if (tile.moveTile != null)
        {
            transform.SetParent(tile.moveTile.tile, true);
            var gridSize = GlobalInfos.Get<float>(TerrainAttribute.Size);
            transform.localPosition = Vector3.down * gridSize * 0.5f;
        }

        foreach (var c in tempColliders)
        {
            c.enabled = true;
        }

        tempColliders.Clear();

        controller.SetIsPlace(isPlace);
        controller.Active(true);
        // Placing resets the cooldown, the HP and the kill-count reset timer.
        triggerCDTimer = 0;
        currentHP = Info.HP;
        resetKillCountTimer = Info.KillCountResetTime;

        if (m_materialContainer != null)
        {
            foreach (var c in m_materialContainer)
            {
                c.SetActive(true);
                // onAttachElement is subscribed here, and DestroyTrap later calls ClearEvent on
                // each container.
                c.Material.OnAttachElement += onAttachElement;
            }

            OnInitMaterialContainer();
        }
    }

    public void Upgrade(int upgradePrice)
    {
        // Nothing happens unless a next level exists and the coin deduction succeeds.
        if (Info.BaseInfo.NextLevelID > 0 && TMonoSingleton<LevelManager>.Instance.Logic.DecreaseCoin(upgradePrice))
        {
            OnUpgrade();
            ChemicalSystemUtility.ActiveAllElementWithFlag(transform, false);

            // This trap frees its tiles and returns its count first, so the new trap can claim the
            // same cells. Unity destroys the object only later in the frame, so this transform is
            // still readable below.
            DestroyTrap(false);

            TSceneSingleton<EffectManager>.Instance.Play(1005, transform.position, null);
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Upgrade);

            var trapPrefab = TSingleton<TrapManager>.Instance.GetTrap(Info.BaseInfo.NextLevelID);
            var nextTarp = trapPrefab.GetComponent<TrapBase>();
            nextTarp.transform.SetPositionAndRotation(transform.position, transform.rotation);
            // Makes the moved colliders take the new pose before the tile registration.
            Physics.SyncTransforms();
            nextTarp.SetTilesInfo(true);
            // Skips the grow animation and carries over the move cooldown and the auto-attack
            // toggle.
            nextTarp._Place();
            nextTarp.ReplaceCD = ReplaceCD;
            nextTarp.SetAutoAttackState(m_isAutoAttack);

            if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
            {
                TSceneSingleton<TrapTestManager>.Instance.AddTrapTestInfoView(nextTarp);
            }
        }
    }

    protected virtual void OnUpgrade() { }

    //卖出后销毁陷阱
    public void Sell(int sellPrice)
    {
        // The coins are credited before the trap is destroyed as sold.
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Sale);
        TMonoSingleton<LevelManager>.Instance.Logic.IncreaseCoin(sellPrice);

        TSceneSingleton<EffectManager>.Instance.Play(1008, transform.position, null);
        DestroyTrap(true);
    }

    public virtual void Move()
    {
        OnMoveStart();
        SetTilesInfo(false);
        // Saves the pose for CancelMovement. IsMoving freezes FixedUpdate and the controller is
        // stopped.
        beforeMoving = (transform.position, transform.rotation);
        IsMoving = true;
        controller.Stop();

        ChemicalSystemUtility.ActiveAllElementWithFlag(transform, false);
    }

    protected virtual void OnMoveStart() { }
    protected virtual void OnMoveEnd() { }

    public void ConfirmMovement()
    {
        // Claims the tiles at the new pose and starts the move cooldown again at its full value.
        SetTilesInfo(true);
        controller.Continue();

        ChemicalSystemUtility.ActiveAllElementWithFlag(transform, true);

        if (IsMoving)
        {
            OnMoveEnd();
        }

        IsMoving = false;
        ReplaceCD = Info.ReplaceCD;
    }

    public void CancelMovement()
    {
        // Goes back to the saved pose and claims the tiles there again. The move cooldown is not
        // restarted and OnMoveEnd is not called.
        transform.position = beforeMoving.position;
        transform.rotation = beforeMoving.rotation;
        IsMoving = false;

        SetTilesInfo(true);
        controller.Continue();

        ChemicalSystemUtility.ActiveAllElementWithFlag(transform, true);
    }

    public bool IsTarget(GameObject go, bool isDamage)
    {
        var checkLayers = isDamage ? damageCheckLayers : triggerCheckLayers;
        // Example: an object on layer 10 passes the default trigger mask 1 << 10, then needs a tag
        // such as "Player".
        if ((1 << go.layer & checkLayers) == 0)
        {
            return false;
        }

        var checkTags = isDamage ? damageCheckTags : triggerCheckTags;
        foreach (var tag in checkTags)
        {
            if (go.CompareTag(tag))
            {
                return true;
            }
        }

        return false;
    }

    public void GetDamage(float damage)
    {
        if (!canGetDamage)
        {
            return;
        }

        // HP can drop below zero. FixedUpdate destroys the trap on its next active step.
        currentHP -= damage;
    }

    public void Silence(float time)
    {
        // A call during a silence only replaces the time left. Example: 1 second into a 3-second
        // silence, Silence(1) leaves 1 second, not 2, and no second coroutine starts.
        SilenceTime = time;
        if (!isSilence)
        {
            StartCoroutine(IE_Silence());
        }
        isSilence = true;
    }

    public void SetAutoAttackState(bool state)
    {
        m_isAutoAttack = state;
    }
    public void ToggleAutoAttackState()
    {
        m_isAutoAttack = !m_isAutoAttack;
    }

    IEnumerator IE_Silence()
    {
        while (SilenceTime > 0)
        {
            SilenceTime -= Time.deltaTime;
            // Forces the trap inactive and shrunk to 0.7 every frame. At the end the scale is set
            // to Vector3.one.
            isActive = false;
            transform.localScale = Vector3.one * 0.7f;
            yield return null;
        }
        transform.localScale = Vector3.one;
        isActive = true;
        isSilence = false;
    }

    public virtual void DestroyTrap(bool isSold = false)
    {
        // Unsubscribes the container events before the object goes, then frees the tiles and gives
        // one trap back to the level count.
        foreach (var c in m_materialContainer)
        {
            c.ClearEvent();
        }

        SetTilesInfo(false);
        Destroy(gameObject);

        TSingleton<TrapManager>.Instance.IncreaseTrapNum(Info.BaseInfo.ID);
    }

    protected virtual void OnDestroy()
    {
        if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
        {
            TSceneSingleton<TrapTestManager>.Instance.RemoveTrapTestInfoView(this);
        }
    }

    bool AddGameObjectToList(GameObject go, List<GameObject> goList)
    {
        if (goList.Contains(go))
        {
            return false;
        }

        goList.Add(go);
        return true;
    }

    bool RemoveGameObjectFromList(GameObject go, List<GameObject> goList)
    {
        if (!goList.Contains(go))
        {
            return false;
        }

        goList.Remove(go);
        return true;
    }

    void RemoveEmptyInList(List<GameObject> goList, bool isDamage)//有些判定proxy本身会被销毁
    {
        var checkLayer = isDamage ? damageCheckLayers : triggerCheckLayers;
        // Walks backwards so that RemoveAt does not skip items. Unity's equality check also treats
        // destroyed objects as null.
        for (var i = goList.Count - 1; i >= 0; i--)
        {
            if (goList[i] == null)
            {
                goList.RemoveAt(i);
            }
            else if (!checkLayer.value.ContainsAny(1 << goList[i].layer))
            {
                goList.RemoveAt(i);
            }
        }
    }

    void SetTilesInfo(bool isPlace)
    {
        // The terrain system marks or clears the occupied cells and returns their indices.
        // Container traps are not recorded in TrapMap.
        TSingleton<EventManager>.Instance.DispatchUniqueEvent<Transform, Vector2Int[], TrapType, bool, Vector2Int[]>(TerrainEvent.SetTileInfoByTrap, transform, Info.BaseInfo.Occupancy, Info.BaseInfo.Type, isPlace, out var indexArray);

        if (Info.BaseInfo.Type.Contains(TrapType.Container))
        {
            return;
        }

        foreach (var index in indexArray)
        {
            TSingleton<TrapManager>.Instance.TrapMap[index.x, index.y].SetTrap(this, Info.BaseInfo.Type, isPlace);
        }
    }

    void onAttachElement(ElementBase element)
    {
        // Outside an attack, an element that attaches to a material switches its container off.
        // During an attack it is left alone.
        if (isAttack)
        {
            return;
        }

        element.Container.SetActive(false);
    }

    protected bool ChenkTrapLevel()
    {
        // True only for level-1 configs.
        if (Info.BaseInfo.Level == 1)
        {
            return true;
        }
        return false;
    }
}
