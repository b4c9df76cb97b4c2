using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Enemies use their skills in a level's play: when (cool down, check interval, chance, limit)
    /// and what each family of skills changes.
    /// </summary>
    public class EnemySkillTests
    {
        [Fact]
        public void ASkillStartsAtACheckWhenItsChanceRollsThenCoolsDownAndStopsAtItsLimit()
        {
            using TestScene scene = Level();
            // The coin kid's ThrowCoin: checked every second, chance 1, cool down 15 s, twice at most.
            EnemySkillInfo throwCoin = CfgManager.Instance.GetTable<EnemySkillInfoTable>().GetRecord(4);
            SetChance(throwCoin, 0f);
            Spawn(4, new Vector2Int(2, 3));
            List<(BuffCoin coin, float time)> thrown = new List<(BuffCoin, float)>();
            RunWatching(5f, thrown);
            Assert.Empty(thrown);

            // With its chance back, the next check, within a second, starts it: three seconds of
            // wind-up, then the coins fly from its hand onto road cells around it.
            SetChance(throwCoin, 1f);
            float chanceBack = Time.time;
            RunWatching(5f, thrown);
            Assert.InRange(thrown.Count, 1, 4);
            Assert.All(thrown, t => Assert.InRange(t.time - chanceBack, 3.1f, 4.3f));
            Tile[,] tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);
            foreach ((BuffCoin coin, float _) in thrown)
            {
                Assert.Equal("EnemyRoot", coin.transform.parent.name);
                EventManager.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, coin.transform.position, false, out Vector2Int cell);
                Assert.True(tiles[cell.x, cell.y].IsRoad);
            }

            // It ends 5.5 s after it started and cools down for 15 s; the next check starts it
            // again. Then it has been used twice and never starts again.
            int first = thrown.Count;
            RunWatching(25f, thrown);
            Assert.True(thrown.Count > first);
            Assert.InRange(thrown[first].time - thrown[0].time, 20.4f, 21.7f);
            int second = thrown.Count;

            // A kid that comes upon a coin picks it up and shrugs off the next hit.
            EnemyController kid = EnemyGenerator.Instance.EnemyList.First(e => e.Info != null && e.Info.ID == 1);
            thrown.Last().coin.transform.position = kid.transform.position;
            Engine.Run(0.1f);
            Assert.NotNull(kid.buffController.GetBuff<InvincibleBuff>());
            float health = kid.CurrHP;
            kid.GetDamage(50f);
            Assert.Equal(health, kid.CurrHP);

            RunWatching(30f, thrown);
            Assert.Equal(second, thrown.Count);
        }

        [Fact]
        public void ShotsLandOnRoadCellsAndBringKidsLowHealthShootsOverAndOverAndTheHorseLaunchesTheKidAhead()
        {
            using TestScene scene = Level();
            // The horse trails smoke on its way; it stops, the smoke ends, it gets ready for 3.5 s
            // and launches the kid just ahead of it along its way; the kid flies, then walks on.
            EnemyController horse = Spawn(10);
            Transform smokeRoot = horse.transform.Find("SmokeRoot");
            bool Smoking() => Object.FindObjectsOfType<EffectBase>().Any(e => e.name.StartsWith("SmokeTrail") && e.parent == smokeRoot);
            Assert.True(Smoking());
            EnemyController kid = Spawn(1, new Vector2Int(2, 1));
            float x = kid.transform.position.x;
            for (int i = 0; i < 200 && kid.GetComponent<EnemyBullet>() == null; i++)
            {
                Engine.Run(0.05f);
            }
            Assert.NotNull(kid.GetComponent<EnemyBullet>());
            Assert.False(Smoking());
            Engine.Run(1f);
            Assert.True(kid.transform.position.x > x + 0.8f);

            // The gunner shoots a candy to a road cell a few cells away; a second after it lands
            // a kid comes up there and heads for the goal.
            EnemyController gunner = Spawn(3, new Vector2Int(2, 3));
            HashSet<CandyBullet> seen = new HashSet<CandyBullet>();
            void Watch(float seconds)
            {
                for (float t = 0; t < seconds; t += 0.05f)
                {
                    seen.UnionWith(Object.FindObjectsOfType<CandyBullet>());
                    Engine.Run(0.05f);
                }
            }
            Watch(8f);
            CandyBullet first = Assert.Single(seen);
            Assert.True(first == null);
            EnemyController shotKid = Assert.Single(Kids(), k => k.startPos != new Vector2Int(2, 0) && k != kid);
            Assert.True(GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[shotKid.startPos.x, shotKid.startPos.y].IsRoad);
            Assert.Equal(new Vector2Int(2, 11), shotKid.goalPos);

            // At a fifth of its health it shoots five to nine candies in a row (and maybe one of
            // its usual shots).
            seen.Clear();
            gunner.CurrHP = gunner.Info.Health * 0.2f;
            Watch(10f);
            Assert.InRange(seen.Count, 5, 10);
        }

        [Fact]
        public void TheGluttonEatsTheTrapInFrontAndAKidWhenItIsHurtAndThePlayerGetsThePriceBackWhenItDies()
        {
            using TestScene scene = Level();
            TrapBase trap = Trap(new Vector2Int(2, 1));
            trap.Info.Price = 40;
            EnemyController glutton = Spawn(6);
            int coins = GlobalInfos.Get<int>(LevelLogicAttribute.Coin);

            // It stops, eats for 1.5 s, and the trap is gone from its cell.
            Engine.Run(1.9f);
            Assert.True(trap == null);
            Assert.Null(TrapManager.Instance.TrapMap[2, 1].GroundTrap);
            Assert.Contains(Object.FindObjectsOfType<EffectBase>(), e => e.name.StartsWith("EatTrap"));
            Assert.Equal(coins, GlobalInfos.Get<int>(LevelLogicAttribute.Coin));

            // Below half its health it eats a kid next to it and gets half its health back.
            EnemyController kid = Spawn(1, new Vector2Int(2, 1));
            Engine.Run(1f);
            Assert.True(kid != null);
            glutton.CurrHP = glutton.Info.Health * 0.4f;
            Engine.Run(1f);
            Assert.True(kid == null);
            Assert.Equal(glutton.Info.Health * 0.9f, glutton.CurrHP, 2);

            // Its reward and the price of what it ate come with its death.
            glutton.GetDamage(10000f);
            Engine.Run(0.1f);
            Assert.Equal(coins + glutton.Info.Reward + 40, GlobalInfos.Get<int>(LevelLogicAttribute.Coin));
        }

        [Fact]
        public void AKidHitsTheSpikeInFrontOfIt()
        {
            using TestScene scene = Level();
            TrapBase spike = TrapManager.Instance.GetTrap(1).GetComponent<TrapBase>();
            spike.transform.position = TerrainManager.Instance.GridIndex2Position(new Vector2Int(2, 2));
            spike.Place();
            Engine.Run(0.5f);
            FieldInfo health = typeof(TrapBase).GetField("currentHP", BindingFlags.Instance | BindingFlags.NonPublic);
            EnemyGenerator.Instance.Generate(1, new Vector2Int(2, 0), new Vector2Int(2, 11));
            for (int i = 0; i < 200 && (float)health.GetValue(spike) == spike.Info.HP; i++)
            {
                Engine.Run(0.05f);
            }
            Assert.True((float)health.GetValue(spike) < spike.Info.HP);
        }

        [Fact]
        public void TrapsAroundAreWreckedSilencedAndJumpedOn()
        {
            using TestScene scene = Level();
            // The wrecker hits the traps next to it (100 each, if they can be hurt) and the enemies
            // close to it.
            TrapBase hurt = Trap(new Vector2Int(1, 1));
            hurt.canGetDamage = true;
            FieldInfo health = typeof(TrapBase).GetField("currentHP", BindingFlags.Instance | BindingFlags.NonPublic);
            health.SetValue(hurt, 500f);
            List<TrapBase> reach = new List<TrapBase>();
            for (int row = 1; row <= 3; row++)
            {
                for (int col = 2; col <= 3; col++)
                {
                    reach.Add(Trap(new Vector2Int(row, col)));
                }
            }
            EnemyController wrecker = Spawn(5, new Vector2Int(1, 0));
            EnemyController kid = Spawn(1, new Vector2Int(2, 0));
            Engine.Run(1.5f);
            Assert.Equal(400f, (float)health.GetValue(hurt));
            Assert.Equal(kid.Info.Health - 100f, kid.CurrHP);
            Assert.Equal(wrecker.Info.Health, wrecker.CurrHP);

            // Its jump lands on a cell down and to the right within three cells and crushes the
            // trap there, then it jumps back.
            Vector3 start = wrecker.transform.position;
            for (int i = 0; i < 400 && reach.All(t => t != null); i++)
            {
                Engine.Run(0.05f);
            }
            Assert.Single(reach, t => t == null);
            Engine.Run(2.5f);
            Assert.True(Vector3.Distance(start, wrecker.transform.position) < 0.1f);

            // The witch's sand silences a ground trap within a cell of it for 2 s.
            Spawn(9, new Vector2Int(3, 1));
            List<TrapBase> near = reach.Where(t => t != null && t.transform.position.x < 3f && t.transform.position.z < -2f).ToList();
            for (int i = 0; i < 400 && near.All(t => t.transform.localScale == Vector3.one); i++)
            {
                Engine.Run(0.05f);
            }
            TrapBase silenced = Assert.Single(near, t => t.transform.localScale == 0.7f * Vector3.one);
            Assert.False(silenced.isActive);
        }

        [Fact]
        public void SummonersBringKidsWhereTheyStandAndTheFerrymanGrowsWithTheDeadAndBringsThemBack()
        {
            using TestScene scene = Level();
            // The dancer, alone, dances for 2 s with the moving tiles stopped, then brings one to
            // three kids to its cell, one every 2 s, that go to its goal.
            List<bool> moveTiles = new List<bool>();
            System.Action<bool> onMoveTiles = moveTiles.Add;
            EventManager.Instance.AddEventListener(TerrainEvent.ActiveMoveTile, onMoveTiles);
            EnemyController dancer = Spawn(8, new Vector2Int(2, 3));
            for (int i = 0; i < 200 && moveTiles.Count == 0; i++)
            {
                Engine.Run(0.05f);
            }
            Assert.Equal(new[] { false }, moveTiles);
            Engine.Run(3.9f);
            Assert.Single(EnemyGenerator.Instance.EnemyList);
            Engine.Run(0.2f);
            Assert.Equal(2, EnemyGenerator.Instance.EnemyList.Count);
            Engine.Run(1.5f);
            EnemyController summoned = Assert.Single(Kids());
            Assert.Equal(new Vector2Int(2, 3), summoned.startPos);
            Assert.Equal(dancer.goalPos, summoned.goalPos);
            Engine.Run(2.5f);
            Assert.Equal(new[] { false, true }, moveTiles);
            Assert.InRange(Kids().Count, 1, 3);
            EventManager.Instance.RemoveEventListener(TerrainEvent.ActiveMoveTile, onMoveTiles);

            // Each death within 4 units makes the ferryman a tenth bigger; when it is down to a
            // tenth of its health it falls and a fat kid comes out at a born cell for each.
            EnemyController ferryman = Spawn(7, new Vector2Int(1, 3));
            float scale = ferryman.transform.localScale.x;
            List<EnemyController> kids = Kids();
            kids.ForEach(k => k.GetDamage(10000f));
            Engine.Run(0.1f);
            Assert.Equal(scale * (1f + 0.1f * kids.Count), ferryman.transform.localScale.x, 3);
            ferryman.CurrHP = ferryman.Info.Health * 0.05f;
            Engine.Run(2f);
            Assert.False(ferryman.isDead);
            Engine.Run(2.5f);
            Assert.True(ferryman == null);
            List<EnemyController> fat = EnemyGenerator.Instance.EnemyList.Where(e => e.Info != null && e.Info.ID == 2).ToList();
            Assert.Equal(kids.Count, fat.Count);
            Assert.All(fat, f => Assert.Equal(new Vector2Int(2, 0), f.startPos));
        }

        [Fact]
        public void BuffsGoToTheEnemiesTheSkillsPick()
        {
            using TestScene scene = Level();
            // The dancer's spotlights close in on another enemy's place for 1.5 s, the floor
            // darkened, then light up for 3 s: the enemies there grow, heal and slow down, once a
            // cast; then the lights go back.
            EnemyController kid = Spawn(1, new Vector2Int(1, 5));
            kid.SpeedFactor = 0.1f;
            Spawn(8, new Vector2Int(2, 1));
            Light[] lights = GameObject.Find("LightRoot").GetComponentsInChildren<Light>();
            MeshRenderer floor = GameObject.Find("FloorRoot/Floor").GetComponent<MeshRenderer>();
            Spine.Unity.Examples.Rotator rotator = GameObject.Find("LightRotator").GetComponent<Spine.Unity.Examples.Rotator>();
            for (int i = 0; i < 40 && rotator.enabled; i++)
            {
                Engine.Run(0.05f);
            }
            Assert.False(rotator.enabled);
            Assert.StartsWith("MultiLights", floor.material.name);
            float health = kid.CurrHP;
            Engine.Run(1.6f);
            Assert.All(lights, l => Assert.Equal(4f, l.intensity));
            Assert.DoesNotContain("MultiLights", floor.material.name);
            Assert.Equal(health + 1.5f * kid.Info.Health, kid.CurrHP);
            Assert.Equal(2.5f, kid.BodySize);
            Assert.Equal(0.07f, kid.SpeedFactor, 3);
            Engine.Run(3.6f);
            Assert.Equal(2.5f, kid.BodySize);
            Assert.True(rotator.enabled);

            // The witch, out of reach of the kids the dance called: its four powers spin for 3 s,
            // one stays, and 2 s later it gives its power:
            // blue speeds the witch up, green heals it, black hurts all close by, pink does nothing.
            EnemyController witch = Spawn(9, new Vector2Int(3, 9));
            float witchHealth = witch.CurrHP = witch.Info.Health / 2f;
            EnemyController near = Spawn(2, new Vector2Int(3, 10));
            Transform markers = witch.transform.Find("Buffs(Clone)");
            for (int i = 0; i < 40 && !markers.gameObject.activeSelf; i++)
            {
                Engine.Run(0.05f);
            }
            Engine.Run(3.1f);
            Transform chosen = Assert.Single(markers.Cast<Transform>(), m => m.gameObject.activeSelf);
            float nearHealth = near.CurrHP;
            Engine.Run(2f);
            Assert.False(markers.gameObject.activeSelf);
            Assert.Equal(chosen.name == "Blue" ? 0.2f : 0f, witch.SpeedFactor, 3);
            if (chosen.name != "Black")
            {
                Assert.Equal(witchHealth + (chosen.name == "Green" ? 0.2f * witch.Info.Health : 0f), witch.CurrHP, 2);
            }
            Assert.Equal(chosen.name == "Black" ? nearHealth - 100f : nearHealth, near.CurrHP, 2);

            // Then it mutates a kid beside it: half as much health again, and half as big again.
            EnemyController small = Spawn(1, new Vector2Int(3, 9));
            float smallHealth = small.CurrHP;
            Engine.Run(2.5f);
            Assert.Equal(1.5f * smallHealth, small.CurrHP, 2);
            Assert.Equal(1.5f, small.BodySize);
        }

        /// <summary>
        /// A ground trap at a cell as the trap manager records a placed one: an unplaced spring
        /// board of level 1, which stays idle.
        /// </summary>
        private static TrapBase Trap(Vector2Int cell)
        {
            TrapBase trap = new GameObject("SpringBoard").AddComponent<SpringBoard>();
            trap.transform.position = TerrainManager.Instance.GridIndex2Position(cell);
            trap.SetID(5);
            TrapManager.Instance.TrapMap[cell.x, cell.y].GroundTrap = trap;
            return trap;
        }

        private static List<EnemyController> Kids()
        {
            return EnemyGenerator.Instance.EnemyList.Where(e => e.Info != null && e.Info.ID == 1).ToList();
        }

        /// <summary>Runs the loop, noting each coin when it first shows and the time it did.</summary>
        private static void RunWatching(float seconds, List<(BuffCoin coin, float time)> thrown)
        {
            for (float t = 0; t < seconds; t += 0.05f)
            {
                Engine.Run(0.05f);
                foreach (BuffCoin coin in Object.FindObjectsOfType<BuffCoin>())
                {
                    if (!thrown.Any(c => c.coin == coin))
                    {
                        thrown.Add((coin, Time.time));
                    }
                }
            }
        }

        private static void SetChance(EnemySkillInfo info, float chance)
        {
            Dictionary<string, object> datas = (Dictionary<string, object>)typeof(ARecord).GetField("datas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(info);
            datas["Probability"] = chance;
        }

        /// <summary>Level 1 started as a player starts it, with every enemy already met.</summary>
        private static TestScene Level()
        {
            Random.InitState(11);
            TestScene scene = LevelPlayTests.Play(knownEnemies: true);
            DataArchive.Instance.DataStorage.EnemyRecord.AddRange(new[] { 3, 4, 5, 6, 7, 8, 9, 10 });
            Engine.Run(0.5f);
            return scene;
        }

        /// <summary>An enemy at a road cell of level 1 (its born cell unless given) that stands where it is.</summary>
        private static EnemyController Spawn(int id, Vector2Int? cell = null)
        {
            EnemyGenerator.Instance.Generate(id, cell ?? new Vector2Int(2, 0), new Vector2Int(2, 11));
            EnemyController enemy = EnemyGenerator.Instance.EnemyList.Last();
            for (int i = 0; i < 60 && enemy.Info == null; i++)
            {
                Engine.Run(0.05f);
            }
            Assert.Equal(id, enemy.Info.ID);
            enemy.SpeedFactor = 0;
            return enemy;
        }
    }
}
