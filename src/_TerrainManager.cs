/*
 * Singleton component holding the current Terrain and four collider-only boundary walls around it.
 * Init builds the Terrain on first use and shows the walls, while Destroy tears both down.
 * PathfindingGraph builds a new graph of cell positions and weights on every read.
 */
using UnityEngine;
using Pathfinding;

public class _TerrainManager : TMonoSingleton<_TerrainManager>
{
    public Terrain Terrain { get; private set; }

    public Graph PathfindingGraph
    {
        get
        {
            Graph graph = new(new Vector2Int(Terrain.MapSize.Item1, Terrain.MapSize.Item2));
            for (int i = 0; i < Terrain.MapSize.Item1; i++)
            {
                for (int j = 0; j < Terrain.MapSize.Item2; j++)
                {
                    graph.position[i, j] = Terrain.GridIndex2Position(new(i, j), alwayValid: false);
                    // Each cell's cost is its Grid.MaxWeight, so empty cells and cells with a -1
                    // weight tile come out infinite.
                    graph.weight[i, j] = Terrain.Grids[i, j].MaxWeight;
                }
            }
            return graph;
        }
    }

    GameObjectPool Pool_AttackArea, Pool_CreateBox;

    Transform[] Boundaries;

    protected override void Awake()
    {
        base.Awake();
        new GameObjectPool(
            TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>("AttackArea"), 10, transform);
        new GameObjectPool(
            TSingleton<AssetsManager>.Instance.GetAssetFromCache<GameObject>("CreateBox"), 4, transform);

        Boundaries = new Transform[4];
        for (int i = 0; i < Boundaries.Length; i++)
        {
            // Walls are tagged and layered "Wall", carry a BoxCollider and stay hidden until a
            // terrain exists.
            GameObject boundary = new("Boundary");
            boundary.transform.SetParent(transform);
            boundary.tag = "Wall";
            boundary.layer = LayerMask.NameToLayer("Wall");
            boundary.AddComponent<BoxCollider>();
            boundary.SetActive(false);

            Boundaries[i] = boundary.transform;
        }
    }

    public int Init(MapData mapData)
    {
        // The Terrain is created only once, with the first map's size; later calls reuse it and
        // only re-run Terrain.Init.
        if (Terrain == null)
        {
            Terrain = new(mapData.width, mapData.length);
            SetBoundariesActive(true);
        }

        Terrain.Init(mapData, false);

        return 0;
    }

    public int Destroy()
    {
        Terrain.Destroy();
        Terrain = null;
        SetBoundariesActive(false);
        return 0;
    }

    void SetBoundariesActive(bool isActive)
    {
        foreach (var boundary in Boundaries)
            boundary.gameObject.SetActive(isActive);

        // Returning here matters: Destroy nulls Terrain before hiding the walls, so the placement
        // below would fail.
        if (!isActive) return;

        float offset = 3f, height = 8f;

        Vector3 verticalOffset = Vector3.up * height / 2;
        Vector3 positionOffset = Terrain.BoundingBox.center;
        int width = Terrain.MapSize.Item1, 
            length = Terrain.MapSize.Item2;

        // Walls sit half their height up from the box centre; e.g. width 10, length 6: wall 0
        // lands 6.5 forward and 4 up, and wall 2 lands 4.5 right.
        Boundaries[0].position = positionOffset + verticalOffset + Vector3.forward * (width + offset) / 2;
        Boundaries[1].position = positionOffset + verticalOffset + Vector3.back * (width + offset) / 2;
        Boundaries[2].position = positionOffset + verticalOffset + Vector3.right * (length + offset) / 2;
        Boundaries[3].position = positionOffset + verticalOffset + Vector3.left * (length+ offset) / 2;

        // With that map, walls 0 and 1 scale to (6, 8, 3), and walls 2 and 3 scale to (3, 8, 10).
        Boundaries[0].localScale = new(length, height, offset);
        Boundaries[1].localScale = new(length, height, offset);
        Boundaries[2].localScale = new(offset, height, width);
        Boundaries[3].localScale = new(offset, height, width);
    }
}
