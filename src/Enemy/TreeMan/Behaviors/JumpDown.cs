/*
 * Final stage of the jump chain PreJump, JumpUp, JumpDown. Initialize arms the node only when
 * JumpUp has left a JumpDown flag. Execute then drops the enemy from 15 units above JumpTargetPos
 * with an accelerating lerp and plays a landing effect. After duration it restores the collider
 * and chemistry receiver and returns SUCCESS. When not armed it returns FAILURE.
 */
using UnityEngine;

namespace Enemy.TreeMan.Behaviors
{
    public class JumpDown : BT.Node
    {
        float duration = 1.2f;
        float rate;
        bool isEnable;
        float Timer;
        Vector3 originPos;
        Vector3 targetPos;

        bool m_isPlayEffect;

        protected override void Initialize()
        {
            base.Initialize();
            if (behaviorTree.blackboard["JumpDown"] != null)
            {
                isEnable = true;
                m_isPlayEffect = false;
                Timer = 0;
                targetPos = behaviorTree.blackboard.Get<Vector3>("JumpTargetPos");
                originPos = targetPos + Vector3.up * 15;
                var anim = behaviorTree.blackboard.Get<EnemyAnimator>("animator");
                var jump2 = anim.getAnimationClipLength("Jump_2");
                var jump2Idle = anim.getAnimationClipLength("Jump2Idle");
                // The fall takes the Jump_2 share of the two clip lengths. E.g. clips of 1 and 0.5
                // give a rate of 2/3, so the drop lasts 0.8 s of the 1.2 s. For the remaining time
                // the enemy stays on the target.
                rate = jump2 / (jump2Idle + jump2);
                behaviorTree.blackboard.Remove("JumpDown");
                anim.SwitchTo("Jump_2", "Jump2Speed", duration * rate, true);
            }
        }

        protected override BT.Node.Status Execute()
        {
            if (!isEnable)
            {
                return BT.Node.Status.FAILURE;
            }
            Timer += Time.deltaTime;
            float time = Timer / (duration * rate);

            if (Timer > duration * rate && !m_isPlayEffect)
            {
                m_isPlayEffect = true;
                TSceneSingleton<EffectManager>.Instance.Play(1001, targetPos);
            }

            if (Timer > duration)
            {
                isEnable = false;
                behaviorTree.transform.position = targetPos;
                behaviorTree.blackboard.Get<Collider>("collider").enabled = true;
                behaviorTree.blackboard.Get<EnemyChemistryReceiver>("ChemistryReceiver").SetActive(true);

                return BT.Node.Status.SUCCESS;
            }
            time = time > 1 ? 1 : time;
            behaviorTree.transform.position = Vector3.Lerp(originPos, targetPos, time * time);
            return BT.Node.Status.RUNNING;
        }
    }
}
