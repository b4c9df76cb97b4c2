/*
 * Turns a killed enemy into a corpse. It plays the death sound and an effect half a unit above the
 * enemy, enables the Corpse component, and disables the controller, animator and chemistry
 * receiver. Then it stops and clears every effect in the enemy's EffectList.
 */
using System.Collections.Generic;
using BT;
using UnityEngine;

namespace Enemy.Behaviors
{
    /// <summary>
    /// 敌人死亡并变为尸体
    /// </summary>
    public class Explore : Node
    {
        protected override Status Execute()
        {
            TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.KidDeath);
            TSceneSingleton<EffectManager>.Instance.Play(1007, behaviorTree.transform.position + 0.5f * Vector3.up);
            behaviorTree.blackboard.Get<Corpse>("corpse").enabled = true;
            behaviorTree.blackboard.Get<EnemyController>("enemyControler").enabled = false;
            behaviorTree.blackboard.Get<EnemyAnimator>("animator").SetActive(false);
            behaviorTree.blackboard.Get<EnemyChemistryReceiver>("ChemistryReceiver").SetActive(false);
            List<EffectBase> effectllist = behaviorTree.blackboard.Get<List<EffectBase>>("EffectList");
            // Null entries are skipped, and the list is cleared afterwards so no stopped effect
            // stays referenced.
            foreach(EffectBase effect in effectllist)
            {
                if (effect != null)
                {
                    effect.Stop();
                }                
            }
            effectllist.Clear();
            // In trap test mode the enemy is also removed from the test database's control-time
            // records.
            if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
            {
                TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.UnRegisterControlTime(behaviorTree.blackboard.Get<EnemyController>("enemyControler"));
            }
            return Status.SUCCESS;
        }
    }
}
