/*
 * Drives the testbench scene through typed command lines (type, click, mouse, press, release,
 * wait) and checks the editor, its saved CSV files, the tips it shows and trap test runs. Run
 * sends each line and, after each one, records the text of every tip object that has newly
 * appeared under the TipManager, so tests can assert the exact order of messages. Tap turns a grid
 * cell into a screen point and sends a move, press and release there. NewLevel and SetUpRun chain
 * these into the settings panel and trap bench workflows, and Place calls the editor directly
 * without the UI. Loading level 1 needs CopyLevel1 first, since the test's data folder starts
 * without it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>T1 to T4: the old terrain editor and the trap bench of the testbench scene, driven by typed commands.</summary>
    public class TestBenchTests
    {
        /// <summary>
        /// (-1, -1) is what the asserts expect in ParentPos and EndPoint when nothing is set there,
        /// as after the goal is erased.
        /// </summary>
        private static readonly Vector2Int None = Vector2Int.one * -1;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so commands, tips and seen start
        /// empty in every test.
        /// </summary>
        private readonly Commands commands = new Commands();
        /// <summary>The tips shown so far, oldest first; each fades in well under a second.</summary>
        private readonly List<string> tips = new List<string>();
        /// <summary>
        /// A tip is recorded once, when its Text object is first seen; the same text shown again by
        /// a new object is recorded again, as with the two range refusals in a row.
        /// </summary>
        private readonly HashSet<GameObject> seen = new HashSet<GameObject>();

        private void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                // A command that cannot be carried out fails the test at that line, not at a later
                // assert.
                Assert.True(commands.Run(line));
                // Scanning after every line keeps the tips in the order the lines caused them,
                // across all the lines of one call.
                foreach (Text tip in GameObject.Find("Canvas/TipManager").GetComponentsInChildren<Text>())
                {
                    if (seen.Add(tip.gameObject))
                    {
                        tips.Add(tip.text);
                    }
                }
            }
        }

        /// <summary>A click on the map at a cell's ground, which the editor's ray finds through walls.</summary>
        private void Tap(int row, int col, string button = "left")
        {
            // The point half a unit above the cell's TilePosition is projected to screen pixels;
            // only x and y go into the mouse command.
            Vector3 screen = Camera.main.WorldToScreenPoint(TerrainEditManager.Instance.Tiles[row, col].TilePosition + Vector3.up * 0.5f);
            // Invariant formatting keeps a '.' as the decimal mark whatever the test machine's
            // culture, so the command reads e.g. "mouse 312.5 208" and not "312,5".
            Run(FormattableString.Invariant($"mouse {screen.x} {screen.y}"), "press " + button, "release " + button);
        }

        /// <summary>
        /// Reads back what the editor wrote, by a path relative to Application.dataPath such as
        /// "Datas/MapData/Level9.csv".
        /// </summary>
        private static string Written(string file)
        {
            return File.ReadAllText(Path.Combine(Application.dataPath, file));
        }

        /// <summary>Gives Application.dataPath the shipped level 1's two files, for Load and Test.</summary>
        private static void CopyLevel1()
        {
            // File.Copy without overwrite throws if the file exists, so each test may call this at
            // most once, directly or through SetUpRun.
            foreach (string folder in new[] { "Datas/MapData", "Datas/TerrainData" })
            {
                File.Copy(Path.Combine(Settings.AssetsPath, folder, "Level1.csv"), Path.Combine(Application.dataPath, folder, "Level1.csv"));
            }
        }

        /// <summary>
        /// Level 1 loaded and the bench opened with a card for each trap, one kid of that HP (speed,
        /// damage, weight, interval and DPS window 1) born at (2, 0) for the goal at (2, 11).
        /// </summary>
        private void SetUpRun(int hp, params int[] traps)
        {
            CopyLevel1();
            // The trap bench opens on the loaded level 1, whose cells the later taps at (2, 0) and
            // (2, 11) refer to.
            Run("type LevelInputText 1", "click Button_LoadLevel", "click Button_TrapTest");
            foreach (int trap in traps)
            {
                // Cards are made in the order of the ids, which is why later tests address them as
                // TrapCard[0] and TrapCard[1].
                Run("type ManageTrapView/InputField " + trap, "click ManageTrapView/Add");
            }
            // All enemy fields are filled before the born point button, which makes the next map
            // tap set the born point.
            Run("type Info_HP/InputField " + hp, "type Info_MoveSpeed/InputField 1", "type Info_Damage/InputField 1", "type Info_Weight/InputField 1",
                "type Info_EnemyInterval/InputField 1", "type Info_EnemyCount/InputField 1", "type DPS/InputField 1", "click Info_EnemyBornPoint/Button");
            Tap(2, 0);
            Run("click Info_TargetPoint/Button");
            Tap(2, 11);
        }

        /// <summary>
        /// A refused New leaves the grid and level as they were, which the refusal test relies on.
        /// </summary>
        private void NewLevel(int level, int rows, int columns)
        {
            // The panel's "Width" field holds the rows and its "Height" field the columns.
            Run("type LevelInputText " + level, "type WidthInputText " + rows, "type HeightInputText " + columns, "click Button_NewLevel");
        }

        [Fact]
        public void TheSettingsPanelMakesLoadsAndTestsALevel()
        {
            using TestScene scene = new TestScene("testbench");
            CopyLevel1();
            TerrainEditManager editor = TerrainEditManager.Instance;

            // Level 4 with 3 rows and 2 columns, checked on the next line before the load replaces
            // it with level 1's 5 by 12 grid.
            NewLevel(4, 3, 2);
            Assert.Equal(new[] { 3, 2 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Equal(4, editor.Level);

            Run("type LevelInputText 1", "click Button_LoadLevel");
            Assert.Equal(new[] { 5, 12 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Equal(new Vector2Int(2, 11), editor.EndPoint);
            // The Width field shows 5, the row count, as NewLevel's pairing of fields and rows
            // implies.
            Assert.Equal("5", GameObject.Find("WidthInputText").GetComponent<InputField>().text);

            // Test plays the map as saved since the load: without the box the eraser took.
            Run("wait 1", "click Eraser");
            // The eraser removes the box standing on cell (1, 4), which the Test run must then not
            // have.
            Tap(1, 4);
            Run("click Button_TestLevel", "wait 1");
            Assert.Null(TerrainDataParser.Instance.Tiles[1, 4].UpperTile);
            // Only two tips: one for the New and one for the load; the erase and the Test add
            // none.
            Assert.Equal(new[] { "设置成功", "加载成功" }, tips);
            Assert.True(EditInfo.Instance.isTerrainEditMode);
            Assert.True(LevelManager.Instance.IsInGame);
            // The level under test is played as index 0, and the editor's grid is emptied once
            // play starts.
            Assert.Equal(0, LevelManager.Instance.CurrentLevelIndex);
            Assert.Empty(editor.Tiles);
            Assert.NotNull(GameObject.Find("UIManager/UIGroup/CtrlPanelRoot/TrapSelectingView"));
        }

        [Fact]
        public void TheSettingsPanelAndTheTrapBenchRefuseBadInput()
        {
            using TestScene scene = new TestScene("testbench");

            // The first click has no level and the second no size; each gives its own refusal tip.
            Run("click Button_NewLevel", "type LevelInputText 2", "click Button_NewLevel");
            // Level 0 is refused; level 2 on the next line succeeds and is the level later edits
            // save as.
            NewLevel(0, 3, 3);
            NewLevel(2, 3, 3);
            // A road at (0, 0) makes a mark that a wrongly accepted New would wipe; painting it
            // adds no tip.
            Run("click Road", "click WallUnitGroupView/TileUnit(Clone)[0]");
            Tap(0, 0);
            // 0 rows and then 101 columns are out of range, and the same 3 by 3 size is refused as
            // unchanged.
            NewLevel(7, 0, 3);
            NewLevel(7, 3, 101);
            NewLevel(7, 3, 3);
            // A refused New leaves the map and the level, which the next edit is saved as.
            Assert.Equal(2, TerrainEditManager.Instance.Level);
            Assert.NotNull(TerrainEditManager.Instance.Tiles[0, 0].BaseTile);
            // Level 9 has no files, so both the load and the Test are refused and no game starts.
            Run("type LevelInputText 9", "click Button_LoadLevel", "click Button_TestLevel");

            Assert.Equal(new[] { "未填写关卡", "未填写Size", "关卡错误", "设置成功", "超出范围", "超出范围", "大小未变", "该关卡不纯在", "关卡 <color=red>9</color> 暂时无数据" }, tips);
            Assert.Equal(new[] { 3, 3 }, new[] { TerrainEditManager.Instance.Tiles.GetLength(0), TerrainEditManager.Instance.Tiles.GetLength(1) });
            Assert.False(LevelManager.Instance.IsInGame);

            // The trap bench: a test before the enemy is set, a bad or unknown or repeated trap id,
            // a bad DPS window, a bad HP and a count that is not whole.
            tips.Clear();
            // Typing "x" is refused as it is typed; 99 is refused on Add; 1 is added once and
            // refused the second time; DPS 0, HP 0 and a count of 2.5 are refused as typed.
            Run("click Button_TrapTest", "click Button_Test", "type ManageTrapView/InputField x", "type ManageTrapView/InputField 99", "click ManageTrapView/Add",
                "type ManageTrapView/InputField 1", "click ManageTrapView/Add", "click ManageTrapView/Add", "type DPS/InputField 0",
                "type Info_HP/InputField 0", "type Info_EnemyCount/InputField 2.5");
            Assert.Equal(new[] { "未配置血量", "陷阱ID非法", "ID错误", "该陷阱已添加", "DPS值非法", "HP不得小于等于0", "输入不合法" }, tips);
            Assert.Single(Commands.FindObject("TrapButtonBar").GetComponentsInChildren<TrapCard>());
            // The refused DPS value is not kept: the field shows 1, the value SetUpRun-style input
            // would give.
            Assert.Equal("1", Commands.FindObject("DPS/InputField").GetComponent<InputField>().text);
            Assert.False(TrapTestManager.Instance.IsTesting);
        }

        [Fact]
        public void TheToolsPaintRotateSetTheGoalEraseAndChangeLines()
        {
            using TestScene scene = new TestScene("testbench");
            TerrainEditManager editor = TerrainEditManager.Instance;
            NewLevel(3, 2, 3);

            // A tap before any tile is chosen places nothing and only shows a tip.
            Tap(0, 0);
            Run("click Road", "click WallUnitGroupView/TileUnit(Clone)[0]");
            Tap(0, 0);
            // Brush locks camera movement, so the following drag paints cells instead of panning.
            Run("click Brush");
            Assert.True(Camera.main.GetComponent<Editor_CameraController>().isLockTranslate);
            Vector3 from = Camera.main.WorldToScreenPoint(editor.Tiles[0, 1].TilePosition + Vector3.up * 0.5f);
            Vector3 to = Camera.main.WorldToScreenPoint(editor.Tiles[0, 2].TilePosition + Vector3.up * 0.5f);
            // The press is held while the mouse moves from (0, 1) to (0, 2), and a short wait lets
            // frames run before release.
            Run(FormattableString.Invariant($"mouse {from.x} {from.y}"), "press", FormattableString.Invariant($"mouse {to.x} {to.y}"), "wait 0.1", "release");
            Run("click Water", "click WallUnitGroupView/TileUnit(Clone)[0]", "click Normal");
            Tap(1, 0);
            // Box_2 covers its cell and the next along world +z; turned by 90 that is the next column.
            Run("click Box", "click WallUnitGroupView/TileUnit(Clone)[2]", "click PreRotateView");
            Tap(0, 0);
            // At (1, 2) the 90-degree box would need a fourth column, so it is refused with a tip.
            Tap(1, 2);
            Assert.Equal(new Vector2Int(0, 0), editor.Tiles[0, 1].ParentPos[(int)TileLayer.Upper]);

            Run("click ToolBarView/EndPoint");
            // Goal taps at the box, the water, the empty cell and then the road at (0, 2); only
            // the last one sets the goal.
            Tap(0, 0);
            Tap(1, 0);
            Tap(1, 2);
            Tap(0, 2);
            Assert.Equal(new Vector2Int(0, 2), editor.EndPoint);

            // Turned to 180 the box covers the water below; turned on to 270 it would leave the grid.
            Run("click Select");
            Tap(0, 0);
            // One rotate is applied and one is refused, as the tips show, and the rollback leaves
            // the box at 180.
            Run("wait 0.1", "click Button_Rotate", "click Button_OK", "click Button_Rotate", "click Button_OK", "click Button_Rollback");
            Assert.Equal(180f, editor.Tiles[0, 0].UpperTile.transform.eulerAngles.y, 1);
            Assert.Equal(new Vector2Int(0, 0), editor.Tiles[1, 0].ParentPos[(int)TileLayer.Upper]);
            Assert.Equal(None, editor.Tiles[0, 1].ParentPos[(int)TileLayer.Upper]);

            Run("click Eraser");
            // The first eraser tap removes the goal on (0, 2), the second its road.
            Tap(0, 2);
            Tap(0, 2);
            Assert.Null(editor.Tiles[0, 2].BaseTile);
            Assert.Equal(None, editor.EndPoint);
            Assert.Equal(new[] { "设置成功", "未选取地块", "视角移动已锁定", "视角移动锁定解除", "该处无法放置", "不能设置墙体为终点", "不能设置水面为终点",
                "该处还未设置地块", "已设置终点", "应用成功", "该处无法放置", "已移除终点" }, tips);

            // A row after row 0, which moves the goal on row 1 with it, then (right click turns rows
            // to columns) a column after column 1; then a row and a column go, with the box that
            // stands on the row.
            Run("click Road", "click WallUnitGroupView/TileUnit(Clone)[0]", "click Normal");
            Tap(1, 1);
            Run("click ToolBarView/EndPoint");
            Tap(1, 1);
            Run("click AddLine");
            // Left tap adds a row after row 0; the right tap switches to columns, and the next tap
            // adds a column after column 1.
            Tap(0, 1);
            Tap(0, 1, "right");
            Tap(0, 1);
            Assert.Equal(new[] { 3, 4 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Equal(new Vector2Int(2, 1), editor.EndPoint);
            Assert.Null(editor.Tiles[1, 1].BaseTile);
            Assert.Equal("Water_0", editor.Tiles[2, 0].BaseTile.name);
            Run("click DeleteLine");
            // Row 1 and column 2 are the empty ones just added, so the grid returns to 2 by 3.
            Tap(1, 1);
            Tap(0, 2, "right");
            Tap(0, 2);
            Assert.Equal(new[] { 2, 3 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Equal("Road_0", editor.Tiles[0, 1].BaseTile.name);
            Assert.Equal("Water_0", editor.Tiles[1, 0].BaseTile.name);
            Assert.Null(editor.Tiles[0, 0].UpperTile);
        }

        [Fact]
        public void AMapIsSavedAsItsLevelAndAsTheTestMapAndLoadsBack()
        {
            using TestScene scene = new TestScene("testbench");
            // No save command is sent: the edits themselves write both the level's files and the
            // temp files.
            NewLevel(9, 1, 2);
            Run("click Road", "click WallUnitGroupView/TileUnit(Clone)[1]");
            Tap(0, 1);
            Run("click ToolBarView/EndPoint");
            Tap(0, 1);

            // Rows end in CRLF, and an empty cell is an empty field before the comma.
            Assert.Equal(",*100\r\n", Written("Datas/MapData/Level9.csv"));
            Assert.Equal(",0_1_0\r\n", Written("Datas/TerrainData/Level9.csv"));
            Assert.Equal(",*100\r\n", Written("Resources/TerrainEditTemp/MapTemp.csv"));
            Assert.Equal(",0_1_0\r\n", Written("Resources/TerrainEditTemp/TerrainTemp.csv"));
            // Saves go under Application.dataPath only; the shipped assets folder gets no level 9.
            Assert.False(File.Exists(Path.Combine(Settings.AssetsPath, "Datas/MapData/Level9.csv")));

            // A different grid is shown first, so the load must rebuild the 1 by 2 map from level
            // 9's files.
            NewLevel(10, 2, 2);
            Run("type LevelInputText 9", "click Button_LoadLevel");
            TerrainEditManager editor = TerrainEditManager.Instance;
            Assert.Equal(new[] { 1, 2 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Null(editor.Tiles[0, 0].BaseTile);
            Assert.Equal("Road_1", editor.Tiles[0, 1].BaseTile.name);
            Assert.Equal(new Vector2Int(0, 1), editor.EndPoint);
        }

        [Fact]
        public void AMapWithAMultiCellTileAWallWaterAndTheGoalMakesTheSameMapFromItsFiles()
        {
            using TestScene scene = new TestScene("testbench");
            TerrainEditManager editor = TerrainEditManager.Instance;
            editor.Level = 8;
            // The grid comes out 2 rows by 3 columns, as the places and asserts show, so the
            // vector gives columns first.
            editor.SetSize(new Vector2Int(3, 2));
            Place(TileMode.Road, 0, 0, 0);
            Place(TileMode.Road, 0, 0, 1);
            Place(TileMode.Road, 1, 1, 1);
            Place(TileMode.Water, 0, 1, 0);
            Place(TileMode.Road, 0, 0, 2);
            editor.PreRotateAngle = 90;
            // Box_2 turned 90 at (0, 0) also covers (0, 1), which is why no tile is placed there
            // directly.
            Place(TileMode.Box, 2, 0, 0);
            editor.PreRotateAngle = 0;
            Place(TileMode.Box, 0, 1, 1);
            editor.EndPoint = new Vector2Int(0, 2);
            // One engine step runs before the file is read.
            Engine.Step();

            // Two rows of three cells, with (1, 2) left empty.
            Assert.Equal("&101,&101,*100\r\n200,&101,\r\n", Written("Datas/MapData/Level8.csv"));
            // Clear drops the grid, so ReEdit can only build it from the files just written.
            editor.Clear();
            editor.ReEdit(8);

            Assert.Equal(new[] { 2, 3 }, new[] { editor.Tiles.GetLength(0), editor.Tiles.GetLength(1) });
            Assert.Equal("Box_2", editor.Tiles[0, 0].UpperTile.name);
            Assert.Equal(90f, editor.Tiles[0, 0].UpperTile.transform.eulerAngles.y, 1);
            Assert.Equal(new Vector2Int(0, 0), editor.Tiles[0, 1].ParentPos[(int)TileLayer.Upper]);
            Assert.Equal("Box_0", editor.Tiles[1, 1].UpperTile.name);
            Assert.Equal("Road_1", editor.Tiles[1, 1].BaseTile.name);
            Assert.Equal("Water_0", editor.Tiles[1, 0].BaseTile.name);
            Assert.Null(editor.Tiles[1, 2].BaseTile);
            Assert.Equal(new Vector2Int(0, 2), editor.EndPoint);
            Assert.Equal(editor.Tiles[1, 0].TilePosition, editor.Tiles[1, 0].BaseTile.transform.position);
        }

        [Fact]
        public void ATestRunShowsEachPlacedTrapsDpsAndTheControlTimeThenResetsAndGoesBack()
        {
            using TestScene scene = new TestScene("testbench");
            // HP 100 and the spike trap, id 1, as the only card.
            SetUpRun(100, 1);
            // Two spikes in the kid's row, each from the card, moved to its cell and confirmed.
            Run("click Button_Test", "click TrapButtonBar/TrapCard/Background");
            Tap(2, 2);
            Run("click TrapControl/Button-Confirm", "wait 0.5", "click TrapButtonBar/TrapCard/Background");
            Tap(2, 4);
            Run("click TrapControl/Button-Confirm", "wait 8", "click TrapInfoView(Clone)[0]/Min", "click TrapInfoView(Clone)[1]/Min");

            // The first spike hit the kid for 50, the second killed it (its one-second window counted
            // 100); hurt, the kid stood still for half a second in all.
            Assert.Equal(Color.red, Commands.FindObject("Button_Test").GetComponent<Image>().color);
            Assert.Equal(0, GameObject.Find("EnemyRoot").transform.childCount);
            TrapTestInfoView[] views = Commands.FindObject("TrapTestInfoViewPanel").GetComponentsInChildren<TrapTestInfoView>();
            Assert.Equal(new[] { "地刺", "地刺" }, Array.ConvertAll(views, v => v.transform.Find("Content/Title/Name").GetComponent<Text>().text));
            Assert.Equal(new[] { "50", "100" }, Array.ConvertAll(views, v => v.transform.Find("Content/DPSList/DPS/Value").GetComponent<Text>().text));
            Assert.Equal("0.5", Commands.FindObject("ControlTime/Value").GetComponent<Text>().text);

            // Reset clears the DPS views and turns the Test button from red back to white.
            Run("click Button_Reset");
            Assert.Equal(0, Commands.FindObject("TrapTestInfoViewPanel").transform.childCount);
            Assert.Equal(Color.white, Commands.FindObject("Button_Test").GetComponent<Image>().color);
            // A second Test after the reset brings a new kid out within 1.5 s.
            Run("click Button_Test", "wait 1.5");
            Assert.Equal(1, GameObject.Find("EnemyRoot").transform.childCount);
            // Back removes the enemy root and the bench and shows the terrain editor again.
            Run("click Button_Back", "wait 0.1");
            Assert.Null(GameObject.Find("EnemyRoot"));
            Assert.Null(GameObject.Find("TrapTestEdit"));
            Assert.NotNull(GameObject.Find("Canvas/TerrainEdit"));
            Assert.DoesNotContain(scene.Log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void TwoTrapsHittingAKidInARowShowAComboAndTheClampLetsItGo()
        {
            using TestScene scene = new TestScene("testbench");
            // HP 1000 so the kid lives through both traps; card 0 is the spikes and card 1 trap
            // 22, the clamp.
            SetUpRun(1000, 1, 22);
            // The spikes, then the clamp on the next cell.
            Run("click Button_Test", "click TrapButtonBar/TrapCard[0]/Background");
            Tap(2, 2);
            Run("click TrapControl/Button-Confirm", "wait 0.5", "click TrapButtonBar/TrapCard[1]/Background");
            Tap(2, 3);
            Run("click TrapControl/Button-Confirm", "wait 5");

            // Hit by both in a row, the kid shows a combo of two while the clamp holds it; let go,
            // it is back under the enemy root.
            ComboView view = UnityEngine.Object.FindObjectOfType<ComboView>();
            Assert.Equal("hit_2", view.transform.Find("Combo/Count/NumGroup/Image").GetComponent<Image>().sprite.name);
            // While the clamp holds the kid it is not a child of the enemy root; two seconds later
            // it is again.
            Assert.Equal(0, GameObject.Find("EnemyRoot").transform.childCount);
            Run("wait 2");
            Assert.Equal(1, GameObject.Find("EnemyRoot").transform.childCount);
            Assert.DoesNotContain(scene.Log, line => line.StartsWith("Exception"));
        }

        /// <summary>
        /// Sets the editor's tile mode and id by hand and asserts the cell is valid first, so a
        /// refused cell fails the test instead of being skipped by AddTile.
        /// </summary>
        private static void Place(TileMode mode, int id, int row, int col)
        {
            TerrainEditManager.Instance.currentTileMode = mode;
            TerrainEditManager.Instance.currentTileID = id;
            Assert.True(TerrainEditManager.Instance.isValid(new Vector2Int(row, col)));
            TerrainEditManager.Instance.AddTile(new Vector2Int(row, col));
        }
    }
}
