using System;
using System.Collections.Generic;
using System.IO;
using Pathfinding;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terrain of a level (TerrainManager) built from level 1's map files, what it answers
    /// through GlobalInfos and EventManager, its pathfinding graph, an enemy of level 1 coming out
    /// at its born point, and the two map parsers on a small map the test ships.
    /// </summary>
    public class TerrainTests
    {
        private static readonly Vector2Int BornPoint = new Vector2Int(2, 0);
        private static readonly Vector2Int Goal = new Vector2Int(2, 11);

        /// <summary>
        /// The terrain of level 1 in the editor scene, whose start has cached the config and map
        /// files and the signs.
        /// </summary>
        private static TerrainManager Level1()
        {
            TerrainManager terrain = new GameObject("TerrainManager").AddComponent<TerrainManager>();
            terrain.Init("MapData/Level1.csv");
            return terrain;
        }

        private static Vector2Int Index(Vector3 position, bool alwaysValid)
        {
            EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, position, alwaysValid, out Vector2Int index);
            return index;
        }

        [Fact]
        public void Level1sTerrainAnswersItsAttributesAndGridEvents()
        {
            using TestScene scene = new TestScene("editor");
            TerrainManager terrain = Level1();

            Tile[,] tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
            Assert.Equal(new[] { 5, 12 }, new[] { tiles.GetLength(0), tiles.GetLength(1) });
            Assert.True(tiles[2, 6].IsWall);
            Assert.True(tiles[3, 3].IsWater);
            Assert.Equal(new List<Vector2Int> { BornPoint }, GlobalInfos.Get<List<Vector2Int>>(TerrainAttribute.BornPoints));
            Assert.Equal(new List<Vector2Int> { Goal }, GlobalInfos.Get<List<Vector2Int>>(TerrainAttribute.EndPoints));
            // The tile objects stand where the gameplay tiles say: the wall on top of its cell.
            EditorTile[,] terrainTiles = GlobalInfos.Get<EditorTile[,]>(TerrainAttribute.TerrainTiles);
            Assert.Equal(tiles[2, 6].WallPos, terrainTiles[2, 6].UpperTile.transform.position);

            Vector3 goal = terrain.GridIndex2Position(Goal);
            Assert.Equal(goal, tiles[Goal.x, Goal.y].CraftPos);
            Assert.Equal(Goal, Index(goal, false));
            // Past the right edge there is no cell, unless the nearest one is asked for.
            Assert.False(Index(goal + Vector3.right * 2, false).IsValid());
            Assert.Equal(Goal, Index(goal + Vector3.right * 2, true));
            EventManager.Instance.DispatchUniqueEvent(TerrainEvent.VerifyGridIndex, new Vector2Int(5, 0), out bool isValid);
            Assert.False(isValid);
        }

        [Fact]
        public void OnLevel1sGraphTheWayFromTheBornPointGoesRoundTheWallToTheGoal()
        {
            using TestScene scene = new TestScene("editor");
            TerrainManager terrain = Level1();
            TSingleton<PathfindingGraphManager>.Instance.InitGraph(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex, terrain.GetPathfindingGraph());

            PathfindingAgent agent = new PathfindingAgent(BornPoint, Goal);
            List<Vector3> path = new List<Vector3>();
            for (Vector3? next = agent.GetNextPosition(); next != null && path.Count < 60; next = agent.GetNextPosition())
            {
                path.Add(next.Value);
            }

            // 11 cells along the middle row and 2 more round the wall at (2, 6), all on road.
            Assert.Equal(13, path.Count);
            Tile[,] tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
            Assert.All(path, p => Assert.Equal(TileType.Road, tiles[Index(p, false).x, Index(p, false).y].type));
            Assert.Equal(terrain.GridIndex2Position(Goal), path[path.Count - 1]);
        }

        [Fact]
        public void ATrapTakesFreeRoadOrAWallFaceOverTheRoadAndHoldsItUntilLifted()
        {
            using TestScene scene = new TestScene("editor");
            TerrainManager terrain = Level1();
            Transform trap = new GameObject("Trap").transform;
            Vector2Int[] occupancy = { Vector2Int.zero };

            bool Check(Vector2Int cell, TrapType type)
            {
                trap.position = terrain.GridIndex2Position(cell);
                EventManager.Instance.DispatchUniqueEvent<Transform, Vector2Int[], TrapType, bool>(TerrainEvent.CheckTrapPlacementValid, trap, occupancy, type, out bool isValid);
                return isValid;
            }

            Assert.True(Check(new Vector2Int(2, 2), TrapType.Damage));
            EventManager.Instance.DispatchUniqueEvent<Transform, Vector2Int[], TrapType, bool, Vector2Int[]>(TerrainEvent.SetTileInfoByTrap, trap, occupancy, TrapType.Damage, true, out Vector2Int[] cells);
            Assert.Equal(new[] { new Vector2Int(2, 2) }, cells);
            Assert.False(Check(new Vector2Int(2, 2), TrapType.Damage));
            EventManager.Instance.DispatchUniqueEvent<Transform, Vector2Int[], TrapType, bool, Vector2Int[]>(TerrainEvent.SetTileInfoByTrap, trap, occupancy, TrapType.Damage, false, out cells);
            Assert.True(Check(new Vector2Int(2, 2), TrapType.Damage));
            // Broken road, water and walls take no ground trap.
            Assert.False(Check(new Vector2Int(1, 8), TrapType.Damage));
            Assert.False(Check(new Vector2Int(3, 3), TrapType.Damage));
            Assert.False(Check(new Vector2Int(2, 6), TrapType.Damage));

            // A wall trap stands in the wall and looks out over the road, not off the map.
            trap.forward = Vector3.back;
            Assert.True(Check(new Vector2Int(0, 2), TrapType.OnWall | TrapType.Damage));
            Assert.False(Check(new Vector2Int(1, 2), TrapType.OnWall | TrapType.Damage));
            trap.forward = Vector3.forward;
            Assert.False(Check(new Vector2Int(0, 2), TrapType.OnWall | TrapType.Damage));
        }

        [Fact]
        public void AnEnemyOfLevel1ComesOutAtItsBornPointCountedByTheLevel()
        {
            using TestScene scene = new TestScene("editor");
            new GameObject("TerrainManager").AddComponent<TerrainManager>();
            new GameObject("EffectManager").AddComponent<EffectManager>();
            new GameObject("EnvironmentManager").AddComponent<EnvironmentManager>();
            // Level 1 as LevelManager builds it once its resources are loaded, without the views
            // of the loading and of the rounds.
            LevelLogic logic = new LevelLogic(1);
            typeof(LevelManager).GetProperty("Logic").SetValue(TMonoSingleton<LevelManager>.Instance, logic);
            logic.Init();
            try
            {
                TSingleton<EnemyGenerator>.Instance.Generate(1, BornPoint, Goal);
                Assert.Equal(1, GlobalInfos.Get<int>(LevelLogicAttribute.EnemyLeft));
                // The enemy jumps out of the ground for 0.8 s before it starts.
                Engine.Run(1f);

                EnemyController enemy = Assert.Single(TSingleton<EnemyGenerator>.Instance.EnemyList);
                Assert.Equal("Kid", enemy.name);
                Assert.Equal(BornPoint, enemy.startPos);
                Assert.Equal(BornPoint, Index(enemy.transform.position, false));
                Assert.Equal(1, GlobalInfos.Get<Dictionary<int, int>>(LevelLogicAttribute.EnemyCount)[1]);
            }
            finally
            {
                logic.Clear();
            }
        }

        [Fact]
        public void TheParsersReadASmallMapsCellsAndItsTerrainsTilesFootprintsAndMovingWalls()
        {
            using TestScene scene = new TestScene("editor");
            AssetDatabase.AddCatalog(Path.Combine(AppContext.BaseDirectory, "TestAssets", "catalog.json"));
            AssetsManager.Instance.LoadAssetToCacheAsync<TextAsset>("Tests/Terrain/Map.csv", ok => Assert.True(ok));
            AssetsManager.Instance.LoadAssetToCacheAsync<TextAsset>("TerrainData/Level900.csv", ok => Assert.True(ok));

            MapDataParser map = TSingleton<MapDataParser>.Instance;
            Assert.True(map.Parse("Tests/Terrain/Map.csv"));
            Assert.Equal(new Vector2Int(0, 0), map.EndPoint);
            Assert.Equal(TileType.NormalWall, map.Tiles[0, 1].type);
            // A virtual wall is road that is also a random wall.
            Assert.Equal(TileType.Road, map.Tiles[1, 1].type);
            Assert.Equal(new List<Vector2Int> { new Vector2Int(1, 1) }, map.RandomWallList);
            Assert.True(map.Tiles[0, 3].IsBroken);
            Assert.True(map.Tiles[1, 3].IsWater);
            Assert.True(map.Tiles[2, 3].IsSky);

            TerrainDataParser terrain = TSingleton<TerrainDataParser>.Instance;
            GameObject root = new GameObject("Root");
            Assert.True(terrain.Parse(root, 900, true));
            Assert.True(terrain.ParsePosInfo());
            Assert.Equal("Water_1", terrain.Tiles[1, 3].BaseTile.name);
            // Box_2 covers its cell and the one north of it.
            Assert.Equal(new Vector2Int(1, 2), terrain.Tiles[0, 2].ParentPos[(int)TileLayer.Upper]);
            GameObject wall = Assert.Single(terrain.MoveTileList);
            Assert.Equal("MoveWall_1", wall.name);
            Assert.Equal(new Vector3(0.5f, 0.5f, -2.5f), wall.transform.position);
            Assert.Contains(new Vector2Int(2, 0), terrain.DamageTileList);
            terrain.Clear();
            map.Clear();
        }
    }
}
