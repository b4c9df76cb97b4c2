/*
 * Drives the game's Steam wrappers against the offline platform and checks their results through
 * the scene log and return values. The first test covers, in order, the persona name logged when
 * the game scene starts, repeated achievement unlocks and locks, a leaderboard lookup followed by
 * a score upload, and cloud prefs read from a local file. The second checks that loading cloud
 * prefs with no file returns null.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using StandIn;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The game's Steam calls on the offline platform.</summary>
    public class SteamTests
    {
        [Fact]
        public void TheGameLogsTheUserAndAchievementsTheLeaderboardAndTheCloudPrefsAnswer()
        {
            using TestScene scene = new TestScene("game");
            Assert.Contains(SteamFriends.GetPersonaName(), scene.Log);

            // Unlocking or locking twice: only the second call finds it done and says so.
            SteamAchievement.Instance.UnlockAchievement("FirstLevelWon");
            // The first unlock changes state and logs nothing about it already being done.
            Assert.DoesNotContain("该成就已解锁", scene.Log);
            SteamAchievement.Instance.UnlockAchievement("FirstLevelWon");
            SteamAchievement.Instance.LockAchievement("FirstLevelWon");
            Assert.DoesNotContain("该成就已锁定", scene.Log);
            SteamAchievement.Instance.LockAchievement("FirstLevelWon");
            // Exactly one message per repeated call, in the order the calls were made.
            Assert.Equal(new[] { "该成就已解锁", "该成就已锁定" }, scene.Log.Where(l => l.StartsWith("该成就")));

            SteamLeaderBoard.Init();
            // The leaderboard lookup finishes asynchronously, so the engine is run a little over a
            // second before the log is checked.
            Engine.Run(1.1f);
            Assert.Contains(scene.Log, l => l.StartsWith("STEAM LEADERBOARDS: Found - 1"));
            SteamLeaderBoard.UpdateScore(100);
            Engine.Run(1.1f);
            Assert.Contains("uploading score(100) to steam leaderboard(CandyScore)", scene.Log);
            Assert.Contains(scene.Log, l => l.Contains("Completed - 1") && l.Contains("Score 100 "));

            using (FileStream file = File.Create(Application.persistentDataPath + "/SteamCloud_BattleForMurk.sav"))
            {
                // The prefs are written with BinaryFormatter to the file name SteamArchive.Load is
                // expected to read.
                new BinaryFormatter().Serialize(file, new SteamCloudPrefs { hp = "3", ammo = "7" });
            }
            SteamCloudPrefs prefs = SteamArchive.Load();
            Assert.Equal("3", prefs.hp);
            Assert.Equal("7", prefs.ammo);
        }

        [Fact]
        public void AMissingCloudFileGivesNoPrefs()
        {
            using TestScene scene = new TestScene();
            Assert.Null(SteamArchive.Load());
            Assert.Contains("Error: File not found.", scene.Log);
        }
    }
}
