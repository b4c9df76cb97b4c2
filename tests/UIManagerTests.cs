/*
 * Start opens the editor scene, adds the catalog under tests/Assets, and registers four test
 * prefabs under existing view names before any view is opened. Each test then opens and closes
 * those views through UIManager and checks the active flags for three behaviours: single views
 * replacing each other, a stacked view hiding the menu below it, and pooled views being duplicated
 * or reused.
 */
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>UIManager's single, stacked and pooled views, on view prefabs the test ships (tests/Assets).</summary>
    public class UIManagerTests
    {
        public class TestView : UIView
        {
        }

        private static void Register(UIViewName name, string path)
        {
            UIViewRegistry registry = UIViewRegistry.Instance;
            // A name already listed is left alone, so running Start in several tests adds no
            // duplicate entries.
            if (registry.viewPathInfos.Exists(i => i.viewName == name))
            {
                return;
            }
            registry.viewPathInfos.Add(new UIViewPathInfo(name, path));
            // The engine re-enables an edited asset, which rebuilds the registry's lookup.
            typeof(UIViewRegistry).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(registry, null);
            bool loaded = false;
            AssetsManager.Instance.LoadAssetToCacheAsync<GameObject>(path, ok => loaded = ok);
            // The assertion comes straight after the call, so it only passes when the load
            // callback has already run before the call returns.
            Assert.True(loaded);
        }

        private static TestScene Start()
        {
            TestScene scene = new TestScene("editor");
            // The catalog has to be added before Register, because Register loads each prefab by
            // its path.
            AssetDatabase.AddCatalog(Path.Combine(System.AppContext.BaseDirectory, "TestAssets", "catalog.json"));
            Register(UIViewName.SettingPanel, "Tests/SingleA.prefab");
            Register(UIViewName.EditorCardsContent, "Tests/SingleB.prefab");
            Register(UIViewName.RoundBuffView, "Tests/Stacked.prefab");
            Register(UIViewName.ComboViewManager, "Tests/Pooled.prefab");
            return scene;
        }

        [Fact]
        public void ASingleViewClosesTheOneBeforeItOnItsLayer()
        {
            using TestScene scene = Start();
            // Both prefabs are registered as single views, so the second one closes the first.
            UIView first = UIManager.Instance.OpenView(UIViewName.SettingPanel);
            UIView second = UIManager.Instance.OpenView(UIViewName.EditorCardsContent);

            Assert.False(first.IsActived);
            Assert.False(first.gameObject.activeSelf);
            Assert.True(second.IsActived);
        }

        [Fact]
        public void AStackedViewHidesTheOneBelowUntilItCloses()
        {
            using TestScene scene = Start();
            UIView menu = GameObject.Find("EditorMainMenu").GetComponent<UIView>();
            UIView top = UIManager.Instance.OpenView(UIViewName.RoundBuffView);
            // EditorMainMenu comes from the editor scene and sits below the stacked view.
            Assert.False(menu.gameObject.activeSelf);
            // Opened again while on top, it is not pushed a second time.
            UIManager.Instance.OpenView(UIViewName.RoundBuffView);

            // Closing the top view uncovers the menu and reactivates it.
            UIManager.Instance.CloseView(top);
            Assert.False(top.IsActived);
            Assert.True(menu.gameObject.activeSelf);
            Assert.True(menu.IsActived);
        }

        [Fact]
        public void APooledViewIsReusedAfterItClosesAndDuplicatedWhileOpen()
        {
            using TestScene scene = Start();
            UIView a = UIManager.Instance.OpenView(UIViewName.ComboViewManager);
            UIView b = UIManager.Instance.OpenView(UIViewName.ComboViewManager);
            // Opening the view while one is still open creates a second instance.
            Assert.NotSame(a, b);

            UIManager.Instance.CloseView(a);
            UIView c = UIManager.Instance.OpenView(UIViewName.ComboViewManager);
            // After a is closed, the next open reuses a rather than creating another.
            Assert.Same(a, c);
            Assert.True(c.IsActived);
        }
    }
}
