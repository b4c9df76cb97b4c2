/*
 * Opens the tutorial view through UIManager with row ids, then checks the NPC sprite and dialogue
 * line of each row, that one left press and release moves to the next row, and that clicking past
 * the last row deactivates the view.
 */
using Player;
using StandIn;
using TMPro;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The tutorial view a caller opens with the ids of Tutorial rows.</summary>
    public class TutorialTests
    {
        [Fact]
        public void EachRowShowsItsNpcAndLineForOneLeftClickAndAnEmptyListClosesAtOnce()
        {
            using TestScene scene = new TestScene("game");
            UIView view = UIManager.Instance.OpenView(UIViewName.Tutorial, new TutorialView.Package { ids = new[] { 2, 3 } });
            Assert.Equal("Tutorials_npc_Grandpa_0", view.transform.Find("Dialogue/Image-NPC").GetComponent<Image>().sprite.name);
            Assert.StartsWith("从下方的卡片", Line(view));

            Commands commands = new Commands();
            // The press and release together make the one click that moves from row 2's line to
            // row 3's.
            Assert.True(commands.Run("press left"));
            Assert.True(commands.Run("release left"));
            Assert.StartsWith("地刺放在路面上", Line(view));
            Assert.True(commands.Run("press left"));
            Assert.True(commands.Run("release left"));
            // Clicking after the last row closes the view instead of showing another line.
            Assert.False(view.IsActived);

            // An empty list closes the view on its first frame, so the next call opens it again.
            UIManager.Instance.OpenView(UIViewName.Tutorial, new TutorialView.Package { ids = new int[0] });
            Engine.Run(0.1f);
            Assert.False(view.IsActived);
            UIManager.Instance.OpenView(UIViewName.Tutorial, new TutorialView.Package { ids = new[] { 1 } });
            // The same view object is reopened, so the reference held from the first call sees it
            // active again.
            Assert.True(view.IsActived);
            Assert.StartsWith("孩子们又来偷糖了", Line(view));
        }

        private static string Line(UIView view)
        {
            // Reads the text from the view's own hierarchy, so it always follows the current row.
            return view.transform.Find("Dialogue/Text (TMP)").GetComponent<TextMeshProUGUI>().text;
        }
    }
}
