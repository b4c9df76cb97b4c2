using EasyTweener;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Tweens reach their end value at their duration and complete once; a paused sequence holds its inserted tweens; named curves come from the asset.</summary>
    public class TweenTests
    {
        [Fact]
        public void ATweenReachesItsEndValueAtItsDurationAndCompletesOnce()
        {
            using TestScene scene = new TestScene();
            Transform mover = new GameObject("Mover").transform;
            int completed = 0;
            mover.DoTranslate(new Vector3(3f, 0f, 0f), 0.5f, TweenMode.Normal, () => completed++);

            Engine.Run(0.25f);
            Assert.InRange(mover.position.x, 1.4f, 1.6f);
            Assert.Equal(0, completed);

            Engine.Run(0.25f);
            Assert.Equal(new Vector3(3f, 0f, 0f), mover.position);
            Assert.Equal(1, completed);

            Engine.Run(0.5f);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void APausedSequenceHoldsItsStartedInsertedTweenUntilItContinues()
        {
            using TestScene scene = new TestScene();
            Transform mover = new GameObject("Mover").transform;
            Transform later = new GameObject("Later").transform;
            TweenSequence sequence = EasyTween.Instance.Sequence()
                .Wait(2f)
                .Insert(0.25f, mover.DoTranslate(new Vector3(3f, 0f, 0f), 0.5f, TweenMode.Normal))
                .Insert(1.5f, later.DoTranslate(new Vector3(3f, 0f, 0f), 0.5f, TweenMode.Normal))
                .Play();

            Engine.Run(0.5f);
            sequence.Pause();
            float x = mover.position.x;
            Engine.Run(0.5f);
            Assert.InRange(x, 1f, 2f);
            Assert.Equal(x, mover.position.x);

            // The one not started yet waits for its turn.
            sequence.Continue();
            Engine.Run(0.5f);
            Assert.Equal(new Vector3(3f, 0f, 0f), mover.position);
            Assert.Equal(Vector3.zero, later.position);
        }

        [Fact]
        public void ANamedCurveFromTheAssetShapesTheTween()
        {
            using TestScene scene = new TestScene();
            Transform mover = new GameObject("Mover").transform;
            float highest = 0f;
            mover.DoScale(new Vector3(2f, 2f, 2f), 0.5f, TweenMode.Custom).SetCustomCurve("Resilience");

            for (int frame = 0; frame < 30; frame++)
            {
                Engine.Step();
                highest = Mathf.Max(highest, mover.localScale.x);
            }

            // Resilience overshoots the end value before it settles on it; a missing curve would
            // fall back to a straight line.
            Assert.True(highest > 2.05f, "highest scale " + highest);
            Assert.Equal(new Vector3(2f, 2f, 2f), mover.localScale);
            Assert.DoesNotContain(scene.Log, line => line.Contains("EasyTween"));
        }
    }

    /// <summary>TimeManager's timers fire after their time on the game's scaled time.</summary>
    public class TimerTests
    {
        [Fact]
        public void ATimerFiresOnceAfterItsTime()
        {
            using TestScene scene = new TestScene();
            int fired = 0;
            TimeManager.Instance.AddTimer(1f, _ => fired++);

            Engine.Run(0.95f);
            Assert.Equal(0, fired);

            Engine.Run(0.05f);
            Assert.Equal(1, fired);

            Engine.Run(1f);
            Assert.Equal(1, fired);
        }
    }
}
