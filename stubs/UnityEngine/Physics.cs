// Stand-in for the engine's (Unity's) 2D physics: Rigidbody2D under gravity, and an enabled circle bouncing off a static box.
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        /// <summary>Share of the speed a circle keeps when it bounces off a box.</summary>
        public static float bounce = 0.6f;

        internal static void Simulate(float dt)
        {
            if (dt <= 0) return;
            var all = Engine.All().Where(g => g.activeInHierarchy).ToList();
            var boxes = all.Where(g => g.GetComponent<Rigidbody2D>() == null)
                           .Select(g => g.GetComponent<BoxCollider2D>()).Where(b => b != null && b.enabled && !b.isTrigger).ToList();
            foreach (var g in all)
            {
                var body = g.GetComponent<Rigidbody2D>();
                if (body == null || body.isKinematic) continue;
                body.velocity += gravity * body.gravityScale * dt;
                g.transform.position += (Vector3)(body.velocity * dt);
                var circle = g.GetComponent<CircleCollider2D>();
                if (circle == null || !circle.enabled || circle.isTrigger) continue;
                Vector3 c = g.transform.position + (Vector3)circle.offset;
                foreach (var box in boxes)
                {
                    Vector3 bc = box.transform.position + (Vector3)box.offset;
                    float top = bc.y + box.size.y / 2;
                    bool overX = c.x + circle.radius >= bc.x - box.size.x / 2 && c.x - circle.radius <= bc.x + box.size.x / 2;
                    // Unlike Unity, which resolves contacts between any two colliders, this stub
                    // only lifts a falling, non-trigger circle onto the top face of a box on an
                    // object without a Rigidbody2D, then reverses its vertical speed scaled by
                    // bounce.
                    if (overX && c.y - circle.radius < top && c.y > bc.y && body.velocity.y < 0)
                    {
                        g.transform.position += new Vector3(0, top - (c.y - circle.radius), 0);
                        body.velocity = new Vector2(body.velocity.x, -body.velocity.y * bounce);
                    }
                }
            }
        }
    }
}
