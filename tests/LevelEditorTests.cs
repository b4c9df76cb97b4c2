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
    /// The new level editor past its level form (E2 to E8): a 6x8 level 5 is created, painted,
    /// given waves and buffs, saved and test-played with typed commands; then the rules the jobs
    /// rest on (layering, a turned tile's cells, rounds at the ends, the logged round data).
    /// </summary>
    public class LevelEditorTests
    {
        private readonly Commands commands = new Commands();

        private void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Assert.True(commands.Run(line));
            }
        }

        /// <summary>The editor with a 6x8 level made from its form, the camera settled.</summary>
        private TestScene Create(int id = 5)
        {
            TestScene scene = new TestScene("editor");
            Run("click Button-Create", "type InputField-LevelID " + id, "type InputField-Width 6", "type InputField-Length 8",
                "click LevelBaseInfoView/Button-Create", "wait 1.5");
            return scene;
        }

        /// <summary>Where a cell of the 6x8 map is on the screen.</summary>
        private static Vector3 Screen(int row, int col)
        {
            return Camera.main.WorldToScreenPoint(new Vector3(col - 3.5f, 0, 2.5f - row));
        }

        private int clicks;

        /// <summary>
        /// The mouse goes to the cell and clicks there. A UI object clicked last stays under the
        /// pointer until the mouse is somewhere else, so each click lands a little apart.
        /// </summary>
        private void Click(int row, int col)
        {
            Vector3 p = Screen(row, col) + Vector3.right * (++clicks % 5);
            Run($"mouse {p.x} {p.y}", "press left", "release left");
        }

        private void Brush(string tab, int card = -1)
        {
            Run("click EditorCardToggle-" + tab, card < 0 ? "click Content/TileCard" : $"click Content/TileCard[{card}]");
        }

        /// <summary>The warnings on screen, oldest first.</summary>
        private static List<string> Tips()
        {
            return GameObject.Find("UIManager/UIGroup/PopupWndRoot").GetComponentsInChildren<Text>().Select(t => t.text).ToList();
        }

        private static List<string> Tiles()
        {
            return GameObject.Find("MapRoot").GetComponentsInChildren<_Tile>().Select(t => t.name).ToList();
        }

        /// <summary>Roads along row 2 from column 1 to 6, the start point on (2, 1), the goal on (2, 6).</summary>
        private void PaintRoadStartAndGoal()
        {
            Run("key Alpha2");
            Brush("Road");
            Vector3 p = Screen(2, 1);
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
                Assert.Equal(5, LevelEditor.Instance.LevelID);
                GameObject map = GameObject.Find("MapRoot");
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
            Click(2, 4);
            // A wall where no road is: the hover square turns red and nothing is placed.
            Vector3 p = Screen(3, 4);
            Run($"mouse {p.x} {p.y}");
            Assert.Equal(new Color(1f, 0f, 0f, 0.4f), GameObject.Find("Grid Quad").GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color"));
            Run("press left", "release left");
            Assert.Equal(new List<string> { "(2, 1) - Road(Clone)", "(2, 2) - Road(Clone)", "(2, 3) - Road(Clone)", "(2, 4) - Road(Clone)",
                "(2, 5) - Road(Clone)", "(2, 6) - Road(Clone)", "(2, 1) - StartPoint(Clone)", "(2, 6) - GoalPoint(Clone)", "(2, 4) - NormalWall(Clone)" }, Tiles());

            // The bench, two cells long, turned a quarter with the arrow key lies along the road;
            // Delete drops the brush.
            Brush("DecorativeWall", 1);
            Run("key LeftArrow");
            Click(2, 3);
            Assert.Equal(1, GameObject.Find("(2, 3) - Bench(Clone)").GetComponent<_Tile>().RotateRec);
            Run("key Delete", "wait 0.1");
            Assert.Null(GameObject.Find("Current Tile - Bench(Clone)"));

            // Waves from the start point, then the eraser (key 3) takes it off the map.
            Run("click Toggle-Enemy");
            Click(2, 1);
            Run("click EditorButton-AddEnemyGenInfo", "click Toggle-Tile", "key Alpha3");
            Click(2, 1);
            Assert.Contains("起点(2, 1)相关信息已删除", Tips());
            Assert.DoesNotContain("(2, 1) - StartPoint(Clone)", Tiles());
            Run("click Toggle-Enemy");
            Assert.False((bool)ATool.DispatchEvent(ToolEvent.EnemyTool_HasEnemyGenInfo, new Vector2Int(2, 1)));
        }

        [Fact]
        public void TheCameraSwitchesModeSetsItsOriginWithFourResultsAndHoldsStillWhileBrushing()
        {
            using TestScene scene = Create();
            string SetOrigin()
            {
                Run("click Button-Set");
                return Tips().Last();
            }

            Assert.Equal("设置成功", SetOrigin());
            Run("click Toggle-Free");
            Assert.Equal("摄像机模式：自由移动", Tips().Last());
            // The free camera goes home, one unit over the map's centre.
            Run("wait 1.1");
            Assert.Equal("设置失败：摄像机与地面夹角过大", SetOrigin());
            Run("scroll -100", "wait 2");
            Assert.Equal("设置失败：摄像机与地面夹角过小", SetOrigin());
            Run("key Tab");
            Assert.Equal("摄像机模式：限制区域移动", Tips().Last());
            Run("wait 1.1", "mouse 900 500", "scroll 100", "wait 2");
            Assert.Equal("设置失败：距离过近", SetOrigin());

            // With the brush on (key 2) a left drag on the map paints and does not pan the camera.
            Run("key Alpha2", "wait 0.1");
            Assert.Equal("摄像机移动功能已锁定", Tips().Last());
            Vector3 before = Camera.main.transform.position;
            Run("mouse 910 510", "press left", "mouse 1000 600", "mouse 1100 700", "release left", "wait 0.5");
            Assert.Equal(before, Camera.main.transform.position);
            Run("key Alpha1", "wait 0.1");
            Assert.Equal("摄像机移动功能已解锁", Tips().Last());
            Run("mouse 920 520", "press left", "mouse 1000 600", "mouse 1100 700", "release left", "wait 0.5");
            Assert.NotEqual(before, Camera.main.transform.position);
        }
    }
}
