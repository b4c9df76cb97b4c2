/*
 * Connects an enemy to its material container. Bind subscribes to the material's state events and
 * to the enemy's burn and frozen buff-end events, and Clear removes the same handlers, so each
 * Bind needs one matching Clear. Material events become enemy buffs such as burn, poison,
 * electric, slow and freeze, using the BuffDataPack when present and ChemicalSystem config
 * otherwise. Burn, slow and freeze also add overlay materials to the enemy's skinned mesh
 * renderers, which removeEffect strips back to the first material.
 */
using System.Collections.Generic;
using LY;
using UnityEngine;
using RealScene;

/// <summary>
/// 敌人相关材料容器
/// </summary>
public class EnemyChemistryReceiver
{
    private enum EffectType
    {
        Burn,
        Slow,
        Forzen
    }

    /// <summary>
    /// Built on first read and shared by every instance. Each entry lists overlay material paths
    /// that are added after a renderer's first material.
    /// </summary>
    private static Dictionary<EffectType, string[]> m_effectResource;    
    private static Dictionary<EffectType, string[]> EffectResource
    {
        get
        {
            if (m_effectResource == null)
            {
                m_effectResource = new Dictionary<EffectType, string[]>();
                m_effectResource.Add(EffectType.Burn, new string[] { "Materials/Effect/BurnBuff"});
                m_effectResource.Add(EffectType.Forzen, new string[] { "Materials/Effect/IceBuff", "Materials/Effect/Frozen"});
                m_effectResource.Add(EffectType.Slow, new string[] { "Materials/Effect/IceBuff"});
            }
            return m_effectResource;
        }
    }

    private bool m_isInitOnce;
    private EnemyController m_enemyController;
    private MaterialContainer m_materialContainer;

    private float m_lastTemperature;
    
    private SkinnedMeshRenderer[] m_skinnedMR;

    /// <summary>
    /// 按材质数量缓存材质数组
    /// </summary>
    private Dictionary<int, Material[]> m_matCache = new Dictionary<int, Material[]>();
    /// <summary>
    /// Reused by removeEffect to reduce a renderer to its first material.
    /// </summary>
    private Material[] t_material = new Material[1];
    private void InitOnce()
    {
        // Runs only for the first bound controller. A later Bind keeps this renderer list, and the
        // IsContainObject checks skip renderers outside the current enemy.
        m_skinnedMR = m_enemyController.GetComponentsInChildren<SkinnedMeshRenderer>();
    }
    
    public void Bind(EnemyController controller, MaterialContainer container)
    {
        if (container == null || controller == null)
        {
            return;
        }

        m_materialContainer = container;
        m_enemyController = controller;
        if (!m_isInitOnce)
        {
            m_isInitOnce = true;
            InitOnce();
        }

        m_materialContainer.Material.OnConductElectricity += onConductElectricity;
        m_materialContainer.Material.OnBurn += onBurn;
        m_materialContainer.Material.OnTemperature += onTemperature;
        m_materialContainer.Material.OnExtinguish += onExtinguish;
        m_materialContainer.Material.OnPoison += onPoison;
        m_materialContainer.Material.OnFrozen += onFrozen;
        m_materialContainer.Material.OnMelt += onMelt;
        // Wind moves go straight to the enemy's Move.
        m_materialContainer.Material.OnMove += m_enemyController.Move;

        // OnBurnBuffEnd
        m_enemyController.OnBurnBuffEnd += extinguish;
        // When the enemy's own burn or frozen buff ends, the material is put out or melted as
        // well.
        m_enemyController.OnFrozenBuffEnd += melt;
    }

    public void SetActive(bool active)
    {
        m_materialContainer.SetActive(active);
    }

    public void ResetMaterialContainer()
    {
        if (m_materialContainer == null)
        {
            return;
        }

        m_materialContainer.ResetMaterial();
    }
    /// <summary>
    /// OnMove and the enemy buff-end handlers are removed here as well.
    /// </summary>
    public void Clear()
    {
        m_materialContainer.Material.OnConductElectricity -= onConductElectricity;
        m_materialContainer.Material.OnBurn -= onBurn;
        m_materialContainer.Material.OnTemperature -= onTemperature;
        m_materialContainer.Material.OnExtinguish -= onExtinguish;
        m_materialContainer.Material.OnPoison -= onPoison;
        m_materialContainer.Material.OnFrozen -= onFrozen;
        m_materialContainer.Material.OnMelt -= onMelt;
        m_materialContainer.Material.OnMove -= m_enemyController.Move;

        m_enemyController.OnBurnBuffEnd -= extinguish;
        m_enemyController.OnFrozenBuffEnd -= melt;
    }

    private void extinguish()
    {
        if (!(m_materialContainer.Material is ICombustible combustible))
        {
            return;
        }

        combustible.Extinguish();
    }

    private void melt()
    {
        if (!(m_materialContainer.Material is IFrozen frozen))
        {
            return;
        }
        frozen.Melt();
    }

    #region 物质状态转变回调

    private void onConductElectricity(Electricity electricity)
    {
        var bufData = electricity.BuffDataPack as ElectricBuffData;
        if (bufData == null)
        {
            // The config array holds duration, shock duration and probability in that order,
            // matching the pack's fields.
            var value = TSingleton<ChemicalSystem>.Instance.Config.DefualtElectricParams;
            m_enemyController.Electric(value[0], value[1], value[2]);
        }
        else
        {
            m_enemyController.Electric(bufData.Duration, bufData.ShockDuration, bufData.Probability);
        }
    }
    
    private void onBurn(Fire fire)
    {
        // Without a BurnBuffData pack, damage and duration come from config and Trap stays null.
        var bufData = fire.BuffDataPack as BurnBuffData;
        if (bufData == null)
        {
            bufData = new BurnBuffData();
            bufData.Damage = TSingleton<ChemicalSystem>.Instance.Config.BurnDamage;
            bufData.Duration = TSingleton<ChemicalSystem>.Instance.Config.BurnDuration;
        }
        
        //  点燃状态，打断时间
        if (m_enemyController.IfBeInBurning())
        {
            // An enemy that is already burning only gets new damage and duration, so the overlay
            // is not added twice.
            m_enemyController.ChangeBurnTime(bufData.Damage, bufData.Duration);
        }
        else
        {
            m_enemyController.Burn(bufData.Damage, bufData.Duration, bufData.Trap);
            setEffect(EffectType.Burn);
        }
    }

    private void onExtinguish()
    {
        m_enemyController.StopBurn();
        removeEffect();
    }

    private void onTemperature(float t)
    {
        // 降温
        if (m_lastTemperature >= 0 && t < 0)
        {
            // 添加buff材质
            setEffect(EffectType.Slow);
        }
        // m_lastTemperature starts at 0, so the first negative reading adds the Slow overlay, and
        // a later return to 0 or above removes whatever overlay is on.
        if (m_lastTemperature < 0 && t >= 0)
        {
            // 解冻
            removeEffect();
        }
        if (t < 0)
        {
            var tValue = Mathf.Clamp(t, TSingleton<ChemicalSystem>.Instance.Config.FrozenThreshold, 0);
            // FrozenThreshold must be negative for the clamp. With -10, t = -4 gives 1 - 0.4 =
            // 0.6, t = -10 or colder gives 0, and t just below 0 gives nearly 1.
            var decelerateRate = Mathf.Abs(1 - tValue / TSingleton<ChemicalSystem>.Instance.Config.FrozenThreshold);
            decelerateRate = Mathf.Clamp01(decelerateRate);
            m_enemyController.Decelerate(decelerateRate, Time.deltaTime);
        }
        m_lastTemperature = t;

    }

    private void onPoison(Poison poison)
    {
        var bufData = poison.BuffDataPack as PoisonBuffData;

        if (bufData == null)
        {
            var config = TSingleton<ChemicalSystem>.Instance.Config;
            // Without a PoisonBuffData pack, values come from config; the trap argument is null
            // either way.
            m_enemyController.Poison(config.BurnDamage, config.PoisonDecelerationRate, config.PoisonDuration, null);
        }
        else
        {
            m_enemyController.Poison(bufData.Damage, bufData.DecelerationRate, bufData.Duration, null);
        }
    }

    private void onFrozen()
    {
        m_enemyController.Frozen(TSingleton<ChemicalSystem>.Instance.Config.FrozenDuration);
        setEffect(EffectType.Forzen);
    }

    private void onMelt()
    {
        m_enemyController.UnFrozen();
        removeEffect();
    }
    #endregion

    private void setEffect(EffectType type)
    {
        Debug.Log("Add " + type);
        // Paths are loaded through Resources on every call. Each affected renderer ends with its
        // first material followed by the overlays, so Forzen gives [first, IceBuff, Frozen], and
        // any other materials it had are dropped.
        var pathes = EffectResource[type];
        Material[] mArray;
        if (!m_matCache.TryGetValue(pathes.Length, out mArray))
        {
            mArray = new Material[pathes.Length + 1];
            m_matCache.Add(pathes.Length,mArray);
        }
        for (int i = 0; i < pathes.Length; i++)
        {
            var m = Resources.Load<Material>(pathes[i]);
            mArray[i+1] = m;
        }

        foreach (var mr in m_skinnedMR)
        {
            if (mr == null)
            {
                continue;
            }
            // 当这个mr属于当前enemy
            if (!GameFunction.IsContainObject(m_enemyController.transform, mr.transform))
            {
                continue;
            }
            mArray[0] = mr.materials[0];
            mr.materials = mArray;
        }
    }

    private void removeEffect()
    {
        Debug.Log("Remove");
        foreach (var mr in m_skinnedMR)
        {
            if (mr == null)
            {
                continue;
            }
            // 当这个mr属于当前enemy
            if (!GameFunction.IsContainObject(m_enemyController.transform, mr.transform))
            {
                continue;
            }

            // Renderers with only one material carry no overlay and are left alone.
            if (mr.materials.Length <= 1)
            {
                continue;
            }
            t_material[0] = mr.materials[0];

            mr.materials = t_material;
        }
    }
}
