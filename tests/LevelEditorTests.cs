/*
 * Scripts the level editor through Commands. Each scene test builds a 6 by 8 level from the
 * creation form, then paints tiles, edits rounds, enemies and buffs, saves, or test-plays the
 * level. Results are checked on the map, in the on-screen warnings, and in tool state read through
 * ATool.DispatchEvent. Screen maps a grid cell to pixels; Click and Brush wrap the command lines
 * for clicking a cell and choosing a tile card; Tips and Tiles read back the popups and the placed
 * tiles. The last tests call Grid, Terrain, Rounds and RoundData directly.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The new level editor past its level form: a 6x8 level 5 is created, painted,
    /// given waves and buffs, saved and test-played with typed commands; then the rules its steps
    /// rest on (layering, a turned tile's cells, rounds at the ends, the logged round data).
    /// </summary>
    public class LevelEditorTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so this Commands object and the click
        /// counter never carry over between tests.
        /// </summary>
        private readonly Commands commands = new Commands();

        private void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                // Every line must succeed, so a failing command fails the test at that line
                // instead of later.
                Assert.True(commands.Run(line));
            }
        }

        /// <summary>The editor with a 6x8 level made from its form, the camera settled.</summary>
        private TestScene Create(int id = 8)
        {
            TestScene scene = new TestScene("editor");
            // The editor's own levels are those under Application.dataPath, Assets/ itself.
            Settings.DataPath = null;
            // The form takes the id, width 6 and length 8. The 1.5-second wait lets the camera
            // settle over the new map.
            Run("click Button-Create", "type InputField-LevelID " + id, "type InputField-Width 6", "type InputField-Length 8",
                "click LevelBaseInfoView/Button-Create", "wait 1.5");
            return scene;
        }

        /// <summary>Where a cell of the 6x8 map is on the screen.</summary>
        private static Vector3 Screen(int row, int col)
        {
            // Cells are one unit apart and centred on the origin: column 0 is at x -3.5 and column
            // 7 at 3.5, while row 0 is at z 2.5 and row 5 at -2.5. For example, cell (2, 1) is the
            // world point (-2.5, 0, 0.5).
            return Camera.main.WorldToScreenPoint(new Vector3(col - 3.5f, 0, 2.5f - row));
        }

        private int clicks;

        /// <summary>
        /// The mouse goes to the cell and clicks there. A UI object clicked last stays under the
        /// pointer until the mouse is somewhere else, so each click lands a little apart.
        /// </summary>
        private void Click(int row, int col)
        {
            // The offset cycles through 1, 2, 3, 4, 0 pixels, so consecutive clicks never land on
            // exactly the same point.
            Vector3 p = Screen(row, col) + Vector3.right * (++clicks % 5);
            Run($"mouse {p.x} {p.y}", "press left", "release left");
        }

        private void Brush(string tab, int card = -1)
        {
            // A negative card picks the first TileCard in the tab's list. Otherwise the indexed
            // card is used, as with the bench at index 1.
            Run("click EditorCardToggle-" + tab, card < 0 ? "click Content/TileCard" : $"click Content/TileCard[{card}]");
        }

        /// <summary>The warnings on screen, oldest first.</summary>
        private static List<string> Tips()
        {
            // Texts come back in hierarchy order, which the tests read as oldest first, so Last()
            // is the newest warning.
            return GameObject.Find("UIManager/UIGroup/PopupWndRoot").GetComponentsInChildren<Text>().Select(t => t.text).ToList();
        }

        private static List<string> Tiles()
        {
            // These are the names of all placed tiles in hierarchy order, each in the form "(row,
            // col) - Prefab(Clone)".
            return GameObject.Find("MapRoot").GetComponentsInChildren<_Tile>().Select(t => t.name).ToList();
        }

        /// <summary>Roads along row 2 from column 1 to 6, the start point on (2, 1), the goal on (2, 6).</summary>
        private void PaintRoadStartAndGoal()
        {
            // Key 2 turns the brush on, so holding the button paints along the drag. Key 1 turns
            // it off again before the start and goal are clicked.
            Run("key Alpha2");
            Brush("Road");
            Vector3 p = Screen(2, 1);
            // The button is held while the mouse visits each cell of row 2, which paints road on
            // columns 1 to 6.
            Run($"mouse {p.x} {p.y}", "press left");
            for (int col = 2; col <= 6; col++)
            {
                p = Screen(2, col);
                Run($"mouse {p.x} {p.y}");
            }
            Run("release left", "key Alpha1");
            Brush("StartPoint");
            Click(2, 1);
            Brush("GoalPoint");
            Click(2, 6);
        }

        [Fact]
        public void CreateBuildsTheMapGridAndCamerasAndOpensThePanelsButAnExistingLevelOnlyWarns()
        {
            using (TestScene scene = Create())
            {
                Assert.Equal(8, LevelEditor.Instance.LevelID);
                GameObject map = GameObject.Find("MapRoot");
                // The map's collider is 8 units along x and 6 along z, matching length 8 and width
                // 6, and it sits on the Terrain layer.
                Assert.Equal(LayerMask.NameToLayer("Terrain"), map.layer);
                Assert.Equal(new Vector3(8, 1, 6), map.GetComponent<BoxCollider>().size);
                // The border and the 5 + 7 inner lines.
                Assert.Equal(13, GameObject.Find("LineRoot").transform.childCount);
                Assert.NotNull(GameObject.Find("Center"));
                Assert.NotNull(Commands.FindObject("InfoPanelRoot/LevelEditorPanel/TileBrushToolUI"));
                Assert.NotNull(Commands.FindObject("InfoPanelRoot/LevelEditorPanel/CameraToolUI"));
                Assert.True(Commands.FindObject("Toggle-Tile").GetComponent<Toggle>().isOn);
            }

            // Level 1's terrain file ships in Assets/Datas/TerrainData.
            using (TestScene scene = Create(1))
            {
                // Exactly one warning appears, saying that level 1 exists. No map is built and the
                // form stays open.
                Assert.Equal(new List<string> { "关卡1已存在" }, Tips());
                Assert.Null(GameObject.Find("MapRoot"));
                Assert.True(GameObject.Find("LevelBaseInfoView").GetComponent<UIView>().IsActived);
            }
        }

        [Fact]
        public void TilesFollowTheLayeringRulesTurnAndEraseAndAnErasedStartPointLosesItsWaves()
        {
            using TestScene scene = Create();
            PaintRoadStartAndGoal();
            Brush("NormalWall");
            // The wall goes on the road at (2, 4), which the layering rules allow.
            Click(2, 4);
            // A wall where no road is: the hover square turns red and nothing is placed.
            Vector3 p = Screen(3, 4);
            Run($"mouse {p.x} {p.y}");
            // The hover quad turns red at 0.4 alpha when placement is refused.
            Assert.Equal(new Color(1f, 0f, 0f, 0.4f), GameObject.Find("Grid Quad").GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color"));
            Run("press left", "release left");
            // The order is the MapRoot hierarchy: the roads in painting order, then the start and
            // goal points, then the wall. No entry appears for (3, 4).
            Assert.Equal(new List<string> { "(2, 1) - Road(Clone)", "(2, 2) - Road(Clone)", "(2, 3) - Road(Clone)", "(2, 4) - Road(Clone)",
                "(2, 5) - Road(Clone)", "(2, 6) - Road(Clone)", "(2, 1) - StartPoint(Clone)", "(2, 6) - GoalPoint(Clone)", "(2, 4) - NormalWall(Clone)" }, Tiles());

            // The bench, two cells long, turned a quarter with the arrow key lies along the road;
            // Delete drops the brush.
            Brush("DecorativeWall", 1);
            // One LeftArrow press gives RotateRec 1, a single quarter turn.
            Run("key LeftArrow");
            Click(2, 3);
            Assert.Equal(1, GameObject.Find("(2, 3) - Bench(Clone)").GetComponent<_Tile>().RotateRec);
            Run("key Delete", "wait 0.1");
            // The brush preview, named Current Tile, is gone once Delete drops the brush.
            Assert.Null(GameObject.Find("Current Tile - Bench(Clone)"));

            // Waves from the start point, then the eraser (key 3) takes it off the map.
            Run("click Toggle-Enemy");
            Click(2, 1);
            Run("click EditorButton-AddEnemyGenInfo", "click Toggle-Tile", "key Alpha3");
            Click(2, 1);
            Assert.Contains("起点(2, 1)相关信息已删除", Tips());
            Assert.DoesNotContain("(2, 1) - StartPoint(Clone)", Tiles());
            Run("click Toggle-Enemy");
            // DispatchEvent returns object, hence the cast. The enemy tool no longer has
            // generation info for (2, 1) after its start point was erased.
            Assert.False((bool)ATool.DispatchEvent(ToolEvent.EnemyTool_HasEnemyGenInfo, new Vector2Int(2, 1)));
        }

        [Fact]
        public void TheCameraSwitchesModeSetsItsOriginWithFourResultsAndHoldsStillWhileBrushing()
        {
            using TestScene scene = Create();
            // This local helper presses Set and returns the newest warning, which reports the
            // outcome.
            string SetOrigin()
            {
                Run("click Button-Set");
                return Tips().Last();
            }

            // The default camera pose is accepted. The three failures that follow are reached by
            // moving the camera.
            Assert.Equal("设置成功", SetOrigin());
            Run("click Toggle-Free");
            Assert.Equal("摄像机模式：自由移动", Tips().Last());
            // The free camera goes home, one unit over the map's centre.
            Run("wait 1.1");
            Assert.Equal("设置失败：摄像机与地面夹角过大", SetOrigin());
            // Scrolling out by 100 and waiting 2 seconds moves the camera to the next pose that is
            // refused.
            Run("scroll -100", "wait 2");
            Assert.Equal("设置失败：摄像机与地面夹角过小", SetOrigin());
            // Tab switches the camera back to restricted-area movement.
            Run("key Tab");
            Assert.Equal("摄像机模式：限制区域移动", Tips().Last());
            Run("wait 1.1", "mouse 900 500", "scroll 100", "wait 2");
            Assert.Equal("设置失败：距离过近", SetOrigin());

            // With the brush on (key 2) a left drag on the map paints and does not pan the camera.
            Run("key Alpha2", "wait 0.1");
            Assert.Equal("摄像机移动功能已锁定", Tips().Last());
            Vector3 before = Camera.main.transform.position;
            // The drag starts a little apart from the last pointer position, as Click does, so
            // that the press is registered on the map.
            Run("mouse 910 510", "press left", "mouse 1000 600", "mouse 1100 700", "release left", "wait 0.5");
            Assert.Equal(before, Camera.main.transform.position);
            Run("key Alpha1", "wait 0.1");
            Assert.Equal("摄像机移动功能已解锁", Tips().Last());
            Run("mouse 920 520", "press left", "mouse 1000 600", "mouse 1100 700", "release left", "wait 0.5");
            Assert.NotEqual(before, Camera.main.transform.position);
        }

        private static string Text(string path)
        {
            return Commands.FindObject(path).GetComponent<Text>().text;
        }

        private static Rounds.EnemyGenInfo Spawn(int row, int col)
        {
            // The cast relies on the tool returning the EnemyGenInfo of the start point at that
            // cell.
            return (Rounds.EnemyGenInfo)ATool.DispatchEvent(ToolEvent.EnemyTool_GetEnemyGenInfo, new Vector2Int(row, col));
        }

        [Fact]
        public void AStartPointGetsEnemiesQueuedByTypeCountedReorderedAnIntervalAndAGoalAsTarget()
        {
            using TestScene scene = Create();
            PaintRoadStartAndGoal();
            Run("click Toggle-Enemy");
            Click(2, 1);
            Run("click EditorButton-AddEnemyGenInfo", "wait 0.1");
            // The generation panel shows the chosen start point.
            Assert.Equal("(2, 1)", Text("EnemyGenInfo/Bottom/Text-StartPoint"));

            // A kid from tab 1, two fat kids from tab 2; the kid counts 3, the last fat kid goes,
            // the kid is dragged behind the fat kid.
            Run("click EditorCardToggle-1", "click EnemyCardsList/Viewport/Content/EnemyCard[0]",
                "click EditorCardToggle-2", "click EnemyCardsList/Viewport/Content/EnemyCard[0]", "click EnemyCardsList/Viewport/Content/EnemyCard[0]",
                "click EnemyGenInfo/Viewport/Content/EnemyCard[0]", "type EnemyGenInfo/Viewport/Content/EnemyCard[0]/InputField 3",
                "hover EnemyGenInfo/Viewport/Content/EnemyCard[2]", "click EnemyGenInfo/Viewport/Content/EnemyCard[2]/EditorButton-Remove");
            Vector3 card = Commands.FindObject("EnemyGenInfo/Viewport/Content/EnemyCard[0]").transform.position;
            // UI objects are drawn by the UI camera, so their screen point comes from it and not
            // from Camera.main.
            Vector3 right = UIManager.Instance.UICamera.WorldToScreenPoint(card) + Vector3.right * 80;
            Run($"drag EnemyGenInfo/Viewport/Content/EnemyCard[0] {right.x} {right.y}", "type EnemyGenInfo/Bottom/InputField 2");
            // The entry (2, 1) is the fat kid from tab 2 once, and (1, 3) is the kid from tab 1
            // three times, now in that order. GenSpeed takes the 2 typed into the bottom field.
            Assert.Equal(new List<(int, int)> { (2, 1), (1, 3) }, Spawn(2, 1).EnemyGenQueue);
            // The cards show their counts, 1 and 3, in queue order.
            Assert.Equal(new[] { "1", "3" }, Commands.FindObject("EnemyGenInfo/Viewport/Content").GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text));
            Assert.Equal(2f, Spawn(2, 1).GenSpeed);

            // The target is picked on the map, and only a goal point takes.
            Run("click Button-SetTarget");
            Click(2, 3);
            // SetTarget gives one warning that picking has started. The click on (2, 3), a road
            // cell, is then refused.
            Assert.Equal(new[] { "正在选择终点", "(2, 3)不是终点" }, Tips().TakeLast(2));
            Run("click Button-SetTarget");
            Click(2, 6);
            Run("wait 0.1");
            Assert.Equal("设置终点(2, 6)", Tips().Last());
            // The goal at (2, 6) is accepted and becomes the target.
            Assert.Equal(new Vector2Int(2, 6), Spawn(2, 1).Target);
            Assert.Equal("(2, 6)", Text("EnemyGenInfo/Bottom/Text-EndPoint"));
        }

        [Fact]
        public void RoundsGoInAtEitherEndAndTheLastOneStays()
        {
            using TestScene scene = Create();
            Run("click Toggle-Enemy");
            // Returns the newest warning, the current round, and the slider's maximum, which is
            // the round count.
            string Round(string button)
            {
                Run("click Button-" + button, "wait 0.1");
                return $"{Tips().Last()} {Text("TopLeft/Text-CurrentRound")}/{Commands.FindObject("TopLeft/Slider").GetComponent<Slider>().maxValue}";
            }

            // Starting from one round: inserting after gives round 2 of 2, and inserting before
            // round 2 gives a new round 2 of 3. Two removals leave 1 of 1, and after one more
            // insert and removal the last round refuses to go.
            Assert.Equal("已插入第2轮数据 2/2", Round("InsertAfter"));
            Assert.Equal("已插入第2轮数据 2/3", Round("InsertBefore"));
            Assert.Equal("第2轮数据已删除 2/2", Round("Remove"));
            Assert.Equal("第2轮数据已删除 1/1", Round("Remove"));
            Assert.Equal("已插入第1轮数据 1/2", Round("InsertBefore"));
            Assert.Equal("第1轮数据已删除 1/1", Round("Remove"));
            Assert.Equal("至少要有一轮数据 1/1", Round("Remove"));
        }

        [Fact]
        public void BuffGroupsTakeMoveSpeedAndHealthValuesPageAndKeepTheRoundsInterval()
        {
            using TestScene scene = Create();
            Run("click Toggle-Enemy", "click Toggle-RoundBuff", "click BuffCardsList/Viewport/Content/BuffCard[0]");
            // Clicking a buff card does nothing until a buff group has been added.
            Assert.Equal("未添加Buffs列表", Tips().Last());

            Run("click Buffs/Bottom/Button-Add", "wait 0.1", "click BuffCardsList/Viewport/Content/BuffCard[0]",
                "click BuffCardsList/Viewport/Content/BuffCard[1]", "click BuffCardsList/Viewport/Content/BuffCard[0]");
            // Clicking MoveSpeed a second time is refused, so the group holds only MoveSpeed and
            // card 1's buff.
            Assert.Equal("Buff: MoveSpeed已存在", Tips().Last());
            Run("click Buffs/Viewport/Content/BuffCard[0]", "type Buffs/Viewport/Content/BuffCard[0]/InputField 20",
                "hover Buffs/Viewport/Content/BuffCard[1]", "click Buffs/Viewport/Content/BuffCard[1]/EditorButton-Remove",
                "type Buffs/Bottom/InputField 5", "wait 0.1");
            // After the second buff is removed, group 0 holds only MoveSpeed at 20, and the round
            // interval is 5.
            Assert.Equal(new Dictionary<string, float> { { "MoveSpeed", 20f } }, ATool.DispatchEvent(ToolEvent.EnemyTool_GetBuffs, 0));
            Assert.Equal(5f, ATool.DispatchEvent(ToolEvent.EnemyTool_GetCurrRoundInterval));

            // A second group is page 2 of 2, empty; removing it leaves page 1 with its value.
            Run("click Buffs/Bottom/Button-Add", "wait 0.1");
            // The page slider is set directly so that the second group is shown.
            Commands.FindObject("Buffs/Bottom/Slider").GetComponent<Slider>().value = 2;
            Run("wait 0.1");
            Assert.Equal("2", Text("Buffs/Bottom/Text-Page"));
            Assert.Empty(Commands.FindObject("Buffs/Viewport/Content").GetComponentsInChildren<BuffCard>());
            Run("click Buffs/Bottom/Button-Remove", "wait 0.1");
            Assert.Equal("1", Text("Buffs/Bottom/Text-Page"));
            Assert.Equal(1, ATool.DispatchEvent(ToolEvent.EnemyTool_GetBuffsListCount));
            // Page 1 shows the MoveSpeed buff as +20%.
            Assert.Equal(new[] { "+20%" }, Commands.FindObject("Buffs/Viewport/Content").GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text));
        }

        /// <summary>The painted row, a wall on its road, and a kid from the start point to the goal.</summary>
        private void PaintAndSpawnAKid()
        {
            PaintRoadStartAndGoal();
            Brush("NormalWall");
            Click(2, 4);
            Run("click Toggle-Enemy");
            Click(2, 1);
            Run("click EditorButton-AddEnemyGenInfo", "wait 0.1", "click EditorCardToggle-1", "click EnemyCardsList/Viewport/Content/EnemyCard[0]",
                "click Button-SetTarget");
            // The goal at (2, 6) becomes the round's target.
            Click(2, 6);
        }

        [Fact]
        public void SaveLogsTheMapGridAndTheRounds()
        {
            using TestScene scene = Create();
            PaintAndSpawnAKid();
            Run("click Button-Save");

            // One empty map row: eight columns of 0, each followed by a tab, and then a newline.
            string empty = string.Concat(Enumerable.Repeat("0\t", 8)) + "\n";
            // The grid is logged as six rows, and only row 2, the painted one, is non-zero.
            Assert.Contains(empty + empty + "0\t1|768\t1\t1\t1|256\t1\t1|1024\t0\t\n" + empty + empty + empty, scene.Log);
            // The single round has interval 0 and no buffs. It holds the kid's one-entry queue at
            // speed 1, from (2, 1) to (2, 6).
            Assert.Contains("Total rounds: 1\nRound 1:\n  Interval: 0\n  Buff:\n    null\n  Enemy Gen Info:\n    start point: (2, 1)\n"
                + "    target point: (2, 6)\n    gen speed: 1s\n    enemies list: (1, 1) \n\n\n", scene.Log);
        }

        [Fact]
        public void AnErasedGoalIsNoRoundsTargetAndAWallIsNoStartPoint()
        {
            using TestScene scene = Create();
            PaintAndSpawnAKid();
            // (2, 4) holds road and a wall, so the map tool does not report a StartPoint there.
            Assert.False((bool)ATool.DispatchEvent(ToolEvent.MapTool_CheckGridContainType, new Vector2Int(2, 4), _TileType.StartPoint));
            // The goal is erased while round 2 is on; round 1's kid loses it as its target.
            Run("click Button-InsertAfter", "click Toggle-Tile", "key Alpha3");
            Click(2, 6);
            // Typing on the slider brings round 1 back so its target can be read.
            Run("click Toggle-Enemy", "type TopLeft/Slider 1", "wait 0.1");
            // Vector2IntExt.Null marks a round that has no target.
            Assert.Equal(Vector2IntExt.Null, Spawn(2, 1).Target);
        }

        [Fact]
        public void TestPlayBuildsTheTestTerrainWithTrapCardsPausesSpeedsUpAndExitsBackToTheEditor()
        {
            using TestScene scene = Create();
            PaintAndSpawnAKid();
            GameObject editorMap = GameObject.Find("MapRoot");
            GameObject panel = GameObject.Find("LevelEditorPanel");
            // Test play builds a second map; the 1.2 seconds let it come up.
            Run("click Button-Test", "wait 1.2");

            Assert.False(editorMap.activeSelf);
            Assert.False(panel.activeSelf);
            GameObject testMap = GameObject.Find("MapRoot");
            Assert.NotSame(editorMap, testMap);
            // Skip(1) drops the first collider under the test map. The rest are sorted by name:
            // three interactable colliders and the wall.
            Assert.Equal(new[] { "InteractableCollider", "InteractableCollider", "InteractableCollider", "Wall" },
                testMap.GetComponentsInChildren<BoxCollider>().Skip(1).Select(c => c.name).OrderBy(n => n));
            // Four Boundary colliders exist during test play, and none are left after exit.
            Assert.Equal(4, Object.FindObjectsOfType<BoxCollider>().Count(c => c.name == "Boundary"));
            int traps = 0;
            foreach (TrapInfo trap in CfgManager.Instance.GetTable<TrapInfoTable>())
            {
                // The trap card list has one card for each trap of level 1 in the config table.
                traps += trap.Level == 1 ? 1 : 0;
            }
            Assert.Equal(traps, Commands.FindObject("TrapCardsList/Viewport/Content").transform.childCount);

            // The first Pause sets time scale to 0 and the second resumes, after which Accelerate
            // sets it to 2.
            Run("click EditorButton-Pause");
            Assert.Equal(0f, Time.timeScale);
            Run("click EditorButton-Pause", "click EditorButton-Accelerate");
            Assert.Equal(2f, Time.timeScale);

            Run("click Button-Exit", "wait 1.2");
            Assert.True(editorMap.activeSelf);
            Assert.True(panel.activeSelf);
            // Exit brings back the same editor map object, not a rebuilt one.
            Assert.Same(editorMap, GameObject.Find("MapRoot"));
            Assert.Null(GameObject.Find("TestLevelPanel"));
            Assert.Equal(0, Object.FindObjectsOfType<BoxCollider>().Count(c => c.name == "Boundary"));
            Assert.True(Commands.FindObject("InfoPanelRoot/LevelEditorPanel/EnemyToolUI").activeInHierarchy);
            // After the return, the enemy tool still has a current start point index.
            Assert.NotNull(ATool.DispatchEvent(ToolEvent.EnemyTool_GetCurrentStartPointIndex));
        }

        [Fact]
        public void VerifyPlacementWantsAnEmptyLayerAndRoadUnderWallsPointsAndTrackAndTrackUnderAMovingWall()
        {
            // The first argument is the set of tile flags already on the cell, and the second is
            // the tile being placed.
            Assert.True(Grid.VerifyPlacement(_TileType.Null, _TileType.Road));
            Assert.True(Grid.VerifyPlacement(_TileType.Null, _TileType.Water));
            Assert.False(Grid.VerifyPlacement(_TileType.Water, _TileType.Road));
            foreach (_TileType upper in new[] { _TileType.NormalWall, _TileType.DecorativeWall, _TileType.StartPoint, _TileType.GoalPoint, _TileType.Track })
            {
                Assert.True(Grid.VerifyPlacement(_TileType.Road, upper));
                Assert.False(Grid.VerifyPlacement(_TileType.Water, upper));
                Assert.False(Grid.VerifyPlacement(_TileType.Null, upper));
                // A cell with road and a goal already holds an upper tile, so no second upper tile
                // may go on it.
                Assert.False(Grid.VerifyPlacement(_TileType.Road | _TileType.GoalPoint, upper));
            }
            // A moving wall needs track on road. A wall on road, or bare road, refuses it.
            Assert.True(Grid.VerifyPlacement(_TileType.Road | _TileType.Track, _TileType.MoveWall));
            Assert.False(Grid.VerifyPlacement(_TileType.Road | _TileType.NormalWall, _TileType.MoveWall));
            Assert.False(Grid.VerifyPlacement(_TileType.Road, _TileType.MoveWall));
        }

        [Fact]
        public void ABenchTakesTheCellItsTurnPointsToAndNoneOffTheMap()
        {
            using TestScene scene = new TestScene("editor");
            // This builds a 3 by 3 terrain and gives every cell tile 1 at turn 0, passing true as
            // the last argument throughout.
            Terrain terrain = new Terrain(3, 3);
            for (int i = 0; i < 9; i++)
            {
                Assert.True(terrain.AddTileToMap(1, new Vector2Int(i / 3, i % 3), 0, true));
            }
            Vector2Int centre = new Vector2Int(1, 1);
            List<Vector2Int> taken = new List<Vector2Int>();
            for (int turn = 0; turn < 4; turn++)
            {
                Assert.True(terrain.AddTileToMap(5, centre, turn, true));
                _Tile bench = terrain.Grids[1, 1].GetUpperTile();
                // The bench takes two cells: the centre and one neighbour. Single finds that
                // neighbour as the only other cell whose upper tile is the bench.
                taken.Add(Enumerable.Range(0, 9).Select(i => new Vector2Int(i / 3, i % 3)).Single(c => c != centre && terrain.Grids[c.x, c.y].GetUpperTile() == bench));
                // The bench is cleared before the next turn so that all neighbours are free again.
                Assert.True(terrain.ClearTileFromMap(bench));
            }
            // North, west, south, east of the centre: the turns go anticlockwise seen from above.
            Assert.Equal(new List<Vector2Int> { new(0, 1), new(1, 0), new(2, 1), new(1, 2) }, taken);
            // At (0, 0), turn 0 points north to row -1, which is off the map, so the placement
            // fails.
            Assert.False(terrain.AddTileToMap(5, new Vector2Int(0, 0), 0, true));
        }

        [Fact]
        public void TheLoggedRoundsLeaveOutEmptyBuffGroupsAndStartPointsWithoutEnemies()
        {
            Rounds rounds = new Rounds();
            Rounds.RoundInfo first = new Rounds.RoundInfo { Interval = 3 };
            // Two buff groups are created, and only group 1 gets Health 10. Group 0 stays empty
            // and is left out of the log.
            first.IncreaseBuffs();
            first.IncreaseBuffs();
            first.AddBuff(1, "Health", 10);
            // Start point (0, 0) gets no enemies and is left out. Start point (1, 1) gets enemy 2
            // and target (3, 3).
            first.AddGeneratortInfo(new Vector2Int(0, 0));
            first.AddGeneratortInfo(new Vector2Int(1, 1));
            first.GetGeneratorInfo(new Vector2Int(1, 1)).AddEnemy(2);
            first.GetGeneratorInfo(new Vector2Int(1, 1)).Target = new Vector2Int(3, 3);
            rounds.RoundInfos.Add(first);
            // A default second round logs null for both its buffs and its generation info.
            rounds.RoundInfos.Add(new Rounds.RoundInfo());
            RoundData data = new RoundData();
            data.UpdateData(rounds);

            Assert.Equal("Total rounds: 2\nRound 1:\n  Interval: 3\n  Buff:\n    1: (Health, 10) \n  Enemy Gen Info:\n    start point: (1, 1)\n"
                + "    target point: (3, 3)\n    gen speed: 1s\n    enemies list: (2, 1) \n\n\n"
                + "Round 2:\n  Interval: 0\n  Buff:\n    null\n  Enemy Gen Info:\n  null\n\n", data.ToString());
        }
    }
}
