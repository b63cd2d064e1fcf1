// Stand-in for Unity's 2D colliders : circle shapes (a bare Collider2D is a point) placed by their transform, tested for overlap and rays by Physics2D.
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // Shape of the last CacheShape call, in world space.
        internal Vector2 cachedCenter;
        internal Vector2 cachedMin;
        internal Vector2 cachedMax;
        internal Rigidbody2D cachedBody;

        public Collider2D()
        {
            Physics2D.Register(this);
        }

        public Rigidbody2D attachedRigidbody => gameObject != null ? GetComponentInParent<Rigidbody2D>() : null;

        internal bool IsLive => this != null && enabled && gameObject != null && gameObject.activeInHierarchy;

        internal Vector2 WorldCenter => transform.TransformPoint((Vector3)offset);

        internal Vector2 WorldScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        // A collider without its own shape is a point at its center.
        internal virtual void CacheShape()
        {
            cachedCenter = WorldCenter;
            cachedMin = cachedCenter;
            cachedMax = cachedCenter;
        }

        internal virtual bool IsCircle => false;

        internal float CachedRadius => (cachedMax.x - cachedMin.x) * 0.5f;

        internal bool OverlapsCached(Collider2D other)
        {
            if (other.IsCircle)
            {
                return OverlapsCircle(other.cachedCenter, other.CachedRadius);
            }
            return OverlapsBox(other.cachedMin, other.cachedMax);
        }

        internal bool OverlapsCircle(Vector2 center, float radius)
        {
            if (IsCircle)
            {
                float r = CachedRadius + radius;
                return (cachedCenter - center).sqrMagnitude <= r * r;
            }
            Vector2 closest = new Vector2(Mathf.Clamp(center.x, cachedMin.x, cachedMax.x), Mathf.Clamp(center.y, cachedMin.y, cachedMax.y));
            return (closest - center).sqrMagnitude <= radius * radius;
        }

        internal bool OverlapsBox(Vector2 min, Vector2 max)
        {
            if (IsCircle)
            {
                Vector2 closest = new Vector2(Mathf.Clamp(cachedCenter.x, min.x, max.x), Mathf.Clamp(cachedCenter.y, min.y, max.y));
                float r = CachedRadius;
                return (closest - cachedCenter).sqrMagnitude <= r * r;
            }
            return cachedMin.x <= max.x && cachedMax.x >= min.x && cachedMin.y <= max.y && cachedMax.y >= min.y;
        }

        // Ray (dir normalized, or zero for a point test) against the cached shape.
        internal bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out RaycastHit2D hit)
        {
            hit = default;
            if (OverlapsCircle(origin, 0f))
            {
                hit = new RaycastHit2D { collider = this, point = origin, normal = -dir, distance = 0f };
                return true;
            }
            if (dir == Vector2.zero)
            {
                return false;
            }
            float t;
            Vector2 normal;
            if (IsCircle)
            {
                Vector2 m = origin - cachedCenter;
                float r = CachedRadius;
                float b = Vector2.Dot(m, dir);
                float c = m.sqrMagnitude - r * r;
                float disc = b * b - c;
                if (b > 0f || disc < 0f)
                {
                    return false;
                }
                t = -b - Mathf.Sqrt(disc);
                normal = (origin + dir * t - cachedCenter).normalized;
            }
            else
            {
                float tMin = 0f;
                float tMax = float.PositiveInfinity;
                normal = Vector2.zero;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = origin[axis];
                    float d = dir[axis];
                    float lo = cachedMin[axis];
                    float hi = cachedMax[axis];
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        if (o < lo || o > hi)
                        {
                            return false;
                        }
                        continue;
                    }
                    float t1 = (lo - o) / d;
                    float t2 = (hi - o) / d;
                    float sign = -1f;
                    if (t1 > t2)
                    {
                        float tmp = t1;
                        t1 = t2;
                        t2 = tmp;
                        sign = 1f;
                    }
                    if (t1 > tMin)
                    {
                        tMin = t1;
                        normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                    }
                    tMax = Mathf.Min(tMax, t2);
                    if (tMin > tMax)
                    {
                        return false;
                    }
                }
                t = tMin;
            }
            if (t > maxDistance)
            {
                return false;
            }
            hit = new RaycastHit2D { collider = this, point = origin + dir * t, normal = normal, distance = t };
            return true;
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool IsCircle => true;

        internal override void CacheShape()
        {
            base.CacheShape();
            Vector2 s = WorldScale;
            float r = radius * Mathf.Max(s.x, s.y);
            cachedMin = cachedCenter - new Vector2(r, r);
            cachedMax = cachedCenter + new Vector2(r, r);
        }
    }
}
