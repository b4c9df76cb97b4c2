/*
 * Makes a loose body piece react to the tile it rests on. While touching the Terrain layer it asks
 * for its grid index and looks up that tile. Over water it plays a splash effect at water height
 * and is destroyed. Over a sky tile it becomes a trigger and sinks under Update's accelerating
 * fall until FallDuration passes.
 */
using UnityEngine;

public class CorpseDrown : MonoBehaviour
{
    private float FallDuration = 1f;
    private float FallSpeed = 3f;

    private new Collider collider;


    private EffectBase effect;

    /// <summary>
    /// Downward speed in units per second, growing by FallSpeed every second once falling starts.
    /// </summary>
    private float velocity;
    private float timer;

    private bool isFall;

    private bool m_isEnable = true;

    private void Awake()
    {
        collider = GetComponent<Collider>();
    }

    private void Update()
    {
        if (isFall)
        {
            timer += Time.deltaTime;
            velocity += Time.deltaTime * FallSpeed;
            // e.g. with deltaTime 0.02 the first frame sets velocity to 0.06 and moves the piece
            // down 0.0024.
            transform.position += (Time.deltaTime * Time.deltaTime * FallSpeed + velocity * Time.deltaTime) * Vector3.down;
            if (timer > FallDuration)
            {
                if (effect != null)
                {
                    effect.Stop();
                }

                Destroy(gameObject);
            }
        }
    }
    private void OnCollisionStay(Collision other)
    {
        if (!m_isEnable || other.gameObject.layer != LayerMask.NameToLayer("Terrain"))
        {
            return;
        }

        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex,
            transform.position, false, out Vector2Int index);
        if (!index.IsValid())
        {
            return;
        }

        var tile = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[index.x, index.y];
        if (tile.IsWater)
        {
            var point = GetComponent<Collider>().bounds.center;
            // The effect sits just below the CraftPos height of tile [0,0], which is used here for
            // every tile.
            point.y = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[0, 0].CraftPos.y - 0.1f;
            TSceneSingleton<EffectManager>.Instance.Play(1003, point, Vector3.one * 0.6f);
            Destroy(gameObject);
            m_isEnable = false;
        }
        else if (tile.IsSky)
        {
            // The effect follows the piece and is stored through the callback so Update can stop
            // it before destroying the piece.
            TSceneSingleton<EffectManager>.Instance.Play(1009, Vector3.zero, transform, (e) => { effect = e; });
            // As a trigger the piece no longer rests on the ground and drops through, while
            // m_isEnable blocks any further tile checks.
            collider.isTrigger = true;
            m_isEnable = false;
            isFall = true;
        }
    }
}
