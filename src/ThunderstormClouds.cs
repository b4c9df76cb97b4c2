/*
 * Runs a trap whose cloud model circles a 2x2 block of tiles and bobs while waiting, then throws a
 * lightning bolt at a random intruder. _Place creates the hidden Thunder under m_handRoot and
 * records the trap's grid index and the model's height. In each cycle, AttackDelay picks a target
 * once and PreForwardStateEnter turns the model toward it and grows the bolt. ForwardStateEnter
 * then releases and launches the bolt, BackStateEnter clears the target and WaitStateEnter resumes
 * circling. FixedUpdate drives both the circling and the bobbing.
 */
using UnityEngine;

public class ThunderstormClouds : TrapBase
{
    /// <summary>
    /// 用作缩放的模型
    /// </summary>
    [Space]
    public Transform m_model;

    /// <summary>
    /// 用来存放闪电的父节点
    /// </summary>
    public Transform m_handRoot;

    /// <summary>
    /// 攻击计时器
    /// </summary>
    float m_timer;

    /// <summary>
    /// 浮空计时器
    /// </summary>
    float m_timer2;

    /// <summary>
    /// 是否已经确定攻击目标位置
    /// </summary>
    bool m_isFindTarget;

    /// <summary>
    /// 攻击目标位置
    /// </summary>
    Vector3 m_attackTarget;

    /// <summary>
    /// 用于攻击的闪电
    /// </summary>
    Thunder m_thunder;

    /// <summary>
    /// 移动的路径，不是设定的陷阱路径
    /// </summary>
    static readonly Vector2Int[] m_movePath = new Vector2Int[]
    {
        new Vector2Int(0,0),
        new Vector2Int(0,1),
        new Vector2Int(1,1),
        new Vector2Int(1,0),
    };

    /// <summary>
    /// Index in m_movePath of the corner being approached; the entry before it, wrapping around, is
    /// the start of the leg.
    /// </summary>
    int m_targetIndex = 1;

    /// <summary>
    /// Seconds per corner-to-corner leg.
    /// </summary>
    float m_moveDuration = 1.6f;

    bool m_isMove;

    Vector2Int m_originIndex;
    /// <summary>
    /// World Y of the model at placement; the bobbing oscillates around it.
    /// </summary>
    float m_originYPos;

    protected override void _Place()
    {
        base._Place();
        GameObject assetFromCache = TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>("Traps/Widget/Thunder.prefab");
        m_thunder = GameObject.Instantiate(assetFromCache).GetComponent<Thunder>();
        m_thunder.transform.SetParent(m_handRoot);
        m_thunder.gameObject.SetActive(false);

        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, this.transform.position, true, out m_originIndex);
        m_originYPos = m_model.position.y;
    }

    protected override void AttackDelay()
    {
        base.AttackDelay();
        // One target per cycle, and only when something is inside the trigger.
        if (m_isFindTarget || inTrapTriggerGameObjects.Count <= 0)
            return;

        // 找目标
        m_isFindTarget = true;
        int rand = Random.Range(0, inTrapTriggerGameObjects.Count);
        m_attackTarget = inTrapTriggerGameObjects[rand].transform.position;
        // The aim point's height is taken from the CraftPos of tile [0,0].
        m_attackTarget.y = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[0, 0].CraftPos.y;
    }

    public override void PreForwardStateEnter()
    {
        base.PreForwardStateEnter();

        // ===== 转向目标物体 =====
        Vector3 targetDir = m_attackTarget - m_model.transform.position;
        Vector3 startDir = m_model.forward;
        // Only the horizontal direction is used, so the model turns about Y over 0.3 seconds.
        targetDir.y = 0;
        targetDir = targetDir.normalized;

        EasyTweener.ValueTween.To(() => 0f, v =>
        {
            m_model.transform.forward = Vector3.Slerp(startDir, targetDir, v);
        }, 1, 0.3f);

        // ===== 放大闪电 =====
        m_thunder.gameObject.SetActive(true);
        m_thunder.transform.SetParent(m_handRoot, true);
        m_thunder.transform.localPosition = Vector3.zero;
        m_thunder.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // factor cancels the parents' scale so the bolt grows to world scale 1. Example: a parent
        // scale of 2 gives factor 0.5 and a final local scale of 0.5.
        float factor = m_thunder.transform.localScale.x / m_thunder.transform.lossyScale.x;
        m_thunder.transform.localScale = Vector3.zero;
        EasyTweener.ValueTween.To(() => Vector3.zero, v =>
        {
            m_thunder.transform.localScale = v * factor;
        }, Vector3.one, 0.15f);


        // Circling stops for the attack and resumes in WaitStateEnter.
        m_isMove = false;
    }

    public override void ForwardStateEnter()
    {
        base.ForwardStateEnter();
        // Reparenting to the trap while keeping the world pose stops the bolt from following the
        // model.
        m_thunder.transform.SetParent(transform, true);
        TrapInfo_ThunderstormClouds info = Info as TrapInfo_ThunderstormClouds;
        // Requires Info to be a TrapInfo_ThunderstormClouds.
        m_thunder.Init(this, m_attackTarget, info.ThunderVelocity, Info.Damage, info.ThunderExplodeRange);
    }

    public override void BackStateEnter()
    {
        base.BackStateEnter();
        m_isFindTarget = false;
    }

    public override void WaitStateEnter()
    {
        base.WaitStateEnter();
        m_isMove = true;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        updateTranslate();
        updateFloat();
    }

    /// <summary>
    /// 计算移动
    /// </summary>
    private void updateTranslate()
    {
        if (!m_isMove || IsMoving)
            return;

        m_timer += Time.deltaTime;
        float t = m_timer / m_moveDuration;

        // 求出起始格和目标格的位置
        int startIndex = m_targetIndex - 1;
        // The start index wraps from 0 to the last corner.
        startIndex = startIndex < 0 ? m_movePath.Length - 1 : startIndex;
        Tile[,] tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
        float yPos = m_model.transform.position.y;
        Vector2Int offset = m_movePath[startIndex];
        Vector3 dir = transform.TransformDirection(new Vector3(offset.x, 0, offset.y));
        // A path offset is rotated by the trap and mapped to the grid as (-z, x). Example: for an
        // unrotated trap, offset (0,1) gives dir (0,0,1) and a grid delta of (-1,0).
        offset = m_originIndex + new Vector2Int(-Mathf.RoundToInt(dir.z), Mathf.RoundToInt(dir.x));
        Vector3 startPos = tiles[offset.x, offset.y].CraftPos;
        offset = m_movePath[m_targetIndex];
        dir = transform.TransformDirection(new Vector3(offset.x, 0, offset.y));
        offset = m_originIndex + new Vector2Int(-Mathf.RoundToInt(dir.z), Mathf.RoundToInt(dir.x));
        Vector3 tarPos = tiles[offset.x, offset.y].CraftPos;
        // Both ends use the model's current Y, so the leg keeps the bobbing height.
        startPos.y = yPos;
        tarPos.y = yPos;

        m_model.transform.position = Vector3.Lerp(startPos, tarPos, t);

        // 转向，laval模型的正前方和实际前方差90°
        Vector3 forward = rotateDirLerp(t, 0.2f, startPos) + m_model.transform.position;
        m_model.transform.LookAt(forward, Vector3.up);

        // Vector3.Lerp clamps t, so the model rests on the target until t passes 1. Then the next
        // leg begins, wrapping after the fourth corner.
        if (t > 1)
        {
            m_timer = 0;
            m_targetIndex++;
            if (m_targetIndex >= m_movePath.Length)
                m_targetIndex = 0;
        }
    }

    /// <summary>
    /// 计算动态浮空
    /// </summary>
    private void updateFloat()
    {
        if (!m_isMove || IsMoving)
            return;

        m_timer2 += Time.deltaTime;
        // Amplitude 0.1 around the placement height, with a period of about 0.79 seconds.
        m_model.transform.SetPositionY(Mathf.Sin(m_timer2 * 8) * 0.1f + m_originYPos);
    }

    /// <summary>
    /// 防止转向速度不匀导致不平滑的问题，我们在转向前半段和后半段使用转向一半方向来解决
    /// </summary>
    private Vector3 rotateDirLerp(float t, float radius, Vector3 startPos)
    {
        // Remaps t so the first radius fraction ramps from 0 to 0.5, the middle holds 0.5 and the
        // last fraction ramps from 0.5 to 1. Example: with radius 0.2, t values 0.1, 0.5 and 0.9
        // map to 0.25, 0.5 and 0.75.
        if (t > radius && t < (1 - radius))
            t = 0.5f;
        else if (t > 1 - radius)
            t = (t - (1 - radius)) / radius * 0.5f + 0.5f;
        else
            t = t / radius * 0.5f;

        Vector3 dir = transform.TransformDirection(new Vector3(1, 0, 1));
        Vector2Int offset = m_originIndex + new Vector2Int(-Mathf.RoundToInt(dir.z), Mathf.RoundToInt(dir.x));
        // The centre is halfway between the trap and the tile at path corner (1,1), at the model's
        // height.
        Vector3 centerPos = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[offset.x, offset.y].CraftPos + transform.position;
        centerPos /= 2;
        centerPos.y = m_model.transform.position.y;
        Vector3 start = startPos - centerPos;
        // Crossing with down turns a horizontal vector by 90°. The first cross gives the slerp's
        // quarter-turn target, and the second turns the resulting radius into the travel tangent.
        Vector3 middle = Vector3.Cross(start, Vector3.down);
        Vector3 newVertical = Vector3.Slerp(start, middle, t);
        newVertical = Vector3.Cross(newVertical, Vector3.down);
        newVertical.y = 0;
        return newVertical.normalized;
    }
}
