/*
 * Starts the "editor" scene through TestScene and checks what it leaves behind: the UI manager's
 * start-up log line, the main menu placed and active under its layer root, records read from a
 * config table, and a group of prefabs cached under a key. Each test opens its own scene with a
 * using declaration, so the scene is disposed when the test returns.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The editor scene as the player starts it, and the config tables and assets it loads.</summary>
    public class EditorStartTests
    {
        [Fact]
        public void EditorStartOpensTheMainMenuUnderItsLayerRoot()
        {
            using TestScene scene = new TestScene("editor");

            Assert.Contains("Init the UI Manager", scene.Log);
            // No "[ConfigTable]" line may appear at start-up, so the error line checked in the
            // next test can only come from its own lookup.
            Assert.DoesNotContain(scene.Log, l => l.Contains("[ConfigTable]"));
            // A slash path in GameObject.Find has to match the whole parent chain, so the menu
            // must sit exactly under CtrlPanelRoot.
            GameObject menu = GameObject.Find("UIManager/UIGroup/CtrlPanelRoot/EditorMainMenu");
            Assert.NotNull(menu);
            Assert.True(menu.GetComponent<EditorMainMenu>().IsActived);
            Assert.NotNull(menu.transform.Find("Image/Button-Create").GetComponent<Button>());
            Assert.NotNull(menu.transform.Find("Image/Button-Load").GetComponent<Button>());
        }

        [Fact]
        public void TablesComeFromTheirCsvAndAnUnregisteredTableLogsItsError()
        {
            using TestScene scene = new TestScene("editor");

            LevelInfo level = CfgManager.Instance.GetTable<LevelInfoTable>().GetRecord(1);
            Assert.Equal(3, level.TotalRound);
            Assert.Equal(10, level.MaxHealth);
            Assert.Equal(300, level.InitialCoin);
            Assert.Equal("MapData/Level1.csv", level.LevelMapPath);
            // The record's trap list comes back as two ids, in this order.
            Assert.Equal(new[] { 1, 3 }, level.NewTraps);

            // A table type that was never registered gives null rather than an exception, and its
            // type name is logged as an error.
            Assert.Null(CfgManager.Instance.GetTable<UnregisteredTable>());
            Assert.Contains(scene.Log, l => l.StartsWith("Error: [ConfigTable]") && l.Contains("UnregisteredTable"));
        }

        [Fact]
        public void AGroupOfPrefabsIsCachedUnderItsKey()
        {
            using TestScene scene = new TestScene("editor");
            bool loaded = false;

            // The assert that follows right after the call shows that, in the test scene, the
            // callback has already run with true by the time this returns.
            AssetsManager.Instance.LoadAssetsGroupToCacheAsync<GameObject>("Signs", new List<object> { "TerrainSign" }, Addressables.MergeMode.Union, ok => loaded = ok);

            Assert.True(loaded);
            Assert.Equal(6, AssetsManager.Instance.GetAssetGroupFromCache<GameObject>("Signs").Count);
        }

        /// <summary>
        /// It is empty because only its type matters: nothing registers it, so GetTable cannot find
        /// it.
        /// </summary>
        private class UnregisteredTable : ASubTable, ITable
        {
        }
    }
}
