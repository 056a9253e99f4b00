// Stand-in for the Unity engine's physics data: colliders, 2D bodies and collision records.
// Nothing is simulated but a body's velocity (Engine.Frame); contacts come from the host.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D { }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider { }

    public class SphereCollider : Collider { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject => collider.gameObject;
    }
}
