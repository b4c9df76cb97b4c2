/*
 * Plays level 1 and checks levels 2 and 7 through the game scene as a player would: Commands sends
 * clicks, keys and hovers, and Engine.Run advances game time. Play, OpenLevel and Start take the
 * player from level select through trap selection to PreparationView's Start, and KillEnemiesUntil
 * pushes play forward by killing whatever has spawned. Results are read from GlobalInfos keys, the
 * DataArchive, EnemyGenerator's list and the GamingPanel texts through Text. Each test builds its
 * scene first and holds the TestScene in a using, so the scene is disposed when the test ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A level's play from the game's start: the waves start, the rounds
    /// spawn their enemies, enemies walk to the goal and eat the candy, a new enemy is introduced
    /// once, and the level ends in the settlement.
    /// </summary>
    public class LevelPlayTests
    {
        [Fact]
        public void StartingTheWavesPlaysTheMusicAndEachRoundSpawnsOnItsSchedule()
        {
            using TestScene scene = Play(knownEnemies: true);
            // Clicking PreparationView's Start must have removed the preparation view from the
            // scene.
            Assert.Null(Object.FindObjectOfType<PreparationView>());
            Assert.Equal("level7", AudioManager.Instance.BgmAudioSource.clip.name);
            Assert.True(GlobalInfos.Get<bool>(LevelLogicAttribute.IsStart));

            // Round 1 of level 1 Normal: 10 s before it (6 s, tips, 2 s, markers down, 2 s), then
            // five kids at the born cell (2, 0), one every 1.8 s.
            Engine.Run(9.8f);
            // At 9.8 s the first kid is 0.2 s short of its 10 s spawn, so the list is still empty,
            // but the landing effect at the born point is already showing.
            Assert.Empty(EnemyGenerator.Instance.EnemyList);
            Assert.Contains(Object.FindObjectsOfType<EffectBase>(), e => e.name.StartsWith("BornPointLand"));
            // The clock is now 10.2 s, past the first spawn at 10 s and short of the second at
            // 11.8 s, so there is exactly one enemy.
            Engine.Run(0.4f);
            EnemyController first = Assert.Single(EnemyGenerator.Instance.EnemyList);
            // Only x and z are compared, to two decimals, because the enemy's height can differ
            // from the cell position.
            Vector3 born = TerrainManager.Instance.GridIndex2Position(new Vector2Int(2, 0));
            Assert.Equal(born.x, first.transform.position.x, 2);
            Assert.Equal(born.z, first.transform.position.z, 2);
            Assert.Equal("1", Text("Rounds/Background/Text (TMP)-CurrentRound"));
            // The clock is now 12.0 s, past the second spawn at 11.8 s and before the third at
            // 13.6 s.
            Engine.Run(1.8f);
            Assert.Equal(2, EnemyGenerator.Instance.EnemyList.Count);

            // The tips of round 2 (six kids and a fat kid) come 7.2 s after the last kid of round 1.
            Engine.Run(5.4f + 7.4f);
            // The last kid of round 1 spawns at 10 + 4 × 1.8 = 17.2 s, so the tips are due at 24.4
            // s; the clock is now 12.0 + 12.8 = 24.8 s.
            NextRoundTips tips = Object.FindObjectOfType<NextRoundTips>();
            Assert.True(tips.IsActived);
            // The icons are read in child order, so the order is part of the check: six kids
            // first, then the one fat kid.
            Assert.Equal(new[] { "6", "1" }, tips.GetComponentsInChildren<EnemyIcon>().Select(i => i.transform.Find("Image-Num/Text (TMP)").GetComponent<TextMeshProUGUI>().text));
            // At 29.6 s round 2 has begun, so the counter shows 2 of the level's 3 rounds.
            Engine.Run(4.8f);
            Assert.Equal("2", Text("Rounds/Background/Text (TMP)-CurrentRound"));
            Assert.Equal("3", Text("Rounds/Background/Text (TMP)-TotalRound"));
        }

        [Fact]
        public void ANewEnemyIsIntroducedOnceWhileTheLevelWaits()
        {
            using TestScene scene = Play();
            // Enemy 1 has not been met here, so the first kid spawning at 10 s opens the
            // introduction.
            Engine.Run(12f);
            NewEnemyView view = Object.FindObjectOfType<NewEnemyView>();
            Assert.True(view.IsActived);
            Assert.StartsWith("小孩", view.transform.Find("GBackground/TextBackground/NameAndType").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("攻击：敲打面前的陷阱，造成伤害。", view.GetComponentInChildren<NewEnemySkillView>().GetComponentInChildren<TextMeshProUGUI>().text);
            // The kid's id is recorded when it is introduced, and this record is what keeps the
            // next kid from opening the view again.
            Assert.Contains(1, DataArchive.Instance.DataStorage.EnemyRecord);
            EnemyController kid = Assert.Single(EnemyGenerator.Instance.EnemyList);
            // While the introduction is open, the kid is held under BlockRoot. It is moved to
            // EnemyRoot only after the view closes.
            Assert.Equal("BlockRoot", kid.transform.parent.name);
            Assert.Equal(0f, Time.timeScale);
            // Time.timeScale is 0, so three more seconds spawn no one.
            Engine.Run(3f);
            Assert.Single(EnemyGenerator.Instance.EnemyList);

            // Clicking the view's button closes it and resumes time. The half second after the
            // click lets the view finish closing.
            Assert.True(new Commands().Run("click NewEnemyView/GBackground/Button"));
            Engine.Run(0.5f);
            Assert.False(view.IsActived);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("EnemyRoot", kid.transform.parent.name);
            // The next kid is no news.
            Engine.Run(2f);
            // Two seconds at normal speed pass the 1.8 s gap to the next kid. Its id is already
            // recorded, so the view stays closed.
            Assert.Equal(2, EnemyGenerator.Instance.EnemyList.Count);
            Assert.False(view.IsActived);
        }

        [Fact]
        public void EnemiesWalkToTheGoalAndEachOneThereEatsACandy()
        {
            using TestScene scene = Play(knownEnemies: true);
            // At 11 s the first kid has been out for about a second.
            Engine.Run(11f);
            EnemyController first = EnemyGenerator.Instance.EnemyList[0];
            float x = first.transform.position.x;
            Engine.Run(1f);
            // More than half a unit along x in one second shows the kid is walking toward the
            // goal.
            Assert.True(first.transform.position.x > x + 0.5f);
            // Kids at 10 s and 11.8 s make a count of 2 on the icon.
            Assert.Equal("2", Text("Enemy/EnemyIconBar/EnemyIcon/Image-Num/Text (TMP)"));
            Assert.True(new Commands().Run("hover Enemy/EnemyIconBar/EnemyIcon"));
            Assert.Equal("小孩", Text("Enemy/EnemyIconBar/EnemyIcon/Tips/Background/Text (TMP)-Name"));

            // It goes round the wall on its row to the goal cell (2, 11), about ten seconds on.
            for (int i = 0; i < 150 && GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHp) == 10; i++)
            {
                // Play steps 0.1 s at a time until the first candy is eaten. The 150-step limit
                // means a stuck enemy fails the checks below and the test does not hang.
                Engine.Run(0.1f);
            }
            // Unity's == treats a destroyed object as null, so the kid that reached the goal has
            // been destroyed.
            Assert.True(first == null);
            // Round 1 has five kids and one is gone, which leaves 4.
            Assert.Equal(4, GlobalInfos.Get<int>(LevelLogicAttribute.EnemyLeft));
            Assert.Equal(9, GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHp));
            Assert.Equal("9/10", Text("Health/Background/Text (TMP)-Health"));
            // The red screen flash is visible, so its alpha is above 0.
            Assert.True(GameObject.Find("Effect_RedSceen").GetComponent<Image>().color.a > 0f);
            // These sources are captured now so the count can be compared after the later eat
            // sounds have ended.
            AudioSource[] sources = AudioManager.Instance.GetComponents<AudioSource>();
            Assert.Contains(sources, s => s.clip != null && s.clip.name.StartsWith("EatCandy"));

            // The next kids arrive one by one; a sound's source goes back to the pool when it ends.
            Engine.Run(7.4f);
            // The other four kids are 1.8 s apart, 4 × 1.8 = 7.2 s, so all of them arrive within
            // 7.4 s: 9 − 4 = 5 candies remain.
            Assert.Equal(5, GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHp));
            Assert.Equal(0, GlobalInfos.Get<int>(LevelLogicAttribute.EnemyLeft));
            // The count matches the earlier set, so the four later eat sounds left no extra
            // AudioSource components behind.
            Assert.Equal(sources.Length, AudioManager.Instance.GetComponents<AudioSource>().Length);
            // With no enemies left in the round, no enemy icon stays active.
            Assert.DoesNotContain(Object.FindObjectsOfType<EnemyIcon>(), i => i.IsActived);
        }

        [Fact]
        public void TheLevelIsLostWhenTheCandyRunsOutAndSpaceReplaysIt()
        {
            using TestScene scene = Play(knownEnemies: true);
            // Sixty seconds with no traps killing lets the kids eat all ten candies.
            Engine.Run(60f);
            Assert.Equal(0, GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHp));
            SettlementPanel panel = Object.FindObjectOfType<SettlementPanel>();
            Assert.True(panel.IsActived);
            Assert.True(panel.transform.Find("BG/BG/Emoji/Fail").gameObject.activeSelf);
            Assert.False(panel.transform.Find("BG/BG/Emoji/Pass").gameObject.activeSelf);
            Assert.Equal("Grade_F", panel.transform.Find("BG/BG/ScoreRoot/TotalScore/Grade/Grade").GetComponent<Image>().sprite.name);
            Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "Failed");
            // A loss opens nothing in the archive: neither level 2 nor Hard of level 1.
            Assert.False(DataArchive.Instance.GetLevelState(2, LevelMode.Easy).IsOpen);
            Assert.False(DataArchive.Instance.GetLevelState(1, LevelMode.Hard).IsOpen);

            // Space on the lost settlement replays the level. It goes back to trap selection, and
            // the candy is refilled to 10.
            Assert.True(new Commands().Run("key Space"));
            Engine.Run(2f);
            Assert.False(panel.IsActived);
            Assert.True(Object.FindObjectOfType<TrapSelectingView>().IsActived);
            Assert.Equal(10, GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHp));
        }

        [Fact]
        public void KillingEveryEnemyWinsKeepsTheRecordOpensLevelTwoAndItPlays()
        {
            using TestScene scene = Play(knownEnemies: true);
            Engine.Run(11f);
            EnemyController kid = EnemyGenerator.Instance.EnemyList[0];
            // One hit of 100 leaves 50, so the Normal kid starts with 150 health. The next 100
            // kills it.
            kid.GetDamage(100f);
            Engine.Run(0.1f);
            Assert.Equal(50f, kid.CurrHP);
            Assert.Contains(Object.FindObjectsOfType<EffectBase>(), e => e.name.StartsWith("Hit"));
            // A kill pays the kid's Normal reward.
            kid.GetDamage(100f);
            Engine.Run(0.1f);
            // The coin count is checked only after the kill has been processed, 0.1 s later.
            Assert.Equal(310, GlobalInfos.Get<int>(LevelLogicAttribute.Coin));
            Assert.Contains(Object.FindObjectsOfType<EffectBase>(), e => e.name.StartsWith("Vanish"));

            // These flags are OR-ed on every step because the super-round music and the 0.1 time
            // scale last only a while. A single check at the end could miss them.
            bool superRoundMusic = false;
            bool finalKill = false;
            SettlementPanel panel = null;
            KillEnemiesUntil(() =>
            {
                superRoundMusic |= AudioManager.Instance.BgmAudioSource.clip.name == "Level1_SuperRound";
                // The final kill slows time to 0.1, which is how the check spots it.
                finalKill |= Mathf.Approximately(Time.timeScale, 0.1f);
                // FindObjectsOfType with an IsActived filter is used because the panel object can
                // exist while inactive.
                panel = Object.FindObjectsOfType<SettlementPanel>().FirstOrDefault(p => p.IsActived);
                return panel != null;
            });
            Assert.True(superRoundMusic);
            Assert.True(finalKill);
            Assert.NotNull(panel);
            // Three seconds let the settlement finish filling in its values.
            Engine.Run(3f);
            Assert.True(panel.transform.Find("BG/BG/Emoji/Pass").gameObject.activeSelf);
            // Ten candies left at 100 each; the kills give no score without combos.
            Assert.Equal("1000", panel.transform.Find("BG/BG/ScoreRoot/TotalScore/Text (TMP)_Score").GetComponent<TextMeshProUGUI>().text);
            // The 1000 score is the ten remaining candies at 100 each.
            Assert.Equal("10", panel.transform.Find("BG/BG/CenterInfo/ScoreInfo/Text (TMP)").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("19", panel.transform.Find("BG/BG/CenterInfo/EnemyKillCount/Text (TMP)_Count").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("3", panel.transform.Find("BG/BG/CenterInfo/EliteKillCount/Text (TMP)_Count").GetComponent<TextMeshProUGUI>().text);
            // D is expected because 1000 is below level 1's 2000 threshold for C; the grading test
            // covers the thresholds.
            Assert.Equal("Grade_D", panel.transform.Find("BG/BG/ScoreRoot/TotalScore/Grade/Grade").GetComponent<Image>().sprite.name);
            Assert.Equal(1000, DataArchive.Instance.GetLevelState(1, LevelMode.Normal).Score);
            Assert.Equal(10, DataArchive.Instance.GetLevelState(1, LevelMode.Normal).CandyCount);
            Assert.True(DataArchive.Instance.GetLevelState(2, LevelMode.Easy).IsOpen);
            // A win writes the save file under Application.persistentDataPath.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameData.sav")));

            Commands commands = new Commands();
            Assert.True(commands.Run("click ButtonGroup/Continue/Button"));
            Engine.Run(2f);
            // Continue on a won settlement leads back to level select.
            Assert.True(Object.FindObjectOfType<LevelSelectingView>().IsActived);
            // Level 2's story dialogue is taken as seen.
            DataArchive.Instance.DataStorage.AVGRecord.Add(1);
            // Level 2 can be picked because the win opened it in the archive.
            Assert.True(commands.Run("click LevelSelector/Level2"));
            Assert.True(commands.Run("click Background/Button-StartLevel"));
            Engine.Run(3f);
            Start(commands);
            Engine.Run(10.5f);
            // CurrentLevelIndex is 1 for level 2, one less than its id.
            Assert.Equal(1, LevelManager.Instance.CurrentLevelIndex);
            Assert.NotEmpty(EnemyGenerator.Instance.EnemyList);
        }

        [Fact]
        public void TheWaveMusicStartsOverWhenTheLevelIsReplayedInTheMiddleOfItsFade()
        {
            using TestScene scene = Play(knownEnemies: true);
            // Kill enemies until round 3 begins; that starts the fade toward the variation.
            KillEnemiesUntil(() => GlobalInfos.Get<int>(LevelLogicAttribute.CurrentRound) == 3);
            // At this point the fade is 1.5 s into its 3 s.
            Engine.Run(1.5f);
            // Raising EnterTarget with 10 ends the level while the music is still fading. Space
            // then replays it, as in the lost-level test.
            EventManager.Instance.DispatchEvent(EnemyEvent.EnterTarget, 10);
            Engine.Run(1f);
            Commands commands = new Commands();
            Assert.True(commands.Run("key Space"));
            Engine.Run(1f);
            Start(commands);
            KillEnemiesUntil(() => GlobalInfos.Get<int>(LevelLogicAttribute.CurrentRound) == 3);

            // The music fades for the whole 3 s again before the variation comes in.
            Engine.Run(2.5f);
            // At 2.5 s into the new fade the old clip must still play. If the 1.5 s already spent
            // in the earlier fade had carried over, the variation would be in by now.
            Assert.Equal("level7", AudioManager.Instance.BgmAudioSource.clip.name);
            // At 3.5 s the full 3 s fade is over and the variation plays.
            Engine.Run(1f);
            Assert.Equal("Level1_SuperRound", AudioManager.Instance.BgmAudioSource.clip.name);
        }

        [Fact]
        public void MusicAndSoundsPlayAtTheSettingsVolumesAndTheWaveMusicComesBackToIt()
        {
            // Master 0.5, music 0.4 and game sounds 0.8, as the settings panel sets them.
            using TestScene scene = new TestScene("game");
            // Ids 1 and 2 are marked as met so no introduction pauses the level.
            DataArchive.Instance.DataStorage.EnemyRecord.AddRange(new[] { 1, 2 });
            DataArchive.Instance.Master_Volume.Value = 0.5f;
            DataArchive.Instance.BGM_Volume.Value = 0.4f;
            DataArchive.Instance.Game_Effect_Volume.Value = 0.8f;
            Commands commands = new Commands();
            Assert.True(commands.Run("click LevelSelector/Level1"));
            Assert.True(commands.Run("click Background/Button-StartLevel"));
            Engine.Run(3f);
            Start(commands);
            // The music volume is master × music: 0.5 × 0.4 = 0.2.
            Assert.Equal(0.2f, AudioManager.Instance.BgmAudioSource.volume, 3);
            // Raising the event directly plays the eat sound without waiting for an enemy to
            // arrive.
            EventManager.Instance.DispatchEvent(EnemyEvent.EnterTarget, 1);
            // The sound volume is master × game sounds: 0.5 × 0.8 = 0.4.
            Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name.StartsWith("EatCandy") && Mathf.Approximately(s.volume, 0.4f));

            // Round 3's variation fades down and up again, back to the music's 0.2.
            KillEnemiesUntil(() => GlobalInfos.Get<int>(LevelLogicAttribute.CurrentRound) == 3);
            // Seven seconds cover the fade down, the switch of clip and the fade back up.
            Engine.Run(7f);
            Assert.Equal("Level1_SuperRound", AudioManager.Instance.BgmAudioSource.clip.name);
            Assert.Equal(0.2f, AudioManager.Instance.BgmAudioSource.volume, 3);
        }

        [Fact]
        public void AnEnemysStatsAreThoseOfTheModeTimesTheBuffsOfTheRoundsSoFar()
        {
            using TestScene scene = Play(mode: "Hard", knownEnemies: true);
            // At 11 s the first Hard kid is out and has its Info.
            Engine.Run(11f);
            EnemyInfoTemp info = EnemyGenerator.Instance.EnemyList[0].Info;
            // These are the Hard values for round 1 before any round buff: speed 1.2, health 220,
            // reward 8.
            Assert.Equal(1.2f, info.MoveSpeed, 3);
            Assert.Equal(220f, info.Health, 3);
            Assert.Equal(8, info.Reward);

            // Round 2 adds MoveSpeed 10%, shown in the tips before it and in the buff bar during it.
            Engine.Run(7.5f + 7.4f);
            // The tips show round 2's buff as an icon with its percentage.
            BuffIcon tip = Object.FindObjectOfType<NextRoundTips>().GetComponentInChildren<BuffIcon>();
            Assert.Contains("+10%", tip.transform.Find("Text (TMP)").GetComponent<TextMeshProUGUI>().text);
            Engine.Run(5.2f);
            // Last with a non-null Info skips entries whose Info is not set yet.
            info = EnemyGenerator.Instance.EnemyList.Last(e => e.Info != null).Info;
            // A 10% MoveSpeed buff gives 1.2 × 1.1 = 1.32. Health stays 220 because the buff
            // changes only speed.
            Assert.Equal(1.2f * 1.1f, info.MoveSpeed, 3);
            Assert.Equal(220f, info.Health, 3);
            Assert.Equal("+10%", Text("Buff/BuffInfosBar/BuffIcon/Image/Text (TMP)"));
        }

        [Fact]
        public void EveryLevelLoadsAMapWhoseRoundsAndBossCellsAreOnTheRoad()
        {
            using TestScene scene = new TestScene("game");
            EnemyGeneratorInfoTable rounds = CfgManager.Instance.GetTable<EnemyGeneratorInfoTable>();
            foreach (LevelInfo level in CfgManager.Instance.GetTable<LevelInfoTable>())
            {
                // Each level's map is loaded in turn. The tile grid is then read from GlobalInfos
                // and indexed [x, y] by a cell's components.
                TerrainManager.Instance.Init(level.LevelMapPath);
                Tile[,] tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
                List<Vector2Int> cells = new List<Vector2Int>();
                // All three modes of every round are collected, so a cell used only on one
                // difficulty is checked too.
                foreach (LevelMode mode in new[] { LevelMode.Easy, LevelMode.Normal, LevelMode.Hard })
                {
                    for (int round = 1; round <= level.TotalRound; round++)
                    {
                        EnemyGeneratorInfo info = rounds.GetRecord(level.ID, round, mode);
                        // BornPoint holds sets of cells, and SelectMany flattens them into one
                        // list.
                        cells.AddRange(info.BornPoint.SelectMany(set => set));
                        cells.AddRange(info.TargetPoint);
                    }
                }
                BossCommonConfig boss = CfgManager.Instance.GetTable<BossCommonConfigTable>().GetRecord(level.ID);
                // The boss table has no record for levels without a boss, so boss cells are added
                // only when one exists.
                if (boss != null)
                {
                    cells.Add(boss.BornPoint);
                    cells.Add(boss.TargetPoint);
                    cells.AddRange(boss.JumpPoints);
                }
                // Every collected cell must be a Road tile. A cell outside the grid would throw
                // here and fail the test.
                Assert.All(cells, c => Assert.Equal(TileType.Road, tiles[c.x, c.y].type));
                // The map is cleared before the next level's Init.
                TerrainManager.Instance.Clear();
            }
        }

        [Fact]
        public void LevelSevenPlaysItsOwnMusicAndCountsItsBoss()
        {
            using TestScene scene = new TestScene("game");
            // OpenLevel opens level 7 and starts it from level select. After 3 s, Start picks a
            // trap and begins the waves.
            Commands commands = OpenLevel(7);
            Engine.Run(3f);
            Start(commands);
            Engine.Run(0.5f);

            Assert.Equal("level7", AudioManager.Instance.BgmAudioSource.clip.name);
            TreeManController boss = Object.FindObjectOfType<TreeManController>();
            // Once the waves start, the boss is under EnemyRoot.
            Assert.Equal("EnemyRoot", boss.transform.parent.name);
            // The boss counts as the one enemy left.
            Assert.Equal(1, GlobalInfos.Get<int>(LevelLogicAttribute.EnemyLeft));
        }

        [Fact]
        public void GameOverGradesTheScoreAndKeepsOnlyABetterRecord()
        {
            using TestScene scene = new TestScene("editor");
            DataArchive.Instance.Clear();
            LevelManager.Instance.CurrentLevelMode = LevelMode.Normal;
            SettlementResult result = default;
            // The handler keeps the last SettlementResult so each game's grade can be read right
            // after its game over.
            System.Action<SettlementResult> onGameOver = r => result = r;
            EventManager.Instance.AddEventListener(LevelLogicEvent.GameOver, onGameOver);

            // Level 1 asks 2000 for C, 4000 for B and 6000 for A.
            (int score, bool isWin, Grade grade)[] games = { (5000, true, Grade.B), (1999, true, Grade.D), (2000, true, Grade.C), (6000, false, Grade.F), (6000, true, Grade.A) };
            int[] records = new int[games.Length];
            for (int i = 0; i < games.Length; i++)
            {
                // A new LevelLogic for each game keeps the scores from adding up.
                LevelLogic logic = new LevelLogic(1);
                logic.IncreaseScore(games[i].score);
                typeof(LevelLogic).GetMethod("OnGameOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(logic, new object[] { games[i].isWin });
                Assert.Equal(games[i].grade, result.Grade);
                // The stored record is read after every game to follow how it changes.
                records[i] = DataArchive.Instance.GetLevelState(1, LevelMode.Normal).Score;
            }
            // The listener is removed so it does not outlive the test.
            EventManager.Instance.RemoveEventListener(LevelLogicEvent.GameOver, onGameOver);
            // 5000 stays against the lower 1999 and 2000, and the lost 6000 is not stored. Only
            // the winning 6000 replaces the record.
            Assert.Equal(new[] { 5000, 5000, 5000, 5000, 6000 }, records);
        }

        /// <summary>
        /// The game scene with a level started as a player starts it: the level and mode picked,
        /// one trap chosen, Start, then PreparationView's Start. Known enemies have been met in an
        /// earlier run, so they are not introduced.
        /// </summary>
        internal static TestScene Play(string mode = "Normal", bool knownEnemies = false)
        {
            TestScene scene = new TestScene("game");
            if (knownEnemies)
            {
                // Ids 1 and 2 are marked as met in an earlier run, so no introduction pauses play.
                DataArchive.Instance.DataStorage.EnemyRecord.AddRange(new[] { 1, 2 });
            }
            if (mode == "Hard")
            {
                // Hard is opened for level 1 in the archive so its toggle can be picked.
                DataArchive.Instance.UnlockNewMode(1, LevelMode.Hard);
            }
            Commands commands = new Commands();
            Assert.True(commands.Run("click LevelSelector/Level1"));
            Assert.True(commands.Run("click ModeSelector/Toggle-" + mode));
            Assert.True(commands.Run("click Background/Button-StartLevel"));
            // Three seconds let trap selection come up after the level starts.
            Engine.Run(3f);
            Start(commands);
            return scene;
        }

        /// <summary>Level select again with the level opened in the archive, then the level picked and started.</summary>
        internal static Commands OpenLevel(int id)
        {
            // The level is opened before LoadMain so that level select shows it as open.
            DataArchive.Instance.UnlockNewLevel(id);
            LevelManager.Instance.LoadMain();
            Engine.Run(1f);
            Commands commands = new Commands();
            Assert.True(commands.Run("click LevelSelector/Level" + id));
            Assert.True(commands.Run("click Background/Button-StartLevel"));
            return commands;
        }

        /// <summary>Trap selection's first card, Start, then PreparationView's Start.</summary>
        internal static void Start(Commands commands)
        {
            // The first trap card is chosen; the level expects a trap to be picked before its
            // Start.
            Assert.True(commands.Run("click Content/TrapCard2[0]/Background"));
            Assert.True(commands.Run("click TrapSelectingView/Button-Start"));
            // Half a second lets PreparationView show before its Start is clicked.
            Engine.Run(0.5f);
            Assert.True(commands.Run("click PreparationView/Button-Start"));
        }

        /// <summary>Kills every enemy that has come out, half a second at a time, until done says so.</summary>
        internal static void KillEnemiesUntil(System.Func<bool> done)
        {
            // At most 300 steps of 0.5 s, 150 s of game time. done is checked before each step, so
            // nothing is killed once it holds.
            for (int i = 0; i < 300 && !done(); i++)
            {
                // The list is copied first because killed enemies may leave EnemyGenerator's list
                // while the loop runs.
                foreach (EnemyController enemy in EnemyGenerator.Instance.EnemyList.ToList())
                {
                    // Entries without Info and enemies already at 0 health are skipped, so each
                    // live enemy is hit once per step.
                    if (enemy.Info != null && enemy.CurrHP > 0)
                    {
                        // 10000 is far above the healths seen here: 150 for a Normal kid and 220
                        // on Hard.
                        enemy.GetDamage(10000f);
                    }
                }
                Engine.Run(0.5f);
            }
        }

        private static string Text(string path)
        {
            // Reads the TextMeshPro text at the given path under GamingPanel. A missing path or
            // component throws and fails the test.
            return Object.FindObjectOfType<GamingPanel>().transform.Find(path).GetComponent<TextMeshProUGUI>().text;
        }
    }
}
