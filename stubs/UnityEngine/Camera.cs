// Stand-in for the Unity engine (engine not available here): Camera with a plain orthographic/perspective
// projection for screen <-> world conversion, and Physics ray casts against the world boxes of colliders.
using System;
using System.Collections.Generic;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>Viewport on the screen, normalized (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// When a target texture is set, this code uses the whole texture and ignores rect. Unity
        /// instead scales the normalized rect by the texture size.
        /// </summary>
        public Rect pixelRect => targetTexture != null ? new Rect(0f, 0f, targetTexture.width, targetTexture.height)
            : new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

        /// <summary>Half the visible width and height at the given distance in front of the camera.</summary>
        Vector2 HalfExtent(float distance)
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(h * aspect, h);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect px = pixelRect;
            Vector2 half = HalfExtent(p.z);
            float nx = (p.x - px.x) / px.width * 2f - 1f, ny = (p.y - px.y) / px.height * 2f - 1f;
            Transform t = transform;
            return t.position + t.right * (nx * half.x) + t.up * (ny * half.y) + t.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Transform t = transform;
            Vector3 d = w - t.position;
            float z = Vector3.Dot(d, t.forward);
            Vector2 half = HalfExtent(z);
            Rect px = pixelRect;
            float nx = Vector3.Dot(d, t.right) / half.x, ny = Vector3.Dot(d, t.up) / half.y;
            return new Vector3(px.x + (nx + 1f) * 0.5f * px.width, px.y + (ny + 1f) * 0.5f * px.height, z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>World-space box around the collider.</summary>
        public virtual Bounds bounds => WorldBox(Vector3.zero, Vector3.one);

        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 w = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => WorldBox(center, size);
    }

    public static class Physics
    {
        const int IgnoreRaycastLayer = 2;

        /// <summary>All enabled colliders of active scene objects that the ray enters, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            // Each collider is tested only by the world-aligned box around its bounds. A rotated
            // box therefore counts as hit anywhere inside that larger box. Unity tests the
            // collider's real shape.
            foreach (Component c in Runner.Components)
                if (c is Collider col && col.enabled && !col._destroyed && col.gameObject.layer != IgnoreRaycastLayer
                    && !col.gameObject.IsAsset && col.gameObject.activeInHierarchy
                    && col.bounds.IntersectRay(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = col });
            // Hits are sorted nearest first here. Unity returns RaycastAll hits in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
    }
}
