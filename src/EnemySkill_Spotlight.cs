/*
 * Swings the scene's spotlights onto another enemy and, while they are bright, strengthens enemies
 * in a box around that point. Condition picks the target position. Start caches the lights, the
 * light rotator and the floor renderer. OnStartWork records each light's start rotation and
 * intensity and its direction to the target. The three clips then converge and dim the lights,
 * brighten them while strength runs each frame, and hold for 0.6 seconds. EndWork tweens the
 * lights back and restores the floor material.
 */
using EasyTweener;
using System;
using System.Collections.Generic;
using Spine.Unity.Examples;
using UnityEngine;

public class EnemySkill_Spotlight : EnemySkillBase
{
    private class Info
    {
        public int ID;
        public int Times;
    }
    private EnemySkill_SpotlightConfig config;

    private const int m_range = 2;

    /// <summary>
    /// Holds the instance IDs boosted in the current cast. It is cleared in OnStartWork, so each
    /// enemy gains at most one boost per cast.
    /// </summary>
    private List<int> strengthEnemys = new List<int>();
    /// <summary>
    /// Persists across casts and counts boosts per instance ID, which strength checks against
    /// config.MaxTimes.
    /// </summary>
    private List<Info> strengthedEnemys = new List<Info>();

    private Vector3 target;

    private Light[] spotLights;
    private UnityEngine.Vector3[] endForward;
    private Quaternion[] originRotation;
    private float[] originIntensity;

    /// <summary>
    /// True from OnStartWork until resetLight runs, so the lights are restored once per cast.
    /// </summary>
    private bool lightFlag = false;

    private Rotator rotator;

    private MeshRenderer m_floorRenderer;

    private Material m_material;
    private Material m_originMaterial;

    public EnemySkill_Spotlight()
    {
        config = TSingleton<SkillConfigManager>.Instance.GetConfig<EnemySkill_SpotlightConfig>();
        this.skillStages = new SkillStage[]
        {
            new SkillStage(1,-1,
                new SkillClip(null,config.PreDuration + config.ConvergeLightDuration,null,
                    new SkillEvent(0,convergeLight)),
                new SkillClip(strength,config.Duration,null,
                    new SkillEvent(0,brightLight)),
                new SkillClip(null,0.6f)),
        };
    }

    protected override bool Condition()
    {
        if(TSingleton<EnemyGenerator>.Instance.EnemyList.Count>0)
        {
            // Makes up to ten random picks to find an enemy other than this one. The chosen
            // position is flattened to the floor height of tile (0, 0).
            for(int i = 0;i<10;i++)
            {
                int g = UnityEngine.Random.Range(0, TSingleton<EnemyGenerator>.Instance.EnemyList.Count);
                EnemyController con = TSingleton<EnemyGenerator>.Instance.EnemyList[g];
                if (con != human)
                {
                    target = con.transform.position;
                    target.y = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[0, 0].CraftPos.y;
                    return true;
                }
            }
        }
        return false;
    }

    public override void Start()
    {
        GameObject light = GameObject.Find("LightRoot");
        if (light != null)
        {
            // The four cache arrays are sized by LightRoot's child count and follow its child
            // order.
            spotLights = new Light[light.transform.childCount];
            endForward = new Vector3[light.transform.childCount];
            originRotation = new Quaternion[light.transform.childCount];
            originIntensity = new float[light.transform.childCount];
            for (int i = 0; i < light.transform.childCount; i++)
            {
                spotLights[i] = light.transform.GetChild(i).GetComponent<Light>();
            }
        }
        rotator = GameObject.Find("LightRotator").GetComponent<Rotator>();
        m_floorRenderer = GameObject.Find("FloorRoot").transform.Find("Floor").GetComponent<MeshRenderer>();
        // Kept so activeFloor can switch back after showing the MultiLights material.
        m_originMaterial = m_floorRenderer.material;
    }

    public override void OnStartWork()
    {
        base.OnStartWork();
        PlayAnimation("Dance", -1f);
        for (int i = 0; i < spotLights.Length; i++)
        {
            Vector3 dir = target - spotLights[i].transform.position;
            endForward[i] = dir.normalized;
            originRotation[i] = spotLights[i].transform.rotation;
            originIntensity[i] = spotLights[i].intensity;
        }
        // The rotator stays disabled for the cast and is enabled again in resetLight.
        rotator.enabled = false;
        lightFlag = true;

        activeFloor(true);

        strengthEnemys.Clear();
    }

    public override void EndWork(bool isInterrupt)
    {
        base.EndWork(isInterrupt);
        if (lightFlag)
        {
            resetLight();
        }

        activeFloor(false);
    }

    private void brightLight()
    {
        activeFloor(false);
        foreach (Light light in spotLights)
        {
            light.intensity = config.BrightIntensity;
        }
    }

    private void resetLight()
    {
        for (int i = 0; i < spotLights.Length; ++i)
        {
            Light temp = spotLights[i];
            float intensity = originIntensity[i];
            Quaternion rotation = originRotation[i];
            // The light, intensity and rotation are copied into locals declared inside the loop
            // body, so each tween's closure refers to its own light rather than the shared loop
            // index.
            EasyTweener.ValueTween.To(() => temp.intensity, (v) => { temp.intensity = v; }, intensity, 1f, TweenMode.Normal);
            EasyTweener.TransformTweenExtension.DoRotation(temp.transform, rotation, 1, TweenMode.Normal);
        }
        rotator.enabled = true;
        lightFlag = false;
    }

    private void convergeLight()
    {
        for (int i = 0; i < spotLights.Length; i++)
        {
            Light one = spotLights[i];
            // Aims each light along the direction from its own position to the target, as recorded
            // in OnStartWork.
            Quaternion angle = Quaternion.LookRotation(endForward[i], Vector3.up);
            EasyTweener.TransformTweenExtension.DoRotation(one.transform, angle, config.ConvergeLightDuration, TweenMode.Normal);
            ValueTween.To(() => one.intensity, (v) => { one.intensity = v; }, config.ShadowIntensity, config.ConvergeLightDuration, TweenMode.Normal);
        }
    }

    private void strength(float t)
    {
        // Scans a box of m_range around the target on every frame. The result ends at its first
        // null entry.
        var res = BoxCollection.Collect(target, m_range, m_range, 0.1f);
        foreach (var one in res)
        {
            if (one == null)
                break;
            if (one == human)
                continue;
            int id = one.GetInstanceID();
            if (strengthEnemys.Contains(id))
                continue;
            var info = strengthedEnemys.Find((Info i) =>
            {
                if (i.ID == id) return true;
                else return false;
            });
            if (info != null)
            {
                if (info.Times >= config.MaxTimes)
                {
                    // Reaching MaxTimes on one enemy skips only that enemy.
                    continue;
                }
            }
            // A boost adds HealthChangeRate times max health to current health, adds
            // BodySizeChangeRate to body size and multiplies speed. With MaxTimes 3, one enemy can
            // be boosted in three separate casts.
            one.CurrHP += config.HealthChangeRate * one.Info.Health;
            one.BodySize += config.BodySizeChangeRate;
            one.SpeedFactor *= config.SpeedChangeRate;
            strengthEnemys.Add(id);
            if (info == null)
            {
                info = new Info();
                info.ID = id;
                info.Times = 0;
                strengthedEnemys.Add(info);
            }
            info.Times++;
        }
    }

    private void activeFloor(bool active)
    {
        // Loaded from the asset cache on first use and reused after that.
        if (m_material == null)
        {
            m_material = TSingleton<AssetsManager>.Instance.GetAssetFromCache<Material>("MultiLights");
        }
        if (active)
            m_floorRenderer.material = m_material;
        else
            m_floorRenderer.material = m_originMaterial;
    }
}
