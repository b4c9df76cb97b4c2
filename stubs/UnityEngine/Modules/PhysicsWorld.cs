// The physics stand-in's world: the live colliders, the casts behind Physics' queries, trigger and
// collision messages at each fixed step and the OnMouse messages from the mouse ray. Not part of
// Unity's API; written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class PhysicsWorld
    {
        /// <summary>How near two colliders count as touching for collision messages (twice the engine's default contact offset).</summary>
        private const double ContactOffset = 0.02;

        /// <summary>How deep two colliders must overlap for trigger messages: colliders that only touch do not.</summary>
        private const double TriggerDepth = 1e-5;

        private static bool hooked;

        internal static void Hook()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            Engine.FixedStepped += SendContactMessages;
            Engine.FrameEnded += SendMouseMessages;
        }

        /// <summary>The enabled colliders on active scene objects, in hierarchy order.</summary>
        internal static List<Collider> LiveColliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject root in Engine.Roots())
            {
                Collect(root.transform, found);
            }
            return found;
        }

        private static void Collect(Transform t, List<Collider> found)
        {
            GameObject go = t.gameObject;
            if (go.destroyed || !go.activeSelf)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is Collider collider && !c.destroyed && collider.enabled)
                {
                    found.Add(collider);
                }
            }
            foreach (Transform child in t.children)
            {
                Collect(child, found);
            }
        }

        // ---- queries ---------------------------------------------------------------------------

        /// <summary>
        /// Sweeps caster along direction up to maxDistance against the live colliders on the layers
        /// of layerMask (triggers included), nearest first. A ray (isRay) misses the colliders it
        /// starts inside; a shape reports those at distance 0 with a zero point, as the engine does.
        /// </summary>
        internal static List<RaycastHit> Cast(ConvexShape caster, Vector3 direction, float maxDistance, int layerMask, bool isRay)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            double length = direction.magnitude;
            if (length < 1e-12 || !(maxDistance >= 0f))
            {
                return hits;
            }
            Vec dir = new Vec(direction) * (1.0 / length);
            Vec half = caster.HalfExtents;
            Vec start = caster.Center;
            foreach (Collider collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || !collider.TryGetShape(out ConvexShape shape))
                {
                    continue;
                }
                Vec lo = shape.Center - shape.HalfExtents - half;
                Vec hi = shape.Center + shape.HalfExtents + half;
                if (!RayMeetsBox(start, dir, maxDistance, lo, hi))
                {
                    continue;
                }
                if (!ConvexShape.Sweep(caster, dir, maxDistance, shape, out double distance, out Vec point, out Vec normal, out bool inside))
                {
                    continue;
                }
                if (inside && isRay)
                {
                    continue;
                }
                hits.Add(new RaycastHit
                {
                    point = inside ? Vector3.zero : point.ToVector3(),
                    normal = normal.ToVector3(),
                    distance = (float)distance,
                    collider = collider
                });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        /// <summary>Whether the ray from start along dir meets the box lo..hi within maxDistance (slab test).</summary>
        private static bool RayMeetsBox(Vec start, Vec dir, double maxDistance, Vec lo, Vec hi)
        {
            double near = 0;
            double far = maxDistance;
            double[] s = { start.x, start.y, start.z };
            double[] d = { dir.x, dir.y, dir.z };
            double[] l = { lo.x, lo.y, lo.z };
            double[] h = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-15)
                {
                    if (s[i] < l[i] - 1e-9 || s[i] > h[i] + 1e-9)
                    {
                        return false;
                    }
                    continue;
                }
                double t0 = (l[i] - s[i]) / d[i];
                double t1 = (h[i] - s[i]) / d[i];
                near = Math.Max(near, Math.Min(t0, t1));
                far = Math.Min(far, Math.Max(t0, t1));
                if (near > far + 1e-9)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Where along the ray it crosses the plane through point with the given normal; false if parallel or behind.</summary>
        internal static bool RayMeetsPlane(Ray ray, Vector3 normal, Vector3 point, out float distance)
        {
            double facing = Vector3.Dot(ray.direction, normal);
            distance = 0f;
            if (Math.Abs(facing) < 1e-9)
            {
                return false;
            }
            distance = (float)(Vector3.Dot(point - ray.origin, normal) / facing);
            return distance >= 0f;
        }

        /// <summary>Copies the hits into results as far as it holds and returns how many were copied.</summary>
        internal static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }
            return count;
        }

        // ---- trigger and collision messages ----------------------------------------------------

        private class Contact
        {
            public Collider a;
            public Collider b;
            public bool trigger;
            public int step;
        }

        private static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        private static int stepCount;

        /// <summary>
        /// After each fixed step: OnTriggerEnter/Stay/Exit for overlapping pairs where one collider
        /// is a trigger, OnCollisionEnter/Stay/Exit for touching solid pairs where one body is
        /// moved by physics (not kinematic); either needs a Rigidbody on one side, and colliders of
        /// one body never meet. A pair ends (Exit) when it parts, or when one side is disabled,
        /// deactivated or destroyed.
        /// </summary>
        private static void SendContactMessages()
        {
            stepCount++;
            List<Collider> colliders = LiveColliders();
            int n = colliders.Count;
            ConvexShape[] shapes = new ConvexShape[n];
            double[] lo = new double[3 * n];
            double[] hi = new double[3 * n];
            bool[] shaped = new bool[n];
            bool[] triggers = new bool[n];
            Rigidbody[] bodies = new Rigidbody[n];
            bool[] moved = new bool[n];
            for (int i = 0; i < n; i++)
            {
                shaped[i] = colliders[i].TryGetShape(out shapes[i]);
                triggers[i] = colliders[i].isTrigger;
                bodies[i] = shaped[i] ? colliders[i].attachedRigidbody : null;
                moved[i] = bodies[i] != null && !bodies[i].isKinematic;
                Vec center = shapes[i].Center;
                Vec half = shapes[i].HalfExtents;
                lo[3 * i] = center.x - half.x;
                lo[3 * i + 1] = center.y - half.y;
                lo[3 * i + 2] = center.z - half.z;
                hi[3 * i] = center.x + half.x;
                hi[3 * i + 1] = center.y + half.y;
                hi[3 * i + 2] = center.z + half.z;
            }
            List<Contact> begun = new List<Contact>();
            List<Contact> staying = new List<Contact>();
            for (int i = 0; i < n; i++)
            {
                if (ReferenceEquals(bodies[i], null))
                {
                    continue;
                }
                for (int j = 0; j < n; j++)
                {
                    if (lo[3 * j] > hi[3 * i] + ContactOffset || hi[3 * j] < lo[3 * i] - ContactOffset
                        || lo[3 * j + 2] > hi[3 * i + 2] + ContactOffset || hi[3 * j + 2] < lo[3 * i + 2] - ContactOffset
                        || j == i || !shaped[j] || (!ReferenceEquals(bodies[j], null) && (j < i || ReferenceEquals(bodies[j], bodies[i]))))
                    {
                        continue;
                    }
                    bool trigger = triggers[i] || triggers[j];
                    if (!trigger && !moved[i] && !moved[j])
                    {
                        continue;
                    }
                    double within = trigger ? -TriggerDepth : ContactOffset;
                    if (lo[3 * j + 1] > hi[3 * i + 1] + within || hi[3 * j + 1] < lo[3 * i + 1] - within
                        || ConvexShape.Gap(shapes[i].Grown(within), shapes[j], out Vec onI, out Vec onJ) > 0)
                    {
                        continue;
                    }
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    var key = a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
                    if (contacts.TryGetValue(key, out Contact contact) && contact.trigger == trigger)
                    {
                        staying.Add(contact);
                    }
                    else
                    {
                        contact = new Contact { a = a, b = b, trigger = trigger };
                        contacts[key] = contact;
                        begun.Add(contact);
                    }
                    contact.step = stepCount;
                }
            }
            List<Contact> ended = new List<Contact>();
            foreach (KeyValuePair<(int, int), Contact> pair in new List<KeyValuePair<(int, int), Contact>>(contacts))
            {
                if (pair.Value.step != stepCount)
                {
                    contacts.Remove(pair.Key);
                    ended.Add(pair.Value);
                }
            }
            foreach (Contact contact in ended)
            {
                Send(contact, "Exit");
            }
            foreach (Contact contact in begun)
            {
                Send(contact, "Enter");
            }
            foreach (Contact contact in staying)
            {
                Send(contact, "Stay");
            }
        }

        /// <summary>OnTrigger{phase}(other) or OnCollision{phase}(Collision) to both sides.</summary>
        private static void Send(Contact contact, string phase)
        {
            string message = (contact.trigger ? "OnTrigger" : "OnCollision") + phase;
            SendTo(contact.a, message, contact.trigger ? (object)contact.b : new Collision(contact.b));
            SendTo(contact.b, message, contact.trigger ? (object)contact.a : new Collision(contact.a));
        }

        /// <summary>
        /// To every behaviour (enabled or not, as the engine does) on the collider's object and, when
        /// its Rigidbody is on another object, on that one too; objects gone or inactive get nothing.
        /// </summary>
        private static void SendTo(Collider collider, string message, object arg)
        {
            if (collider.destroyed || collider.gameObject == null)
            {
                return;
            }
            SendToObject(collider.gameObject, message, arg);
            Rigidbody body = collider.gameObject.activeInHierarchy ? collider.attachedRigidbody : null;
            if (body != null && body.gameObject != collider.gameObject)
            {
                SendToObject(body.gameObject, message, arg);
            }
        }

        private static void SendToObject(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Messages.Send(mb, message, arg);
                }
            }
        }

        // ---- mouse messages --------------------------------------------------------------------

        private static GameObject mouseOver;
        private static GameObject mousePressed;

        /// <summary>
        /// Once a frame: the object under the mouse is the nearest collider (3D, or 2D box) hit by
        /// the ray through the mouse position of the highest-depth camera that hits one, on the
        /// camera's culling layers but not "Ignore Raycast". It gets OnMouseEnter, OnMouseOver and
        /// OnMouseExit as the mouse comes, stays and goes; OnMouseDown when the left button goes
        /// down on it, OnMouseDrag while held, then OnMouseUp and, if released over the same
        /// object, OnMouseUpAsButton.
        /// </summary>
        private static void SendMouseMessages()
        {
            if (mouseOver == null && mousePressed == null && !AnyMouseReceiver())
            {
                return;
            }
            GameObject hit = UnderMouse();
            if (mouseOver != null && mouseOver != hit)
            {
                SendToObject(mouseOver, "OnMouseExit", null);
            }
            if (hit != null)
            {
                SendToObject(hit, hit == mouseOver ? "OnMouseOver" : "OnMouseEnter", null);
            }
            mouseOver = hit;
            if (Input.GetMouseButtonDown(0))
            {
                mousePressed = hit;
                if (hit != null)
                {
                    SendToObject(hit, "OnMouseDown", null);
                }
            }
            else if (Input.GetMouseButton(0) && mousePressed != null)
            {
                SendToObject(mousePressed, "OnMouseDrag", null);
            }
            if (Input.GetMouseButtonUp(0) && mousePressed != null)
            {
                GameObject pressed = mousePressed;
                mousePressed = null;
                SendToObject(pressed, "OnMouseUp", null);
                if (pressed == hit)
                {
                    SendToObject(pressed, "OnMouseUpAsButton", null);
                }
            }
        }

        private static readonly string[] mouseMessages = { "OnMouseEnter", "OnMouseOver", "OnMouseExit", "OnMouseDown", "OnMouseDrag", "OnMouseUp", "OnMouseUpAsButton" };
        private static readonly Dictionary<Type, bool> mouseReceivers = new Dictionary<Type, bool>();

        /// <summary>Whether any object with a collider has a behaviour with a mouse message: without one the mouse ray is spared.</summary>
        private static bool AnyMouseReceiver()
        {
            List<GameObject> objects = new List<GameObject>();
            foreach (Collider collider in LiveColliders())
            {
                objects.Add(collider.gameObject);
            }
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                objects.Add(collider.gameObject);
            }
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    if (!(c is MonoBehaviour))
                    {
                        continue;
                    }
                    Type type = c.GetType();
                    if (!mouseReceivers.TryGetValue(type, out bool receives))
                    {
                        receives = Array.Exists(mouseMessages, m => Messages.Find(type, m, 0) != null);
                        mouseReceivers[type] = receives;
                    }
                    if (receives)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static GameObject UnderMouse()
        {
            List<Camera> cameras = new List<Camera>();
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                if (camera.isActiveAndEnabled && camera.targetTexture == null)
                {
                    cameras.Add(camera);
                }
            }
            cameras.Sort((x, y) => y.depth.CompareTo(x.depth));
            Vector3 mouse = Input.mousePosition;
            foreach (Camera camera in cameras)
            {
                Rect pixels = camera.pixelRect;
                if (!pixels.Contains(new Vector2(mouse.x, mouse.y)))
                {
                    continue;
                }
                Ray ray = camera.ScreenPointToRay(mouse);
                int mask = camera.cullingMask & Physics.DefaultRaycastLayers;
                float distance = camera.farClipPlane - camera.nearClipPlane;
                GameObject found = null;
                if (Physics.Raycast(ray, out RaycastHit hit, distance, mask))
                {
                    found = hit.collider.gameObject;
                    distance = hit.distance;
                }
                foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
                {
                    if ((mask & (1 << collider.gameObject.layer)) == 0)
                    {
                        continue;
                    }
                    if (RayMeetsPlane(ray, collider.transform.forward, collider.transform.position, out float along) && along < distance && collider.OverlapPoint(ray.GetPoint(along)))
                    {
                        found = collider.gameObject;
                        distance = along;
                    }
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
