using System.Collections.Generic;
using System.Linq;
using Player;
using StandIn;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Level 7's boss: its show timeline, its walk from its round on, its lives, and the
    /// level that is not won while it lives.
    /// </summary>
    public class BossTests
    {
        [Fact]
        public void TheTreemansShowPausesTheLevelItWalksFromItsRoundLivesThriceAndTheLevelWaitsForIt()
        {
            using TestScene scene = Level7();

            // The show plays for its 4 s while the level stands still, bound to the boss's and
            // the camera's animators; then the level goes on and the boss waits on the stage.
            Engine.Run(0.1f);
            TreeManController boss = Object.FindObjectOfType<TreeManController>();
            Assert.Equal("EnemyRoot", boss.transform.parent.name);
            PlayableDirector show = Object.FindObjectsOfType<PlayableDirector>().Single(d => d.name == "Timeline_TreemanShow");
            Assert.Equal(PlayState.Playing, show.state);
            Assert.Equal(0f, Time.timeScale);
            Animator camera = CameraController.Instance.MainCamera.GetComponent<Animator>();
            Assert.Same(camera, Binding(show, "Camera"));
            Assert.Same(boss.transform.Find("Model").GetComponent<Animator>(), Binding(show, "Animation"));
            Assert.Same(boss.GetComponent<Animator>(), Binding(show, "Position"));
            Engine.Run(3.8f);
            Assert.Equal(0f, Time.timeScale);
            Engine.Run(0.3f);
            Assert.Equal(PlayState.Paused, show.state);
            Assert.Equal(1f, Time.timeScale);
            Vector3 stage = GameObject.Find("Stage").transform.position;
            Assert.Equal(stage, boss.transform.position);
            Assert.Equal(1, GlobalInfos.Get<int>(LevelLogicAttribute.EnemyLeft));

            // At round 3 the show plays again, then it walks from its born cell.
            KillEnemiesUntil(() => GlobalInfos.Get<int>(LevelLogicAttribute.CurrentRound) == 3);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(stage, boss.transform.position);
            KillEnemiesUntil(() => Time.timeScale == 1f);
            Vector3 born = TerrainManager.Instance.GridIndex2Position(new Vector2Int(4, 0));
            Assert.True(Vector3.Distance(born, boss.transform.position) < 0.5f);
            Engine.Run(2f);
            Assert.True(boss.transform.position.x > born.x + 1f);

            // A life's health gone, it jumps onto the stage, rests 6 s there, then jumps onto its
            // first jump cell with its second life's health; its punch is free from then on.
            Assert.False(boss.GetDamage(3000f, null));
            Engine.Run(0.1f);
            Assert.Equal(2000f, boss.CurrHP);
            KillEnemiesUntil(() => boss.transform.position == stage);
            Engine.Run(5.5f);
            Assert.Equal(stage, boss.transform.position);
            KillEnemiesUntil(() => boss.transform.position == Cell(2, 5));

            // Its punch eats the enemies within four cells for half their health and leaves a coin
            // where each stood.
            EnemyGenerator.Instance.Generate(1, new Vector2Int(2, 7), new Vector2Int(4, 15));
            EnemyController kid = EnemyGenerator.Instance.EnemyList.Last();
            float kidHealth = 0f;
            float health = 0f;
            bool punched = false;
            for (int i = 0; i < 240 && !kid.isDead; i++)
            {
                if (kid.Info != null)
                {
                    kid.SpeedFactor = 0f;
                    kidHealth = kid.CurrHP;
                    health = boss.CurrHP;
                }
                Engine.Run(0.05f);
                punched |= Object.FindObjectsOfType<EffectBase>().Any(e => e.name.StartsWith("AngryPunchCharge"));
            }
            Assert.True(punched);
            Assert.True(kid.isDead);
            Assert.Equal(health + kidHealth / 2f, boss.CurrHP);
            Engine.Run(0.1f);
            Assert.Contains(Object.FindObjectsOfType<BuffCoin>(), c => Mathf.Abs(c.transform.position.x - kid.transform.position.x) < 0.1f
                && Mathf.Abs(c.transform.position.z - kid.transform.position.z) < 0.1f);

            // The second life ends the same way, onto the second jump cell after 8 s, and from then
            // on it calls kids onto the road around it.
            Assert.False(boss.GetDamage(boss.CurrHP, null));
            Engine.Run(0.1f);
            Assert.Equal(1500f, boss.CurrHP);
            KillEnemiesUntil(() => boss.transform.position == stage);
            KillEnemiesUntil(() => boss.transform.position == Cell(6, 5));
            boss.SpeedFactor = 0f;
            EnemyController called = null;
            KillEnemiesUntil(() => (called = EnemyGenerator.Instance.EnemyList.FirstOrDefault(e => e.Info != null && e.Info.ID == 1
                && e.startPos != new Vector2Int(4, 0) && Mathf.Abs(e.startPos.x - 6) <= 4 && Mathf.Abs(e.startPos.y - 5) <= 4)) != null);
            Assert.NotNull(called);

            // Every round over and all that came out of them dead, the level goes on while the
            // boss lives (and calls more).
            KillEnemiesUntil(() => GlobalInfos.Get<int>(LevelLogicAttribute.CurrentRound) == 10);
            float spawned = Time.time + 40f;
            KillEnemiesUntil(() => Time.time > spawned);
            Assert.Equal(1, GlobalInfos.Get<Dictionary<int, int>>(LevelLogicAttribute.EnemyCount)[20]);
            Assert.DoesNotContain(Object.FindObjectsOfType<SettlementPanel>(), p => p.IsActived);

            // Its last life's end is its death, and the level is won.
            Assert.True(boss.GetDamage(boss.CurrHP, null));
            bool finalKill = false;
            SettlementPanel panel = null;
            KillEnemiesUntil(() =>
            {
                finalKill |= Mathf.Approximately(Time.timeScale, 0.1f);
                panel = Object.FindObjectsOfType<SettlementPanel>().FirstOrDefault(p => p.IsActived);
                return panel != null;
            });
            Assert.True(boss.isDead);
            Assert.True(finalKill);
            Assert.NotNull(panel);
            Engine.Run(3f);
            Assert.True(panel.transform.Find("BG/BG/Emoji/Pass").gameObject.activeSelf);
        }

        [Fact]
        public void LeftAloneTheTreemanWalksIntoTheGoalAndEatsItsDamageInCandy()
        {
            using TestScene scene = Level7();
            Engine.Run(0.1f);

            // The others die as they come; from round 3 the boss walks to the goal cell (4, 15),
            // goes in and eats its 3 candies.
            TreeManController boss = Object.FindObjectOfType<TreeManController>();
            KillEnemiesUntil(() => boss == null, boss);
            Assert.Equal(17, GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHp));
            Assert.DoesNotContain(scene.Log, l => l.StartsWith("Exception"));
        }

        /// <summary>Level 7 in the game, started with every enemy met before, so none is introduced.</summary>
        private static TestScene Level7()
        {
            Random.InitState(7);
            TestScene scene = new TestScene("game");
            DataArchive.Instance.DataStorage.EnemyRecord.AddRange(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
            Commands commands = LevelPlayTests.OpenLevel(7);
            Engine.Run(3f);
            LevelPlayTests.Start(commands);
            return scene;
        }

        /// <summary>
        /// Kills every enemy that has come out but the spared one, half a second at a time, until
        /// done says so; each takes just its health, as the boss's punch eats what the dead have left.
        /// </summary>
        private static void KillEnemiesUntil(System.Func<bool> done, EnemyController spared = null)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                foreach (EnemyController enemy in EnemyGenerator.Instance.EnemyList.ToList())
                {
                    if (enemy != spared && enemy.Info != null && enemy.CurrHP > 0)
                    {
                        enemy.GetDamage(enemy.CurrHP);
                    }
                }
                Engine.Run(0.5f);
            }
        }

        private static Vector3 Cell(int row, int column)
        {
            return TerrainManager.Instance.GridIndex2Position(new Vector2Int(row, column));
        }

        private static Object Binding(PlayableDirector director, string track)
        {
            return director.GetGenericBinding(director.playableAsset.outputs.First(o => o.streamName == track).sourceObject);
        }
    }
}
