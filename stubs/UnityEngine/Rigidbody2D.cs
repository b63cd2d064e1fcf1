// Stand-in for Unity's Rigidbody2D, 2D joints and the 3D Rigidbody : a 2D body moves its transform by its velocity each fixed step; joints keep their settings and hold their distance; the 3D body is a placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Rigidbody2D : Component
    {
        // Runtime state: not copied by Instantiate, as in Unity.
        [System.NonSerialized] Vector2 velocity;
        [System.NonSerialized] float spin;
        public float mass { get; set; } = 1f;
        public float linearDamping { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints { get; set; }

        [System.NonSerialized] Vector2 force;
        [System.NonSerialized] Vector2? movePosition;

        public Rigidbody2D()
        {
            Physics2D.Register(this);
        }

        public Vector2 linearVelocity
        {
            get => velocity;
            set => velocity = value;
        }

        public float angularVelocity
        {
            get => spin;
            set => spin = value;
        }

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                linearVelocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }

        internal void Simulate(float dt)
        {
            Vector2 f = force;
            force = Vector2.zero;
            if (!simulated || bodyType == RigidbodyType2D.Static)
            {
                movePosition = null;
                return;
            }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                linearVelocity += (Physics2D.gravity * gravityScale + f / mass) * dt;
                linearVelocity *= 1f / (1f + dt * linearDamping);
            }
            Vector2 v = linearVelocity;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                v.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                v.y = 0f;
            }
            linearVelocity = v;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularVelocity = 0f;
            }

            if (movePosition.HasValue)
            {
                position = movePosition.Value;
                movePosition = null;
            }
            else if (v != Vector2.zero)
            {
                position += v * dt;
            }
            if (angularVelocity != 0f)
            {
                rotation += angularVelocity * dt;
            }
        }
    }

    public partial class Joint2D : Behaviour
    {
        static readonly List<Joint2D> joints = new List<Joint2D>();

        public Rigidbody2D connectedBody { get; set; }

        public Joint2D()
        {
            joints.Add(this);
        }

        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        internal static void SolveAll()
        {
            joints.RemoveAll(j => j == null);
            foreach (var joint in joints.ToArray())
            {
                if (joint != null && joint.enabled && joint.gameObject != null && joint.gameObject.activeInHierarchy)
                {
                    joint.Solve();
                }
            }
        }

        internal virtual void Solve()
        {
        }
    }

    public partial class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        /// <summary>
        /// Has no effect here, since Solve only reads connectedAnchor, while Unity recomputes the
        /// connected anchor from the anchor's position when this is true.
        /// </summary>
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public partial class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;
        public bool maxDistanceOnly { get; set; }
        /// <summary>
        /// Also ignored, since Solve always uses distance, while Unity sets distance from the
        /// bodies' current separation when this is true.
        /// </summary>
        public bool autoConfigureDistance { get; set; } = true;

        // Pulls the two anchors back to the set distance, moving the dynamic bodies.
        internal override void Solve()
        {
            var own = attachedRigidbody;
            if (own == null)
            {
                return;
            }
            Vector2 a = (Vector2)transform.TransformPoint((Vector3)anchor);
            Vector2 b = connectedBody != null ? (Vector2)connectedBody.transform.TransformPoint((Vector3)connectedAnchor) : connectedAnchor;
            Vector2 delta = b - a;
            float current = delta.magnitude;
            if (current < 1e-6f || (maxDistanceOnly && current <= distance))
            {
                return;
            }
            Vector2 correction = delta / current * (current - distance);
            bool ownMoves = own.bodyType == RigidbodyType2D.Dynamic;
            bool otherMoves = connectedBody != null && connectedBody.bodyType == RigidbodyType2D.Dynamic;
            // The correction is split evenly whatever the masses, and no velocity changes; Unity's
            // joint solver weights by mass and changes velocities too.
            if (ownMoves && otherMoves)
            {
                own.position += correction * 0.5f;
                connectedBody.position -= correction * 0.5f;
            }
            else if (ownMoves)
            {
                own.position += correction;
            }
            else if (otherMoves)
            {
                connectedBody.position -= correction;
            }
        }
    }

    // 3D body: only looked up (GetComponent<Rigidbody>()); a 2D game has none.
    public partial class Rigidbody : Component
    {
    }
}
