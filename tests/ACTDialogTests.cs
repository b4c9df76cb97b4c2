using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A4: a story dialogue runs from its start node through its lines to its end node.</summary>
    public class ACTDialogTests
    {
        [Fact]
        public void TheLevelDialogueShowsEachLineOnItsSideThenEndsAndIsRecorded()
        {
            using TestScene scene = new TestScene("editor");
            AVGDialogVM vm = new GameObject("AVGDialog").AddComponent<AVGDialogVM>();
            vm.LanguageIndex = 1;
            List<int> sides = new List<int>();
            int dialogId = CfgManager.Instance.GetTable<LevelInfoTable>().GetRecord(2).AVGDialogID;

            vm.InitActDialog(dialogId, (side, portrait) => sides.Add(side));
            Assert.Equal("Doctor", vm.Name.Value.Item1);
            Assert.Equal("Font_EN", vm.Name.Value.Item2.name);
            Assert.StartsWith("Oh no!", vm.ContentL.Value.Item1);
            Assert.Equal("Doctor", vm.CharacterSprite.Value.name);

            vm.LanguageIndex = 0;
            vm.UpdateLanguage(null);
            Assert.Equal("博士", vm.Name.Value.Item1);
            Assert.Equal("Font_CN", vm.ContentL.Value.Item2.name);

            Assert.True(vm.Next((side, portrait) => sides.Add(side)));
            Assert.Equal("助手", vm.Name.Value.Item1);
            Assert.Equal("博士，我们该怎么办？", vm.ContentR.Value.Item1);
            Assert.True(vm.Next((side, portrait) => sides.Add(side)));
            Assert.True(vm.Next((side, portrait) => sides.Add(side)));
            Assert.False(vm.Next((side, portrait) => sides.Add(side)));
            Assert.Equal(new[] { 0, 1, 0, 1 }, sides);

            int recorded = DataArchive.Instance.DataStorage.AVGRecord.Count;
            vm.ResumeBack();
            Assert.Equal(recorded + 1, DataArchive.Instance.DataStorage.AVGRecord.Count);
            Assert.Equal(dialogId, DataArchive.Instance.DataStorage.AVGRecord[recorded]);
            Assert.DoesNotContain(scene.Log, l => l.Contains("Dialog") || l.Contains("AdditionalText") || l.Contains("Fonts in start node"));
        }
    }
}
