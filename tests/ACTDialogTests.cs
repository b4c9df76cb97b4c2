/*
 * Plays level dialogue end to end in two ways. The first test opens level 2 in the game scene and
 * advances the engine clock. It then reads the AVGDialogView's children for name, text, portrait
 * and side, switches the archive language, and clicks Commit through the lines. Once the dialogue
 * closes it checks the record, then returns to level select and starts level 2 again. The second
 * test drives AVGDialogVM directly in the editor scene against a test catalog to check its error
 * paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A level's story dialogue runs from its start node through its lines to its end node.</summary>
    public class ACTDialogTests
    {
        [Fact]
        public void LevelTwosDialogueShowsEachLineOnItsSideThenIsRecordedAndTheNextStartSkipsIt()
        {
            using TestScene scene = new TestScene("game");
            // OpenLevel hands back the Commands used to click named buttons; Engine.Run advances
            // the clock by the given seconds.
            Commands commands = LevelPlayTests.OpenLevel(2);
            Engine.Run(5f);

            AVGDialogView view = UnityEngine.Object.FindObjectOfType<AVGDialogView>();
            Assert.True(view.IsActived);
            Assert.Equal("博士", Text(view, "Name"));
            Assert.StartsWith("糟了", Text(view, "ContainerL/TextBG/Text (TMP)"));
            Assert.Equal("Doctor", view.transform.Find("ContainerL/Avator").GetComponent<Image>().sprite.name);
            // Left container at scale 1 and right at 0, so the Doctor's first line shows on the
            // left.
            Assert.Equal(new[] { 1f, 0f }, Sides(view));
            // The start node's camera pose, looking down at the born point.
            Assert.True(Vector3.Distance(new Vector3(4f, 4f, -2.5f), Camera.main.transform.position) < 0.01f);

            // No Engine.Run follows, so the open line must be retexted by the language change
            // itself.
            DataArchive.Instance.Language.Value = Language.English;
            Assert.Equal("Doctor", Text(view, "Name"));
            Assert.StartsWith("Oh no!", Text(view, "ContainerL/TextBG/Text (TMP)"));

            Assert.True(commands.Run("click Commit"));
            Engine.Run(0.5f);
            Assert.Equal("Assistant", Text(view, "Name"));
            Assert.Equal("Doctor, what should we do?", Text(view, "ContainerR/TextBG/Text (TMP)"));
            Assert.Equal("Assistant", view.transform.Find("ContainerR/Avator").GetComponent<Image>().sprite.name);
            Assert.Equal(new[] { 0f, 1f }, Sides(view));
            // The third of these clicks ends the dialogue and the view closes.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(commands.Run("click Commit"));
                Engine.Run(0.5f);
            }
            Assert.False(view.IsActived);
            // The dialogue is recorded in AVGRecord, and the second start checks that this record
            // makes it skip the dialogue.
            Assert.Contains(1, DataArchive.Instance.DataStorage.AVGRecord);
            Engine.Run(1.5f);
            // The camera pose after the dialogue is the one the second start must reach without
            // dialogue.
            Vector3 back = Camera.main.transform.position;

            // Back to level select and level 2 again: no dialogue, the level's own camera pose.
            Assert.True(commands.Run("click TrapSelectingView/Button-Back"));
            Engine.Run(3f);
            Assert.True(commands.Run("click LevelSelector/Level2"));
            Assert.True(commands.Run("click Background/Button-StartLevel"));
            Engine.Run(5f);
            Assert.False(view.IsActived);
            Assert.True(UnityEngine.Object.FindObjectOfType<TrapSelectingView>().IsActived);
            Assert.True(Vector3.Distance(back, Camera.main.transform.position) < 0.01f);
        }

        [Fact]
        public void TooFewFontsEndTheDialogueAndASideThatIsNoNumberShowsOnTheLeft()
        {
            using TestScene scene = new TestScene("editor");
            // Dialogue 900 comes from the test catalog copied beside the test binary.
            AssetDatabase.AddCatalog(Path.Combine(AppContext.BaseDirectory, "TestAssets", "catalog.json"));
            AVGDialogVM vm = new GameObject("AVGDialog").AddComponent<AVGDialogVM>();
            List<int> sides = new List<int>();

            // The test dialogue has a font for Chinese only.
            vm.LanguageIndex = 1;
            // Without a font for index 1, InitActDialog logs the error and never calls back, and
            // Next then returns false because nothing is left to show.
            vm.InitActDialog(900, (side, portrait) => sides.Add(side));
            Assert.Contains("Error: Fonts in start node is not enough", scene.Log);
            Assert.Empty(sides);
            Assert.False(vm.Next(null));

            vm.LanguageIndex = 0;
            // With index 0 the start node calls back with side 1; the next line's side is not a
            // number and arrives as 0. Its additional text lacks the ';' split, which is logged,
            // yet Next still returns true and ContentL gets "B2".
            vm.InitActDialog(900, (side, portrait) => sides.Add(side));
            Assert.True(vm.Next((side, portrait) => sides.Add(side)));
            Assert.Contains("Error: Need AdditionalText splited with ';'", scene.Log);
            Assert.Equal(new[] { 1, 0 }, sides);
            Assert.Equal("B2", vm.ContentL.Value.Item1);
        }

        private static string Text(AVGDialogView view, string path)
        {
            return view.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
        }

        /// <summary>The horizontal scale of the left and right containers: 1 shown, 0 hidden.</summary>
        private static float[] Sides(AVGDialogView view)
        {
            return new[] { view.transform.Find("ContainerL").localScale.x, view.transform.Find("ContainerR").localScale.x };
        }
    }
}
