/*
 * Breaks a dead enemy's model apart in stages as that enemy loses health. Init sorts the
 * bodyPieces into groups by the digit that follows "state" in each piece's name and subscribes to
 * the enemy's health event. Each time health drops past another equal slice of the maximum,
 * onHealthChanged blasts the next group off with physics. The last group is blasted by
 * LastExplore, which also starts the countdown after which Update hands the object to
 * AssetsManager. Explore turns each piece into a free rigid body and adds CorpseDrown so it can
 * sink or fall on terrain.
 */
using System.Collections.Generic;
using EasyTweener;
using UnityEngine;
using UnityEngine.Events;

public class Corpse : MonoBehaviour
{
    [SerializeField]
    private float _ExploreRadiusMin;
    [SerializeField]
    private float _ExploreRadiusMax;
    [SerializeField]
    private float _ExplorePowerMin;
    [SerializeField]
    private float _ExplorePowerMax;
    [SerializeField]
    private float _ExplorePositionRadius;
    [SerializeField]
    private Transform explosionPoint;
    [SerializeField]
    private GameObject[] bodyPieces;
    public float DestroyTime;

    private static string[] separator = new[] {"state"};

    /// <summary>
    /// One list of pieces per stage; after initPieces, index k holds the pieces named with state
    /// k+1, possibly followed by one extra group.
    /// </summary>
    private List<List<GameObject>> m_bodyPieces = new List<List<GameObject>>();
    /// <summary>
    /// Number of stages, taken from m_bodyPieces.Count; curProgress counts how many stages have
    /// already exploded.
    /// </summary>
    private int progress;
    private int curProgress;
    private float timer;
    private float maxHealth;

    /// <summary>
    /// Must run before the enemy's health changes, since the groups and maxHealth are only set
    /// here.
    /// </summary>
    public void Init(EnemyController enemy)
    {
        initPieces();
        progress = m_bodyPieces.Count;
        enemy.OnHealthChanged += onHealthChanged;
        maxHealth = enemy.Info.Health;
    }

    private void initPieces()
    {
        int _nullPieceCnt = 0;
        int _pieceCnt = bodyPieces.Length;
        int _maxStateIndex = 0;
        int _indexOfMax = 0;
        List<int> _existStates = new List<int>();
        // A piece that fails to parse is swapped to the tail and the loop bound shrinks instead of
        // i advancing, so the piece swapped in is checked next at the same index.
        for (int i = 0; i < _pieceCnt - _nullPieceCnt;)
        {
            var _piece = bodyPieces[i];
            var _name = _piece.name.Split(separator, System.StringSplitOptions.None);
            int _state;
            // Only the first character after "state" is read, so a name such as "Leg_state2"
            // yields stage 2 and a name with no digit there is treated as having no stage.
            if (_name.Length <= 1 || !System.Int32.TryParse(_name[1][0].ToString(), out _state))
            {
                GameObject _t = _piece;
                bodyPieces[i] = bodyPieces[_pieceCnt - 1 - _nullPieceCnt];
                bodyPieces[_pieceCnt - 1 - _nullPieceCnt] = _t;
                _nullPieceCnt++;
                continue;
            }

            if (_state > _maxStateIndex)
            {
                _maxStateIndex = _state;
                // Stores the group's position in discovery order, not the state number, because
                // m_bodyPieces is still parallel to _existStates at this point.
                _indexOfMax = _existStates.Count;
            }
            List<GameObject> _temp;
            if (!_existStates.Contains(_state))
            {
                _existStates.Add(_state);
                _temp = new List<GameObject>();
                m_bodyPieces.Add(_temp);
            }
            else
            {
                int _index = _existStates.IndexOf(_state);
                _temp = m_bodyPieces[_index];
            }

            _temp.Add(_piece);
            i++;
        }

        // Pieces without a stage join the group at _indexOfMax; when no piece had a state above
        // zero, an empty group is appended first.
        if (_nullPieceCnt > 0)
        {
            if (_maxStateIndex == 0)
            {
                m_bodyPieces.Add(new List<GameObject>());
            }

            var _temp = m_bodyPieces[_indexOfMax];
            for (int i = _pieceCnt - _nullPieceCnt; i < _pieceCnt; i++)
            {
                _temp.Add(bodyPieces[i]);
            }
        }

        // Moves the group for state s to index s-1 by swapping in place; e.g. states [3,1,2]
        // become [2,1,3] and then [1,2,3]. Because s-1 is used as an index, the states are
        // expected to run from 1 to the number of groups.
        for (int i = 0; i < _existStates.Count;)
        {
            if (_existStates[i] != i + 1)
            {
                int _index = _existStates[i];
                var _temp = m_bodyPieces[i];
                m_bodyPieces[i] = m_bodyPieces[_index - 1];
                m_bodyPieces[_index - 1] = _temp;
                int _temp1 = _existStates[i];
                _existStates[i] = _existStates[_index - 1];
                _existStates[_index - 1] = _temp1;
            }
            else
            {
                i++;
            }
        }
    }

    private void onHealthChanged(float health)
    {
        // Health is cut into equal slices; e.g. maxHealth 90 with 3 stages gives 30, so stage 0
        // breaks at 60 or below, stage 1 at 30 or below and the last at 0 or below.
        float threshold = maxHealth / progress;
        // One large hit can cross several slices, so a single call can explode more than one
        // stage.
        while (threshold * (progress - curProgress - 1) >= health)
        {
            // After the last stage the condition can still hold for negative health (e.g. -30 >=
            // -40), so this stops the loop before it indexes past the groups.
            if (curProgress >= progress)
            {
                return;
            }

            if (curProgress == progress - 1)
            {
                LastExplore();
            }
            else
            {
                Explore(m_bodyPieces[curProgress].ToArray(), false);
            }

            curProgress++;
        }
    }

    private void LastExplore()
    {
        // Update counts from the start, so this restarts the DestroyTime countdown at the final
        // burst.
        timer = 0f;
        transform.localScale = Vector3.one;
        Explore(m_bodyPieces[m_bodyPieces.Count - 1].ToArray(), true);
        gameObject.layer = LayerMask.NameToLayer("Default");
        gameObject.tag = "Untagged";
        // Once only loose pieces remain, the root moves to the Default layer, loses its tag and
        // stops colliding.
        GetComponent<Collider>().enabled = false;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > DestroyTime)
        {
            gameObject.SetActive(false);
            TSingleton<AssetsManager>.Instance.DestroyGameobject(gameObject);
        }
    }

    private void Explore(GameObject[] pieces, bool isLast)
    {
        float forceMin = Random.Range(_ExplorePowerMin, _ExplorePowerMax);
        float radius = Random.Range(_ExploreRadiusMin, _ExploreRadiusMax);
        float offset = Random.Range(0f, _ExplorePositionRadius);
        // The angle spans only half a circle, 0 to π, so the blast point lies on one side of
        // explosionPoint, within _ExplorePositionRadius horizontally.
        float dir = Random.Range(0f, Mathf.PI);
        Vector3 point = new Vector3(offset * Mathf.Sin(dir) + explosionPoint.position.x, explosionPoint.position.y,
            offset * Mathf.Cos(dir) + explosionPoint.position.z);
        foreach (var piece in pieces)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = piece.GetComponent<SkinnedMeshRenderer>();
            // A skinned renderer is replaced by a static MeshFilter and MeshRenderer holding the
            // same mesh and material, so the piece is drawn where its own rigid body moves it.
            if (skinnedMeshRenderer != null)
            {
                skinnedMeshRenderer.enabled = false;
                piece.AddComponent<MeshFilter>().mesh = skinnedMeshRenderer.sharedMesh;
                piece.AddComponent<MeshRenderer>().material = skinnedMeshRenderer.material;
            }

            if (piece.GetComponent<Collider>() == null)
            {
                piece.AddComponent<BoxCollider>();
            }

            piece.GetComponent<Collider>().enabled = true;
            var rigidbody = piece.GetComponent<Rigidbody>();
            if (rigidbody == null)
            {
                rigidbody = piece.AddComponent<Rigidbody>();
            }

            // The upward modifier is 0, so each piece is pushed straight away from the random
            // point, with force falling off within radius.
            rigidbody.isKinematic = false;
            rigidbody.AddExplosionForce(forceMin, point, radius, 0f, ForceMode.Impulse);

            if (piece.GetComponent<CorpseDrown>() == null)
            {
                piece.AddComponent<CorpseDrown>();
            }

            // Earlier stages are reparented under the terrain root keeping their world pose, so
            // they outlive the corpse; they shrink to zero over DestroyTime and are then
            // destroyed. Last-stage pieces stay children and are deactivated with the corpse.
            if (!isLast)
            {
                var terrain = GlobalInfos.Get<Transform>(TerrainAttribute.TerrainRoot);
                piece.transform.SetParent(terrain, true);

                piece.transform.DoScale(Vector3.zero, DestroyTime, TweenMode.Normal, () =>
                {
                    piece?.SetActive(false);
                    Destroy(piece.gameObject);
                });
            }
        }
    }
}
