/*
 * Moves the enemy along x and z by its velocity plus its extra velocity, adjusted for any wind.
 * Each axis is resolved separately with raycasts, so the enemy stops short of walls and of certain
 * faster enemies ahead of it. When either axis is blocked, horizontal velocity and extra velocity
 * are zeroed on the blackboard.
 */
using BT;
using UnityEngine;
using RealScene;

namespace Enemy.Behaviors
{
    /// <summary>
    /// Horizontal move by the current velocity
    /// </summary>
    public class HorizontalMove : Node
    {
        /// <summary>
        /// A static raycast buffer shared by every instance of this node.
        /// </summary>
        private static RaycastHit[] hits = new RaycastHit[100];

        new private Collider collider;
        private float shellRadius = 0.02f;

        protected override void Initialize()
        {
            collider = behaviorTree.blackboard.Get<Collider>("collider");
        }

        protected override Status Execute()
        {
            float mass = behaviorTree.blackboard.Get<EnemyController>("enemyControler").Info.Mass;
            Vector3 velocity = behaviorTree.blackboard.Get<Vector3>("velocity");
            Vector3 velocityExtra = behaviorTree.blackboard.Get<Vector3>("velocityExtra");
            Vector3 ds = velocity + velocityExtra;

            // 风场会修改速度
            Vector3 windVelocity = behaviorTree.blackboard.Get<Vector3>("windVelocity");
            if(windVelocity != Vector3.zero){
                Vector3 windDire = windVelocity.normalized;
                float _windForce = TSingleton<ChemicalSystem>.Instance.Config.Velocity2TranslateFactor;

                // The part of the motion along the wind is scaled by 1 plus
                // Velocity2TranslateFactor times mass when it goes with the wind, or 1 minus that
                // when it goes against, and the scale is floored at MinVelocity. For example,
                // factor 0.1 and mass 2 give 1.2 with the wind and 0.8 against. The perpendicular
                // part is kept unchanged.
                float cos = Mathf.Abs(Vector3.Dot(windDire, ds));
                float dot = Vector3.Dot(windVelocity, ds);
                float _windForceFloat = 1 + _windForce * mass * Mathf.Sign(dot);
                if (_windForceFloat < TSingleton<ChemicalSystem>.Instance.Config.MinVelocity)
                {
                    _windForceFloat = TSingleton<ChemicalSystem>.Instance.Config.MinVelocity;
                }
                Vector3 windm_velocity = cos * _windForceFloat * windDire * Mathf.Sign(dot);
                ds = ds - Vector3.Dot(windDire, ds) * windDire + windm_velocity;
            }
            
            // 碰撞检测，移动行为的发生函数
            if (Move(ds * Time.deltaTime))
            {
                // Vertical velocity is left as it is, so horizontal blocking does not stop a fall.
                velocity.x = velocity.z = 0;
                behaviorTree.blackboard["velocity"] = velocity;
                behaviorTree.blackboard["velocityExtra"] = Vector3.zero;
            }
            return Status.SUCCESS;
        }

        private bool Move(Vector3 ds)
        {
            // Both axes move even when x is blocked, each up to its own obstacle.
            bool xHit = MoveAxis(ds.x * Vector3.right);
            bool zHit = MoveAxis(ds.z * Vector3.forward);
            return xHit || zHit;
        }

        private bool MoveAxis(Vector3 ds)
        {
            float distance = ds.magnitude;
            if (distance == 0)
            {
                return false;
            }

            Vector3 direction = ds.normalized;
            if (direction == Vector3.zero)
            {
                return false;
            }

            // Rays start at the collider centre, so the half-width plus a small shell is added
            // here and subtracted per hit. This keeps that gap between the enemy's side and the
            // obstacle.
            float rayDistance = collider.bounds.extents.x + shellRadius;
            int count = Physics.RaycastNonAlloc(collider.bounds.center, direction, hits, distance + rayDistance);
            // Limits the processed hits to one below the buffer size.
            count = count >= hits.Length ? hits.Length - 1 : count;

            bool hit = false;
            for (int i = 0; i < count; i++)
            {
                if (DetectCollision(true, hits[i].collider, direction))
                {
                    hit = true;
                    // The nearest blocking hit wins: a wall 0.5 beyond the shell with 0.3 to move
                    // leaves 0.3, while one at 0.1 cuts the step to 0.1.
                    float tempDistance = Mathf.Clamp(hits[i].distance - rayDistance, 0, distance);
                    distance = tempDistance < distance ? tempDistance : distance;
                }
            }
            behaviorTree.transform.position += direction * distance;

            return hit;
        }

        private bool DetectCollision(bool hit, Collider collider, Vector3 direction)
        {
            if (!hit)
            {
                return false;
            }

            if (collider.CompareTag("Wall"))
            {
                return true;
            }
            if (collider.CompareTag("Player"))
            {
                // A Player-tagged enemy blocks only when this enemy moves in the direction that
                // one faces and that one's speed exceeds this enemy's info speed.
                if (Vector3.Dot(direction, collider.transform.forward) > 0)
                {
                    EnemyController controller = collider.GetComponent<EnemyController>();
                    if (controller != null && controller.Info.MoveSpeed > behaviorTree.blackboard.Get<EnemyInfoTemp>("enemyInfo").MoveSpeed)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
