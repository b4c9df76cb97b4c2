/*
 * Turns a trigger collider into a chemical element. Awake moves the object to the Element layer,
 * turns off gravity, makes the collider a trigger and fetches an ElementBase of the configured
 * type from ChemicalSystem. Trigger enter and exit with element containers of another type, or
 * with material containers, update m_triggerList and pass the event to the element's IReact. Each
 * Update then sends Stay to live entries and Exit to inactive ones, and moves non-area elements by
 * their velocity. Disabling or destroying the component sends Exit to everything still touching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RealScene;

/// <summary>
/// 元素的容器，挂载在任意带有碰撞体的游戏物体上使其成为一个化学元素
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class ElementContainer : MonoBehaviour
{
    /// <summary>
    /// 元素类型
    /// </summary>
    [SerializeField]private ElementType Type;
    /// <summary>
    /// 这个元素是否是一个区域
    /// </summary>
    [SerializeField]private bool IsArea;
    /// <summary>
    /// 元素实例
    /// </summary>
    public ElementBase Element { get;private set; }
    /// <summary>
    /// 元素反应(可以为空)
    /// </summary>
    private IReact m_react;

    private Collider m_collider;

    /// <summary>
    /// Set only by SetActive. It is copied into Element.IsActive each Update and makes
    /// SetActiveWithFlag(false) do nothing.
    /// </summary>
    private bool m_isDisable;

    /// <summary>
    /// Set only when SetActiveWithFlag turned this container off, so SetActiveWithFlag(true)
    /// re-enables just those containers.
    /// </summary>
    private bool m_disableFlag;

    /// <summary>
    /// Position after the last move, compared each frame to decide whether OnPositionChanged fires.
    /// </summary>
    private Vector3 m_lastPos;

    /// <summary>
    /// Elements and materials currently overlapping. Each gets a Stay reaction every frame until it
    /// exits or becomes inactive.
    /// </summary>
    private List<ChemicalElementBase> m_triggerList = new List<ChemicalElementBase>();

    private void Awake()
    {
        //设置游戏物体的layer
        gameObject.layer = LayerMask.NameToLayer("Element");
        //设置刚体不受物理影响
        GetComponent<Rigidbody>().useGravity = false;
       
        m_collider = GetComponent<Collider>();
        //设置碰撞体为trigger
        m_collider.isTrigger = true;

        // Running this in Awake makes Element ready before Start or any trigger callback.
        initElement();
    }

    private void Start()
    {
        m_lastPos = transform.position;
    }

    private void Update()
    {
        if (Element == null)
            return;
        // A non-area element marked for destruction stops updating, while area elements keep
        // running.
        if (Element.destroyFlag && !IsArea)
            return;
        // IsActive is rewritten every frame from m_isDisable, which overrides values set elsewhere
        // while this component runs.
        Element.IsActive = !m_isDisable;
        Element.Update();
        updateTriggerList();
        updatePosition();
    }

    private void OnDisable()
    {
        // Closing Exit reactions let reactions that track contact see the overlap end.
        foreach (var hit in m_triggerList)
        {
            React(TriggerState.Exit, hit);
        }
        m_triggerList.Clear();
    }

    private void OnDestroy()
    {
        foreach (var hit in m_triggerList)
        {
            React(TriggerState.Exit, hit);
        }
        m_triggerList.Clear();
    }

    private void OnTriggerEnter(Collider other)
    {
        onTrigger(TriggerState.Enter, other);
    }

    private void OnTriggerExit(Collider other)
    {
        onTrigger(TriggerState.Exit, other);
    }
    /// <summary>
    /// 设置元素类型
    /// </summary>
    public void SetElementType(ElementType type)
    {
        Type = type;
        // Re-running initElement fetches a new instance for the new type.
        initElement();
    }
    /// <summary>
    /// 激活/禁用该元素
    /// </summary>
    public void SetActive(bool active)
    {
        // Explicit switch. It also records m_isDisable, which the flag-based toggle respects.
        m_isDisable = !active;
        enabled = active;
        m_collider.enabled = active;
    }

    /// <summary>
    /// 标记式激活元素
    /// </summary>
    public void SetActiveWithFlag(bool active)
    {
        if (active)
        {
            // Re-enables only containers that the flag-based toggle itself disabled.
            if (!m_disableFlag)
                return;
            m_disableFlag = false;
            enabled = true;
            m_collider.enabled = true;
        }
        else
        {
            // Containers disabled through SetActive are left alone and not flagged.
            if (m_isDisable)
                return;
            m_disableFlag = true;
            enabled = false;
            m_collider.enabled = false;
        }
    }

    /// <summary>
    /// 获得元素类型
    /// </summary>
    public ElementType GetElementType()
    {
        return Type;
    }

    /// <summary>
    /// 初始化元素的基础数据
    /// </summary>
    private void initElement()
    {
        Element = TSingleton<ChemicalSystem>.Instance.GetElement(Type); 
        Element.collider = m_collider;
        // Intensity starts at 1 and velocity at zero, and BuffDataPack is cleared.
        Element.intensity = 1;
        Element.velocity = Vector3.zero;
        Element.destroyFlag = false;
        Element.Container = this;
        Element.BuffDataPack = null;
        Element.OnDestroy += onElementDestroy;
        // Null for types without IReact, such as Empty, which makes React a no-op.
        m_react = Element as IReact;
    }

    /// <summary>
    /// 元素反应(如果这个元素是一个空实现反应接口，直接退出)
    /// </summary>
    private void React(TriggerState triggerState, ChemicalElementBase element)
    { 
        if (m_react == null)
            return;
        // Elements listed in the element's ReactMask get no reaction.
        if (Element.ReactMask.Contains(element))
            return;
        m_react.React(triggerState, element);

    }

    private void updatePosition()
    {
        if (IsArea)
            return;
        // Non-area elements drift by their velocity. OnPositionChanged fires whenever the position
        // differs from the previous frame, including moves made by other code.
        transform.position +=  Element.velocity * Time.deltaTime;
        if (m_lastPos != transform.position)
        {
            Element.OnPositionChanged?.Invoke();
        }
        m_lastPos = transform.position;
    }

    private void updateTriggerList()
    {
        // An exception thrown by any reaction ends this frame's pass without being reported.
        try
        {
            // Walking backward keeps RemoveAt from skipping the next entry.
            for (int i = m_triggerList.Count - 1; i >= 0; i--)
            {
                var hit = m_triggerList[i];
                if (!hit.IsActive)
                {
                    React(TriggerState.Exit, hit);
                    m_triggerList.RemoveAt(i);
                }
                else
                {
                    React(TriggerState.Stay,hit);
                }
            }
        }
        catch
        {

        }
    }

    private void onTrigger(TriggerState triggerState,Collider collider)
    {
        var element = collider.GetComponent<ElementContainer>();
        // Elements of the same type are ignored, so two fire containers never react with each
        // other.
        if (element != null && element.Type != this.Type)
        {
            if (triggerState == TriggerState.Enter)
                m_triggerList.Add(element.Element);
            else if (triggerState == TriggerState.Exit)
                m_triggerList.Remove(element.Element);
            React(triggerState, element.Element);
            return;
        }

        // Otherwise a material container is tried, and colliders with neither container are
        // ignored.
        var material = collider.GetComponent<MaterialContainer>();
        if(material != null)
        {
            if (triggerState == TriggerState.Enter)
                m_triggerList.Add(material.Material);
            else if (triggerState == TriggerState.Exit)
                m_triggerList.Remove(material.Material);
            React(triggerState, material.Material);
            return;
        }

    }
    
    private void onElementDestroy()
    {
        // Only non-area containers destroy their GameObject when their element is flagged for
        // destruction.
        if (Element.destroyFlag && !IsArea)
            Destroy(this.gameObject);
    }
}
