// Stand-in for the Unity engine: colliders, bodies and ray casts, written from the game's calls.
// Not the engine: there is no gravity and no collision solving; EngineHost delivers contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        /// <summary>
        /// World bounds: the local box moved and scaled by the transform (rotation is not applied).
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var center = transform.TransformPoint(LocalCenter);
                var scale = transform.TransformPoint(Vector3.one) - transform.TransformPoint(Vector3.zero);
                var size = Vector3.Scale(LocalSize, scale);
                return new Bounds(center, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            if (!enabled || !bounds.IntersectRay(ray, out distance) || distance > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = distance, point = ray.GetPoint(distance) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public enum ForceMode
    {
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        [NonSerialized] internal bool movedThisStep;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// A unit mass: a velocity change or an impulse adds at once.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }

        /// <summary>
        /// A kinematic body takes the velocity of the move, so what rides it can follow.
        /// </summary>
        public void MovePosition(Vector3 target)
        {
            if (isKinematic)
            {
                velocity = (target - position) / Time.fixedDeltaTime;
                movedThisStep = true;
            }
            position = target;
        }

        public void WakeUp() { }

        internal void Step(float deltaTime)
        {
            if (!isKinematic) position += velocity * deltaTime;
            else if (!movedThisStep) velocity = Vector3.zero;
            movedThisStep = false;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;

        /// <summary>
        /// The body the collider belongs to (its own or a parent's), else the collider's own.
        /// </summary>
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                for (var t = collider.transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() != null) return t;
                return collider.transform;
            }
        }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in EngineHost.Objects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components.ToArray())
                {
                    RaycastHit hit;
                    var collider = c as Collider;
                    if (collider != null && collider.Raycast(ray, out hit, distance)) hits.Add(hit);
                }
            }
            return hits.ToArray();
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            return EngineHost.Layers.IndexOf(layerName);
        }
    }
}
