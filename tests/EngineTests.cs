using System.Collections;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The stand-in's player loop and Instantiate, which every scene rests on.</summary>
    public class EngineTests
    {
        public EngineTests()
        {
            Engine.Reset();
        }

        private class Recorder : MonoBehaviour
        {
            public static readonly List<string> Log = new List<string>();
            public Recorder other;
            public GameObject child;

            private void Awake() => Log.Add("Awake");
            private void OnEnable() => Log.Add("OnEnable");
            private void Start() => Log.Add("Start");
            private void FixedUpdate() => Log.Add("FixedUpdate");
            private void Update() => Log.Add("Update");
            private void LateUpdate() => Log.Add("LateUpdate");
            private void OnDisable() => Log.Add("OnDisable");
            private void OnDestroy() => Log.Add("OnDestroy");
        }

        [Fact]
        public void LifecycleRunsInEngineOrderAndDestroyWaitsForTheFrameEnd()
        {
            Recorder.Log.Clear();
            GameObject go = new GameObject("r");
            Recorder r = go.AddComponent<Recorder>();
            Assert.Equal(new[] { "Awake", "OnEnable" }, Recorder.Log);

            Engine.Step();
            Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate" }, Recorder.Log);
            Engine.Step();
            Assert.Equal(new[] { "FixedUpdate", "Update", "LateUpdate" }, Recorder.Log.GetRange(5, 3));

            Recorder.Log.Clear();
            go.SetActive(false);
            Engine.Step();
            Assert.Equal(new[] { "OnDisable" }, Recorder.Log);

            go.SetActive(true);
            Recorder.Log.Clear();
            Object.Destroy(go);
            Assert.True(go != null);
            Engine.Step();
            Assert.Contains("OnDestroy", Recorder.Log);
            Assert.True(go == null);
            Assert.True(r == null);
        }

        private class Routines : MonoBehaviour
        {
            public readonly List<string> Log = new List<string>();

            public IEnumerator Outer()
            {
                Log.Add("outer start");
                yield return Inner();
                Log.Add("outer after inner");
                yield return new WaitForSeconds(0.5f);
                Log.Add("outer after wait " + Time.time.ToString("0.00"));
            }

            private IEnumerator Inner()
            {
                Log.Add("inner start");
                yield return null;
                Log.Add("inner end");
            }
        }

        [Fact]
        public void CoroutinesRunNestedRoutinesInlineAndWaitOnScaledTime()
        {
            Routines r = new GameObject("c").AddComponent<Routines>();
            r.StartCoroutine(r.Outer());
            Assert.Equal(new[] { "outer start", "inner start" }, r.Log);
            Engine.Step();
            Assert.Equal(new[] { "outer start", "inner start", "inner end", "outer after inner" }, r.Log);
            Time.timeScale = 0.5f;
            Engine.Run(0.5f);
            Assert.Equal(4, r.Log.Count);
            Engine.Run(0.6f);
            Assert.Equal(5, r.Log.Count);

            Routines stopped = new GameObject("s").AddComponent<Routines>();
            stopped.StartCoroutine(stopped.Outer());
            stopped.gameObject.SetActive(false);
            Engine.Run(1f);
            Assert.Equal(2, stopped.Log.Count);
        }

        [Fact]
        public void InstantiateClonesTheTreeAndPointsInnerReferencesIntoTheClone()
        {
            GameObject root = new GameObject("root");
            GameObject child = new GameObject("child");
            child.transform.SetParent(root.transform);
            child.transform.localPosition = new Vector3(1, 2, 3);
            Recorder a = root.AddComponent<Recorder>();
            Recorder b = child.AddComponent<Recorder>();
            Recorder outside = new GameObject("outside").AddComponent<Recorder>();
            a.other = b;
            a.child = child;
            b.other = outside;

            Recorder clone = Object.Instantiate(a);

            Assert.NotSame(a, clone);
            Assert.Equal("root(Clone)", clone.name);
            Transform cloneChild = clone.transform.Find("child");
            Assert.NotNull(cloneChild);
            Assert.Same(cloneChild.gameObject, clone.child);
            Assert.Same(cloneChild.GetComponent<Recorder>(), clone.other);
            Assert.Same(outside, clone.other.other);
            Assert.Equal(new Vector3(1, 2, 3), cloneChild.localPosition);
        }
    }
}
