/*
 * An enemy buff that plays effect 1012 on the enemy while held, stops it when cleared, and turns
 * any damage into 0. Being disposable, it is removed by ApplyBuff on the lookup that returns it.
 */
using UnityEngine;

// 无敌Buff
public class InvincibleBuff : IDamageBuff
{
    public bool IsUnique => true;
    public bool IsDisposable => true;
    public BuffController buffController { get; set; }

    private EffectBase effect;

    public void OnGetBuff()
    {
        TSceneSingleton<EffectManager>.Instance.Play(1012, Vector3.zero, 
                        buffController.enemyController.transform, (e) => 
        {
            effect = e;
        });
        
    }

    public void OnClearBuff()
    {
        if(effect != null)
        {
            effect.Stop();
        }
    }

    public float OnDamage(float damage)
    {
        return 0;
    }
}
