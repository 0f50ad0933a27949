// Stand-in of the Unity engine's 2D colliders: a box tested against a world point through its transform.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset = Vector2.zero;

        public Vector2 center
        {
            get { return offset; }
            set { offset = value; }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            var local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return System.Math.Abs(local.x - offset.x) <= size.x / 2 && System.Math.Abs(local.y - offset.y) <= size.y / 2;
        }
    }
}
