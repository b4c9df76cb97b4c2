/*
 * Binds a MaterialBase of the configured type to this object's trigger collider. The material is
 * created through ChemicalSystem.GetMaterial on the first read of Material, or by SetMaterialType,
 * and gets the inspector settings before Init. Update drives the material each frame. The
 * remaining methods toggle the container and its attached elements, clear event handlers or reset
 * the material.
 */
using UnityEngine;
using RealScene;

/// <summary>
/// 物质容器
/// </summary>
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class MaterialContainer : MonoBehaviour
{
    /// <summary>
    /// 物质类型
    /// </summary>
    [SerializeField]private MaterialType Type;
    [Header("物理性质")]
    [SerializeField] private bool IsMovable;
    [Header("是否生成元素")]
    [SerializeField] private bool IsGenerateElement = true;
    /// <summary>
    /// 物质实例
    /// </summary>
    public MaterialBase Material
    {
        get
        {
            // Creation waits until the first access.
            if (m_material == null)
                initMaterial();
            return m_material;
        }
        private set
        {
            m_material = value;
        }
    }

    private MaterialBase m_material;

    private Collider m_collider;
   
    private void Awake()
    {
        GetComponent<Rigidbody>().useGravity = false;
        m_collider = GetComponent<Collider>();
        m_collider.isTrigger = true;
    }

    private void Update()
    {
        if (Material == null)
            return;
        Material.Update();
    }

    public void SetMaterialType(MaterialType type)
    {
        Type = type;
        initMaterial();
    }

    public void SetActive(bool active)
    {
        enabled = active;
        // The collider is cached only in Awake, hence the null check.
        if (m_collider != null)
            m_collider.enabled = active;
        Material.IsActive = active;
    }

    public void ClearEvent()
    {
        // Assigning null drops every subscriber of each listed event at once.
        Material.OnAttachElement = null;
        Material.OnBurn = null;
        Material.OnConductElectricity = null;
        Material.OnExtinguish = null;
        Material.OnFrozen = null;
        Material.OnMelt = null;
        Material.OnMove = null;
        Material.OnPoison = null;
        Material.OnTemperature = null;
    }

    public void SetAttachElementActive(bool active)
    {
        foreach (var m in Material.AttachElements)
        {
            // Uses each attached element's ElementContainer.SetActive, which is the explicit
            // switch.
            m.Container.SetActive(active);
        }
    }

    /// <summary>
    /// 还原物质到初始状态
    /// </summary>
    public void ResetMaterial()
    {
        Material.Reset();
    }

    /// <summary>
    /// 初始化物质的基本数据
    /// </summary>
    private void initMaterial()
    {
        Material = TSingleton<ChemicalSystem>.Instance.GetMaterial(Type);
        Material.collider = m_collider;
        Material.IsMovable = IsMovable;
        Material.IsGenerateElement = IsGenerateElement;
        Material.Container = this;
        // Init runs only after collider, movability, element generation and container are set.
        Material.Init();
    }
}
