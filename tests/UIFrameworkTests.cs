/*
 * Each test opens a TestScene, which the using declaration disposes at the end of the test, and
 * drives it through the StandIn Engine, stepping frames or running seconds. The tests cover three
 * areas: a GameObjectPool handing out and taking back instances, a localised text binding
 * following the language setting, and the editor's menu and level form, which are used through
 * Player commands that click and type by hierarchy path.
 */
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Pooled objects, localised texts and the editor's first views.</summary>
    public class UIFrameworkTests
    {
        /// <summary>
        /// These are full hierarchy paths for GameObject.Find, and the Player commands append child
        /// paths such as "/Button-Back" to them.
        /// </summary>
        private const string Menu = "UIManager/UIGroup/CtrlPanelRoot/EditorMainMenu";
        private const string Form = "UIManager/UIGroup/CtrlPanelRoot/LevelBaseInfoView";

        [Fact]
        public void APooledObjectRestsInactiveAndIsReusedAfterPush()
        {
            using TestScene scene = new TestScene();
            GameObjectPool pool = new GameObjectPool(new GameObject("Dart"), 1);
            // A popped object is active, a pushed one is inactive, and the next Pop hands back
            // that same instance. A Pop while it is still out yields a different object.
            GameObject dart = pool.Pop();
            Assert.True(dart.activeSelf);

            pool.Push(dart);
            Assert.False(dart.activeSelf);
            Assert.Same(dart, pool.Pop());

            GameObject other = pool.Pop();
            Assert.NotSame(dart, other);
            pool.Clear();
            // One frame is stepped before the null check, and Unity's overloaded == makes a
            // destroyed object compare equal to null.
            Engine.Step();
            Assert.True(dart == null && other == null);
        }

        [Fact]
        public void ATextFollowsTheLanguageSetting()
        {
            using TestScene scene = new TestScene("editor");
            // The same property is read before and after the switch, so the test checks that one
            // binding updates rather than a fresh lookup. Item1 is the text and Item2 is the font.
            TBindableProperty<(string, TMP_FontAsset)> text = ViewModelManager.Instance.GetViewModel<I18NVM>().GetText("LevelMode_Easy");
            Assert.Equal("简单", text.Value.Item1);
            try
            {
                DataArchive.Instance.Language.Value = Language.English;
                Engine.Step();
                Assert.Equal("Easy", text.Value.Item1);
            }
            finally
            {
                // The language is set back in finally, so it is restored even when the assertion
                // fails.
                DataArchive.Instance.Language.Value = Language.Chinese;
            }
        }

        [Fact]
        public void TheMenusCreateOpensTheLevelFormWhoseBackReturnsToTheMenu()
        {
            using TestScene scene = new TestScene("editor");
            Player.Commands player = new Player.Commands();
            UIView menu = GameObject.Find(Menu).GetComponent<UIView>();

            // Clicking Create shows the level form and deactivates the menu's GameObject.
            player.Run("click " + Menu + "/Image/Button-Create");
            UIView form = GameObject.Find(Form).GetComponent<UIView>();
            Assert.True(form.IsActived);
            Assert.False(menu.gameObject.activeSelf);

            // Back must both hide the form and bring the menu back as active, in state and as a
            // GameObject.
            player.Run("click " + Form + "/Button-Back");
            Assert.False(form.gameObject.activeSelf);
            Assert.True(menu.IsActived);
            Assert.True(menu.gameObject.activeSelf);
        }

        [Fact]
        public void AZeroWidthShowsAWarningThatFloatsAwayByItself()
        {
            using TestScene scene = new TestScene("editor");
            Player.Commands player = new Player.Commands();
            player.Run("click " + Menu + "/Image/Button-Create");
            player.Run("type " + Form + "/Image/InputField-LevelID 1");
            // A width of 0 is the case under test; the ID and length are given valid values, so
            // only the width can trigger the warning.
            player.Run("type " + Form + "/Image/InputField-Width 0");
            player.Run("type " + Form + "/Image/InputField-Length 5");
            player.Run("click " + Form + "/Button-Create");

            GameObject tips = GameObject.Find("UIManager/UIGroup/PopupWndRoot/WarningTips");
            Assert.Equal("地图大小不能为0", tips.transform.Find("Text").GetComponent<Text>().text);
            Assert.True(GameObject.Find(Form).GetComponent<UIView>().IsActived);

            // No code closes the warning; three seconds of game time alone must deactivate it.
            Engine.Run(3f);
            Assert.False(tips.activeSelf);
        }
    }
}
