using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The stand-in's physics queries, trigger messages and camera projection.</summary>
    public class PhysicsTests
    {
        private static BoxCollider Box(string name, Vector3 position, string layer)
        {
            GameObject go = new GameObject(name);
            go.layer = LayerMask.NameToLayer(layer);
            go.transform.position = position;
            return go.AddComponent<BoxCollider>();
        }

        [Fact]
        public void RaycastHitsTheNearestColliderOnTheMaskOnly()
        {
            using TestScene scene = new TestScene();
            Box("wall", new Vector3(0f, 0f, 2f), "Wall");
            BoxCollider ground = Box("ground", new Vector3(0f, 0f, 6f), "Terrain");
            ground.transform.localScale = new Vector3(1f, 1f, 2f);
            Box("behind", new Vector3(0f, 0f, 9f), "Terrain");

            bool hit = Physics.Raycast(new Ray(new Vector3(0.2f, 0.1f, 0f), Vector3.forward), out RaycastHit info, 100f, 1 << LayerMask.NameToLayer("Terrain"));

            Assert.True(hit);
            Assert.Same(ground, info.collider);
            Assert.Equal(5f, info.distance, 3);
            Assert.True(info.point == new Vector3(0.2f, 0.1f, 5f), "point " + info.point);
            Assert.True(info.normal == Vector3.back, "normal " + info.normal);
            Assert.False(Physics.Raycast(new Ray(Vector3.zero, Vector3.forward), out info, 4f, 1 << LayerMask.NameToLayer("Terrain")));
        }

        private class Mover : MonoBehaviour
        {
            public readonly List<string> Log = new List<string>();
            public Vector3 step;

            private void FixedUpdate() => transform.position += step;
            private void OnTriggerEnter(Collider other) => Add("enter", other);
            private void OnTriggerStay(Collider other) => Add("stay", other);
            private void OnTriggerExit(Collider other) => Add("exit", other);
            private void Add(string message, Collider other) => Log.Add(message + " " + other.name + " " + transform.position.x.ToString(CultureInfo.InvariantCulture));
        }

        [Fact]
        public void TriggerEntersStaysAndExitsAsABodyMovesThroughItAtEachFixedStep()
        {
            using TestScene scene = new TestScene();
            BoxCollider trigger = Box("trap", Vector3.zero, "Default");
            trigger.isTrigger = true;
            Mover trap = trigger.gameObject.AddComponent<Mover>();
            GameObject body = new GameObject("enemy");
            body.transform.position = new Vector3(-2.5f, 0f, 0f);
            body.AddComponent<SphereCollider>().radius = 0.25f;
            body.AddComponent<Rigidbody>().isKinematic = true;
            Mover enemy = body.AddComponent<Mover>();
            enemy.step = new Vector3(0.5f, 0f, 0f);

            Engine.Run(0.5f);

            Assert.Equal(new[] { "enter trap -0.5", "stay trap 0", "stay trap 0.5", "exit trap 1" }, enemy.Log);
            Assert.Equal(new[] { "enter enemy 0", "stay enemy 0", "stay enemy 0", "exit enemy 0" }, trap.Log);
        }

        [Fact]
        public void ScreenPointOfAWorldPointLiesOnTheRayThroughIt()
        {
            using TestScene scene = new TestScene();
            Camera camera = new GameObject("camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(1f, 8f, -10f);
            camera.transform.rotation = Quaternion.Euler(30f, 20f, 0f);
            Vector3 topMiddle = camera.transform.TransformPoint(0f, 4f * Mathf.Tan(30f * Mathf.Deg2Rad), 4f);
            Assert.True((camera.WorldToScreenPoint(topMiddle) - new Vector3(960f, 1080f, 4f)).magnitude < 0.01f);
            Vector3 point = new Vector3(2f, 1f, 3f);
            foreach (bool orthographic in new[] { false, true })
            {
                camera.orthographic = orthographic;

                Vector3 screen = camera.WorldToScreenPoint(point);
                Ray ray = camera.ScreenPointToRay(screen);

                Assert.InRange(screen.x, 0f, Screen.width);
                Assert.InRange(screen.y, 0f, Screen.height);
                Assert.Equal(Vector3.Dot(point - camera.transform.position, camera.transform.forward), screen.z, 3);
                Assert.True(Vector3.Cross(ray.direction, point - ray.origin).magnitude < 1e-3f);
            }
        }
    }
}
