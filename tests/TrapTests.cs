using System;
using System.Linq;
using System.Reflection;
using Player;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Traps from level 1 of the game: chosen, placed from their cards, operated,
    /// and what each family does to the kids that walk from the born cell (2, 0) to the goal (2, 11).
    /// On screen the cells (2, 2) to (2, 6) are at x 960, y 432, 465, 497, 526 and 554; (2, 6) is a
    /// wall.
    /// </summary>
    public class TrapTests
    {
        [Fact]
        public void ChoosingTrapsShowsCostsNewTrapsTabsAndTheLevelsSlots()
        {
            using TestScene scene = new TestScene("game");
            // Two traps held from earlier levels.
            DataArchive.Instance.ViewTrap(5);
            DataArchive.Instance.ViewTrap(6);
            Run("click LevelSelector/Level1", "click Background/Button-StartLevel", "wait 2");
            Transform content = Commands.FindObject("TrapSelectingView/Background/Scroll View/Viewport/Content").transform;
            Assert.Equal(24, content.childCount);
            // Level 1's new traps come first with their badge and price: the fist, then the spikes.
            Assert.Equal(new[] { "60", "50" }, new[] { 0, 1 }.Select(i => content.GetChild(i).Find("Coin/Text (TMP)-TrapCost").GetComponent<TextMeshProUGUI>().text));
            Assert.True(content.GetChild(0).Find("Image-New").gameObject.activeSelf);

            // Hovering shows the trap and keeps it as held, no longer new.
            Run("hover Content/TrapCard2[0]/Background");
            Assert.Equal("弹簧拳", Commands.FindObject("Image-Line/Text (TMP)-TrapName").GetComponent<TextMeshProUGUI>().text);
            Assert.False(content.GetChild(0).Find("Image-New").gameObject.activeSelf);
            Assert.Contains(3, DataArchive.Instance.GetTrapHold());
            Assert.DoesNotContain(3, DataArchive.Instance.GetTrapNew());

            Run("click Toggle Group/Toggle-Wall");
            Assert.Equal(9, content.Cast<Transform>().Count(c => c.gameObject.activeSelf));
            Run("click Toggle Group/Toggle-Total");

            // Three slots on level 1; a fourth card is refused.
            Run("click Content/TrapCard2[0]/Background", "click Content/TrapCard2[1]/Background", "click Content/TrapCard2[2]/Background", "click Content/TrapCard2[3]/Background");
            Assert.Equal(3, Commands.FindObject("BottomBar/TrapSlots").GetComponentsInChildren<TrapCard>().Length);
            Assert.False(content.GetChild(3).Find("Image-Selected").gameObject.activeSelf);
            Run("click TrapSelectingView/Button-Start", "wait 0.5");
            Assert.Equal(3, Commands.FindObject("BottomBar/TrapCreateBar").GetComponentsInChildren<TrapCard>().Length);
        }

        [Fact]
        public void ACardPlacesItsTrapWhereThePointerPutsItOnlyOnAFreeCellItCanPay()
        {
            using TestScene scene = Level();
            Run("click TrapCreateBar/TrapCard[1]/Background");
            Assert.Equal(0.3f, Time.timeScale, 3);
            TrapBase spike = Object.FindObjectOfType<Spike>();
            Assert.Equal(Cell(2, 6), spike.transform.position);

            // A wall cell is refused; a road cell takes it, for its price.
            Run("mouse 960 554", "press left", "release left", "click TrapControl/Button-Confirm", "wait 0.5");
            Assert.True(Commands.FindObject("TrapControl").activeSelf);
            Assert.Equal(300, Coins());
            Run("mouse 960 465", "press left", "release left", "click TrapControl/Button-Confirm", "wait 0.5");
            Assert.Equal(Cell(2, 3), spike.transform.position);
            Assert.Equal(250, Coins());
            Assert.Same(spike, TrapManager.Instance.TrapMap[2, 3].GroundTrap);
            Assert.Equal("5/6", Commands.FindObject("TrapCreateBar/TrapCard[1]/Background/Limit/Text (TMP)").GetComponent<TextMeshProUGUI>().text);
            Assert.Contains(Object.FindObjectsOfType<EffectBase>(), e => e.name.StartsWith("TrapPlace"));
            Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name.StartsWith("Placement"));
            Assert.Equal(1f, Time.timeScale);

            // Dragged from its card, the fist stands where the pointer lets go; turned to the road it
            // is placed in the wall.
            Run("drag TrapCreateBar/TrapCard[0]/Background 960 554", "click TrapControl/Button-RotateLeft", "click TrapControl/Button-Confirm", "wait 0.5");
            Assert.Equal(190, Coins());
            Assert.IsType<Fist>(TrapManager.Instance.TrapMap[2, 6].WallTrap[Tile.GetWallDiractionIndex(Vector3.left)]);

            // Cancel takes a new trap away; Confirm refuses it once the coins fall short.
            Run("click TrapCreateBar/TrapCard[1]/Background", "click TrapControl/Button-Cancel", "wait 0.5");
            Assert.Equal(2, Object.FindObjectsOfType<TrapBase>().Length);
            Run("click TrapCreateBar/TrapCard[1]/Background", "mouse 960 432", "press left", "release left");
            LevelManager.Instance.Logic.DecreaseCoin(150);
            Run("click TrapControl/Button-Confirm", "wait 0.5");
            Assert.Equal(40, Coins());
            Assert.Null(TrapManager.Instance.TrapMap[2, 2].GroundTrap);
        }

        [Fact]
        public void APlacedTrapUpgradesMovesWithACoolDownTogglesAutoAttackAndSells()
        {
            using TestScene scene = Level();
            Run("click TrapCreateBar/TrapCard[1]/Background", "mouse 960 465", "press left", "release left", "click TrapControl/Button-Confirm", "wait 0.5");
            Run("mouse 960 465", "press left", "release left", "wait 0.5");
            Assert.Equal("50", Text("TrapOperationView/Button-Upgrade/PriceTag/Text (TMP)-Price"));
            Assert.Equal("30", Text("TrapOperationView/Button-Sell/PriceTag/Text (TMP)-Price"));
            Assert.Equal("90", Text("TrapUpgradeInfoView/Background/BaseInfo/TrapInfoDetailView/Group/Datas/Text (TMP)-Level2"));
            Run("click TrapOperationView/Button-AutoAttack");
            Assert.Equal(new Color(1f, 224f / 255f, 101f / 255f), Commands.FindObject("Button-AutoAttack/Image").GetComponent<Image>().color);

            Run("click TrapOperationView/Button-Upgrade", "wait 0.5");
            TrapBase spike = Object.FindObjectOfType<TrapBase>();
            Assert.Equal(101, spike.Info.BaseInfo.ID);
            Assert.True(spike.IsAutoAttack);
            Assert.Equal(Cell(2, 3), spike.transform.position);
            Assert.Equal(200, Coins());

            Run("mouse 960 465", "press left", "release left", "wait 0.2", "click TrapOperationView/Button-Move");
            Run("mouse 960 497", "press left", "release left", "click TrapControl/Button-Confirm", "wait 0.2");
            Assert.Equal(Cell(2, 4), spike.transform.position);
            Assert.Same(spike, TrapManager.Instance.TrapMap[2, 4].GroundTrap);
            Assert.Null(TrapManager.Instance.TrapMap[2, 3].GroundTrap);
            Run("mouse 960 497", "press left", "release left", "wait 0.2");
            Assert.False(Commands.FindObject("TrapOperationView/Button-Move").GetComponent<Button>().interactable);
            Assert.Equal("1s", Text("Button-Move/Text (TMP)-CD"));
            // Level 2 is the last: no upgrade is offered.
            Assert.False(Object.FindObjectOfType<TrapOperationView>().transform.Find("Button-Upgrade").gameObject.activeSelf);

            Run("click TrapOperationView/Button-Sell", "wait 0.5");
            Assert.Equal(260, Coins());
            Assert.Empty(Object.FindObjectsOfType<TrapBase>());
            Assert.Null(TrapManager.Instance.TrapMap[2, 4].GroundTrap);
        }

        [Fact]
        public void TakingACardWhileMovingATrapPutsTheMovedTrapBack()
        {
            using TestScene scene = Level();
            Run("click TrapCreateBar/TrapCard[1]/Background", "mouse 960 465", "press left", "release left", "click TrapControl/Button-Confirm", "wait 0.5");
            TrapBase spike = Object.FindObjectOfType<TrapBase>();
            Run("click TrapCreateBar/TrapCard[1]/Background", "mouse 960 526", "press left", "release left", "click TrapControl/Button-Confirm", "wait 0.5");
            // The first spike is moved, not the one placed last; a card is taken before the move ends.
            Run("mouse 960 465", "press left", "release left", "wait 0.2", "click TrapOperationView/Button-Move");
            Run("mouse 960 497", "press left", "release left", "click TrapCreateBar/TrapCard[1]/Background", "wait 0.2");
            Assert.False(spike.IsMoving);
            Assert.Equal(Cell(2, 3), spike.transform.position);
            Assert.Same(spike, TrapManager.Instance.TrapMap[2, 3].GroundTrap);
        }

        [Fact]
        public void UpgradeCostsTheDifferenceSaleRefundsAShareAndEveryRemovedTrapGivesItsPlacementBack()
        {
            using TestScene scene = Level();
            TrapBase spike = Place(1, 2, 3);
            TrapOperationVM vm = new GameObject().AddComponent<TrapOperationVM>();
            vm.UpdateInfo(spike);
            Assert.Equal((50, 30, true), (vm.UpgradePrice.Value, vm.SellPrice.Value, vm.HasNextLevel));
            Assert.Equal(5, TrapManager.Instance.GetTrapRemainder(1));

            // The upgrade takes the difference and gives the level-1 placement back.
            spike.Upgrade(vm.UpgradePrice.Value);
            Engine.Run(0.5f);
            TrapBase upgraded = TrapManager.Instance.TrapMap[2, 3].GroundTrap;
            vm.UpdateInfo(upgraded);
            Assert.Equal((0, 60, false), (vm.UpgradePrice.Value, vm.SellPrice.Value, vm.HasNextLevel));
            Assert.Equal((250, 6), (Coins(), TrapManager.Instance.GetTrapRemainder(1)));

            // A trap the enemies destroy gives its placement back, as a sold one does.
            TrapBase other = Place(1, 2, 4);
            other.DestroyTrap(false);
            TrapBase third = Place(1, 2, 5);
            third.Sell(30);
            Engine.Run(0.5f);
            Assert.Equal(6, TrapManager.Instance.GetTrapRemainder(1));
            Assert.Equal(280, Coins());
        }

        [Fact]
        public void ATrapNeedsFreeRoadAndAWallTrapAWallFacingTheRoad()
        {
            using TestScene scene = Level();
            Assert.True(Valid(1, 2, 3, 0));
            Assert.False(Valid(1, 2, 6, 0));
            Assert.True(Valid(3, 2, 6, -90));
            Assert.False(Valid(3, 0, 6, 0));
            Assert.False(Valid(3, 2, 3, 0));
            Place(1, 2, 3);
            Place(3, 2, 6, -90);
            Assert.False(Valid(1, 2, 3, 0));
            Assert.False(Valid(3, 2, 6, -90));
            // Another face of the same wall is still free.
            Assert.True(Valid(3, 2, 6, 180));
        }

        [Fact]
        public void HitsOfTwoTrapsInARowMakeACombo()
        {
            using TestScene scene = Level();
            // Out of the kids' way, the traps hit only when told to.
            TrapBase spike = Place(1, 1, 1);
            TrapBase fist = Place(3, 0, 1, 180);
            EnemyController kid = Spawn();
            ComboCalculator combo = kid.GetComponent<ComboCalculator>();
            kid.GetDamage(1f, spike);
            Assert.Equal(1, combo.BuffCount);
            Engine.Run(0.6f);
            kid.GetDamage(1f, spike);
            Assert.Equal(1, combo.BuffCount);
            kid.GetDamage(1f, fist);
            Assert.Equal(2, combo.BuffCount);
            Engine.Run(0.2f);
            ComboView view = Object.FindObjectOfType<ComboView>();
            Assert.True(view.IsActived);
            Assert.Equal("hit_2", view.transform.Find("Combo/Count/NumGroup/Image").GetComponent<Image>().sprite.name);

            // A kill in a combo of 2 pays the reward and one combo buff, and scores the combo.
            kid.GetDamage(1000f, spike);
            Assert.Equal((300 + 10 + 5, 100), (Coins(), GlobalInfos.Get<int>(LevelLogicAttribute.Score)));

            // Hits further apart than the combo time start again.
            EnemyController next = Spawn();
            next.GetDamage(1f, spike);
            Engine.Run(3.5f);
            next.GetDamage(1f, fist);
            Assert.Equal(1, next.GetComponent<ComboCalculator>().BuffCount);

            // Each of its combos shows a view, which closes when the combo runs out.
            for (int i = 0; i < 2; i++)
            {
                Engine.Run(3.5f);
                Assert.DoesNotContain(Object.FindObjectsOfType<ComboView>(), v => v.IsActived);
                next.GetDamage(1f, spike);
                next.GetDamage(1f, fist);
                Engine.Run(0.2f);
                Assert.Contains(Object.FindObjectsOfType<ComboView>(), v => v.IsActived);
            }
        }

        [Fact]
        public void TrapsKillTheFirstWaveForTheirReward()
        {
            using TestScene scene = Level();
            foreach (string line in new[] { "465", "497", "526" })
            {
                Run("click TrapCreateBar/TrapCard[1]/Background", "mouse 960 " + line, "press left", "release left", "click TrapControl/Button-Confirm", "wait 0.5");
            }
            Run("click TrapCreateBar/TrapCard[0]/Background", "mouse 960 554", "press left", "release left", "click TrapControl/Button-RotateLeft", "click TrapControl/Button-Confirm", "wait 0.5");
            Assert.Equal(90, Coins());
            Run("click PreparationView/Button-Start", "wait 10");

            // Round 1's four kids of Easy die on the traps for 10 coins each before any eats a candy.
            Assert.True(Until(() => Coins() >= 130, 30f));
            Assert.Equal(10, GlobalInfos.Get<int>(LevelLogicAttribute.CurrentHp));

        }

        [Fact]
        public void DamageTrapsHitOnceAPassKeepHittingOrBlowUp()
        {
            Assert.Equal(50f, Watch(1, 2, 3, 0, k => k.transform.position.x > 4f).CurrHP);
            EnemyController sawn = Watch(24, 2, 6, -90, k => k.CurrHP < 100f);
            Engine.Run(1f);
            Assert.InRange(sawn.CurrHP, 65f, 85f);
            using (TestScene scene = Level())
            {
                TrapBase box = Place(17, 2, 3);
                EnemyController kid = Spawn();
                Engine.Run(5f);
                Assert.Equal(40f, kid.CurrHP);
                Assert.True(box == null);
            }
        }

        [Fact]
        public void ControlTrapsStunNetLockGrabFrightenAndSendBack()
        {
            Watch(6, 2, 6, -90, k => Board(k).Get<float>("dizzyDuration") > 0f);
            using (TestScene scene = Level())
            {
                // The gravity net catches the kid by its box, which stands 1.5 high while caught;
                // a kid killed while caught is let go like the others.
                Place(10, 2, 3);
                EnemyController caught = Spawn();
                Assert.True(Until(() => caught.GetComponent<BoxCollider>().size.y == 1.5f));
                caught.GetDamage(10000f);
                Engine.Run(4f);
                Assert.DoesNotContain(scene.Log, l => l.StartsWith("Exception"));
            }
            EnemyController locked = Watch(22, 2, 3, 0, k => Board(k).Get<bool>("isLocked"));
            Assert.IsType<TrapCilp>(locked.transform.parent.GetComponent<TrapBase>());
            // The grapple holds the kid up at its hand, in front of the wall.
            Watch(15, 2, 6, -90, k => k.transform.position.y > 0.3f && Mathf.Abs(k.transform.position.x - 5.7f) < 0.05f);
            using (TestScene scene = Level())
            {
                Place(11, 2, 3);
                EnemyController kid = Spawn();
                // A frightened kid slows down and runs to a cell picked near it, away from the box.
                Assert.True(Until(() => Board(kid)["fearBuffTime"] != null));
                Engine.Run(0.2f);
                Assert.Equal(0.5f, kid.SpeedFactor, 3);
                Assert.DoesNotContain(scene.Log, l => l.StartsWith("Exception"));
            }
            EnemyController sentBack = Watch(19, 2, 3, 0, k => Board(k)["backTime"] != null);
            float at = sentBack.transform.position.x;
            Engine.Run(1.5f);
            Assert.True(sentBack.transform.position.x < at - 0.5f);
        }

        [Fact]
        public void DisplacementTrapsPushThrowShiftSlowAndSteal()
        {
            EnemyController pushed = Watch(3, 2, 6, -90, k => k.CurrHP < 100f);
            float x = pushed.transform.position.x;
            Engine.Run(0.5f);
            Assert.True(pushed.transform.position.x < x - 0.5f);
            EnemyController thrown = Watch(5, 2, 3, 0, k => k.transform.position.y > 0.5f);
            Assert.True(thrown.transform.position.z > -2.5f);
            // The gear turns the kid round its edge, off its row.
            Watch(13, 2, 3, 0, k => k.CurrHP < 100f && Mathf.Abs(k.transform.position.z + 2.5f) > 0.3f);
            Watch(14, 2, 6, -90, k => Coins() > 300);
            Assert.Equal(310, Coins());
            // The fan's wind against them halves the kids' speed.
            EnemyController slowed = Watch(9, 2, 6, -90, k => Board(k)["windVelocity"] != null);
            float from = slowed.transform.position.x;
            Engine.Run(1f);
            Assert.InRange(slowed.transform.position.x - from, 0.3f, 0.8f);
        }

        [Fact]
        public void ElementTrapsBurnPoisonAndShockThroughTheKidsMaterial()
        {
            EnemyController burnt = Watch(8, 2, 3, 0, k => Board(k)["burningMoment"] != null);
            Assert.True(burnt.GetComponentInChildren<MaterialContainer>().Material is ICombustible { IsBurned: true });
            Watch(4, 2, 3, 0, k => Board(k)["poisonTime"] != null);
            Assert.Equal(2f, Board(Watch(18, 2, 3, 0, k => Board(k)["ElectricDuration"] != null)).Get<float>("ElectricDuration"));
            using (TestScene gridScene = Level())
            {
                // The power grid's first sweep leaves the forward point for the backward one.
                TrapBase grid = Place(18, 2, 3);
                Engine.Run(1.2f);
                Assert.True(grid.transform.Find("AttackArea").localPosition.z < 0f);
            }

            // Wind blowing through the vent's fire carries it off as a fire cloud.
            using TestScene scene = Level();
            Place(8, 2, 5);
            Place(9, 2, 6, -90);
            Spawn();
            Assert.True(Until(() => Object.FindObjectOfType<ElementCloud>() != null));
        }

        [Fact]
        public void ProjectileTrapsShootBoltsDartsShellsAndLightning()
        {
            using (TestScene scene = Level())
            {
                Place(7, 2, 6, -90);
                EnemyController kid = Spawn();
                // The pooled bolt hits the same kid again on its next shot.
                Assert.True(Until(() => kid.CurrHP <= 40f, 8f));
                Assert.True(Object.FindObjectsOfType<CrossBow>(true).Length == 1);
            }
            Assert.True(Watch(2, 2, 6, -90, k => k.CurrHP <= 80f).CurrHP > 0f);
            Assert.Equal(70f, Watch(21, 2, 3, 0, k => k.CurrHP < 100f).CurrHP);
            using (TestScene scene = Level())
            {
                // The fort's shell bursts where the first kid was, and the crater hits the kid behind.
                Place(12, 2, 3);
                EnemyController first = Spawn();
                Engine.Run(2f);
                EnemyController second = Spawn();
                Assert.True(Until(() => second.CurrHP == 60f, 5f));
                Assert.Equal(100f, first.CurrHP);
            }
        }

        /// <summary>Level 1 on Easy (kids of 100 HP), its kids already met, with the fist and the spikes chosen; the waves wait.</summary>
        private static TestScene Level()
        {
            TestScene scene = new TestScene("game");
            // The fans' static list is emptied when a level is left, which a test's scene does not do.
            Fan.TrapQueue.Clear();
            DataArchive.Instance.DataStorage.EnemyRecord.AddRange(new[] { 1, 2 });
            Run("click LevelSelector/Level1", "click Background/Button-StartLevel", "wait 2",
                "click Content/TrapCard2[0]/Background", "click Content/TrapCard2[1]/Background", "click TrapSelectingView/Button-Start", "wait 0.5");
            return scene;
        }

        /// <summary>Places the trap on the cell, turned by the angle, as Confirm does.</summary>
        private static TrapBase Place(int id, int row, int column, float angle = 0f)
        {
            TrapBase trap = TrapManager.Instance.GetTrap(id).GetComponent<TrapBase>();
            trap.transform.SetPositionAndRotation(Cell(row, column), Quaternion.Euler(0f, angle, 0f));
            Assert.True(trap.CheckValid());
            trap.Place();
            Engine.Run(0.5f);
            return trap;
        }

        private static bool Valid(int id, int row, int column, float angle)
        {
            TrapBase trap = TrapManager.Instance.GetTrap(id).GetComponent<TrapBase>();
            trap.transform.SetPositionAndRotation(Cell(row, column), Quaternion.Euler(0f, angle, 0f));
            bool valid = trap.CheckValid();
            Object.DestroyImmediate(trap.gameObject);
            return valid;
        }

        /// <summary>A kid from the born cell to the goal, once it walks.</summary>
        private static EnemyController Spawn()
        {
            EnemyGenerator.Instance.Generate(1, new Vector2Int(2, 0), new Vector2Int(2, 11));
            Engine.Run(1f);
            return EnemyGenerator.Instance.EnemyList.Last();
        }

        /// <summary>On a level of its own, one trap and one kid, run until seen says so (within 15 s).</summary>
        private static EnemyController Watch(int id, int row, int column, float angle, Func<EnemyController, bool> seen)
        {
            using TestScene scene = Level();
            Place(id, row, column, angle);
            EnemyController kid = Spawn();
            Assert.True(Until(() => seen(kid)));
            Assert.DoesNotContain(scene.Log, l => l.StartsWith("Exception"));
            return kid;
        }

        private static bool Until(Func<bool> done, float seconds = 15f)
        {
            for (float t = 0f; t < seconds; t += 0.1f)
            {
                if (done())
                {
                    return true;
                }
                Engine.Run(0.1f);
            }
            return done();
        }

        private static BT.Blackboard Board(EnemyController enemy)
        {
            return ((BT.BehaviorTree)typeof(EnemyController).GetField("behaviorTree", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy)).blackboard;
        }

        private static Vector3 Cell(int row, int column)
        {
            return TerrainManager.Instance.GridIndex2Position(new Vector2Int(row, column));
        }

        private static int Coins()
        {
            return GlobalInfos.Get<int>(LevelLogicAttribute.Coins);
        }

        private static string Text(string path)
        {
            return Commands.FindObject(path).GetComponent<TextMeshProUGUI>().text;
        }

        private static void Run(params string[] lines)
        {
            Commands commands = new Commands();
            foreach (string line in lines)
            {
                Assert.True(commands.Run(line));
            }
        }
    }
}
