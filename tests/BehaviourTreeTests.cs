using System;
using System.Collections.Generic;
using BT;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>How the behaviour tree ticks its nodes: order, RUNNING, Initialize and branches.</summary>
    public class BehaviourTreeTests
    {
        /// <summary>A node that writes its initializations and ticks to a log and answers from a list, the last answer repeating.</summary>
        private class Scripted : BT.Node
        {
            private readonly string name;
            private readonly List<string> log;
            private readonly Status[] answers;
            /// <summary>
            /// Counts Execute calls over the node's whole life and is never reset by Initialize, so
            /// answers carry on across restarts: b with R, R, F, S answers F on its third tick and
            /// S on its fourth, though it was initialized again in between.
            /// </summary>
            private int ticks;

            public Scripted(string name, List<string> log, params Status[] answers)
            {
                this.name = name;
                this.log = log;
                this.answers = answers;
            }

            protected override void Initialize()
            {
                log.Add(name + ".init");
            }

            protected override Status Execute()
            {
                log.Add(name);
                // Math.Min holds the index at the last answer once ticks runs past the list, so
                // Scripted("x", log, S) answers S on every tick; an empty list makes the index -1,
                // and the array access throws.
                return answers[Math.Min(ticks++, answers.Length - 1)];
            }
        }

        private class Gate : Branch
        {
            private readonly Func<bool> condition;

            public Gate(Func<bool> condition, BT.Node child) : base(child)
            {
                this.condition = condition;
            }

            /// <summary>
            /// The condition is a delegate read at each tick, so a test can flip the captured flag
            /// between ticks.
            /// </summary>
            protected override bool Condition() => condition();
        }

        /// <summary>
        /// Short names that keep the expected statuses in the asserts readable.
        /// </summary>
        private static readonly BT.Node.Status S = BT.Node.Status.SUCCESS;
        private static readonly BT.Node.Status F = BT.Node.Status.FAILURE;
        private static readonly BT.Node.Status R = BT.Node.Status.RUNNING;

        /// <summary>Ticks node once inside a probe tree and tells what it answered.</summary>
        private static BT.Node.Status Answer(BT.Node node)
        {
            // This log holds only the two marker nodes; the node under test writes to its own log,
            // if any.
            List<string> log = new List<string>();
            new BehaviorTree(new GameObject("owner"), new Selector(
                new Sequence(node, new Scripted("succeeded", log, S)),
                new Scripted("failed", log, S))).Update();
            // Success of node lets the sequence go on to "succeeded". Failure fails the sequence,
            // so the selector tries "failed". RUNNING holds both the sequence and the selector, so
            // neither marker ticks and the answer is R.
            return log.Contains("succeeded") ? S : log.Contains("failed") ? F : R;
        }

        private static List<string> Ticked(List<string> log)
        {
            // Drops the ".init" entries, so order checks see only ticks.
            return log.FindAll(entry => !entry.EndsWith(".init"));
        }

        [Fact]
        public void ASequenceStopsAtTheFirstChildThatFailsAndSucceedsWhenAllDo()
        {
            using TestScene scene = new TestScene();
            List<string> log = new List<string>();
            Assert.Equal(F, Answer(new Sequence(new Scripted("a", log, S), new Scripted("b", log, F), new Scripted("c", log, S))));
            // c is never ticked once b fails. d and e go into the same log afterwards, but only
            // the answer is checked for them.
            Assert.Equal(new[] { "a", "b" }, Ticked(log));
            Assert.Equal(S, Answer(new Sequence(new Scripted("d", log, S), new Scripted("e", log, S))));
        }

        [Fact]
        public void ASelectorStopsAtTheFirstChildThatSucceedsAndFailsWhenAllDo()
        {
            using TestScene scene = new TestScene();
            List<string> log = new List<string>();
            Assert.Equal(S, Answer(new Selector(new Scripted("a", log, F), new Scripted("b", log, S), new Scripted("c", log, S))));
            Assert.Equal(new[] { "a", "b" }, Ticked(log));
            Assert.Equal(F, Answer(new Selector(new Scripted("d", log, F), new Scripted("e", log, F))));
        }

        [Fact]
        public void AParallelOfOneAndMinusOneTicksAllAndSucceedsOnOneSuccessFailsOnlyWhenAllFail()
        {
            using TestScene scene = new TestScene();
            List<string> log = new List<string>();
            // All three children tick although a already succeeded. With d failing and e running
            // the answer is R, and it is F only when f and g both fail.
            Assert.Equal(S, Answer(new Parallel(1, -1, new Scripted("a", log, S), new Scripted("b", log, F), new Scripted("c", log, R))));
            Assert.Equal(new[] { "a", "b", "c" }, Ticked(log));
            Assert.Equal(R, Answer(new Parallel(1, -1, new Scripted("d", log, F), new Scripted("e", log, R))));
            Assert.Equal(F, Answer(new Parallel(1, -1, new Scripted("f", log, F), new Scripted("g", log, F))));
        }

        [Fact]
        public void ARunningNodeResumesWithoutInitializeAndStartsAfreshOnceItHasFinished()
        {
            using TestScene scene = new TestScene();
            List<string> log = new List<string>();
            BehaviorTree tree = new BehaviorTree(new GameObject("owner"),
                new Sequence(new Scripted("a", log, S), new Scripted("b", log, R, R, F, S), new Scripted("c", log, S)));
            for (int i = 0; i < 4; i++)
            {
                tree.Update();
            }
            // The sequence starts from its first child every tick and goes past b only once b
            // succeeds; b answered RUNNING twice, so only its first tick and the one after it
            // failed begin with Initialize.
            Assert.Equal(new[]
            {
                "a.init", "a", "b.init", "b",
                "a.init", "a", "b",
                "a.init", "a", "b",
                "a.init", "a", "b.init", "b", "c.init", "c"
            }, log);
        }

        [Fact]
        public void AlwaysSuccessTurnsFailureIntoSuccessButARunningChildStillHoldsBackTheRest()
        {
            using TestScene scene = new TestScene();
            List<string> log = new List<string>();
            // AlwaysSuccess turns a's F into S but passes b's RUNNING up unchanged, so the
            // wrapping sequence still waits; Inverter likewise maps F to S and leaves R alone.
            Assert.Equal(S, Answer(new AlwaysSuccess(new Scripted("a", log, F))));
            Assert.Equal(R, Answer(new AlwaysSuccess(new Scripted("b", log, R))));
            Assert.Equal(S, Answer(new Inverter(new Scripted("c", log, F))));
            Assert.Equal(R, Answer(new Inverter(new Scripted("d", log, R))));
        }

        [Fact]
        public void ABranchWhoseConditionFailsFailsWithoutTickingItsChild()
        {
            using TestScene scene = new TestScene();
            List<string> log = new List<string>();
            bool open = false;
            Gate branch = new Gate(() => open, new Scripted("child", log, S));
            Assert.Equal(F, Answer(branch));
            // Not even the child's Initialize ran, because the closed branch fails before reaching
            // it.
            Assert.Empty(log);
            open = true;
            Assert.Equal(S, Answer(new Gate(() => open, new Scripted("child", log, S))));
            // Once the condition holds, the child is initialized and ticked once, and its S passes
            // straight up.
            Assert.Equal(new[] { "child.init", "child" }, log);
        }
    }
}
