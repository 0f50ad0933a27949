// Stand-in of the Unity engine's orthographic Camera: conversions between screen, viewport and world points.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor;

        /// <summary>The first enabled camera of an active object.</summary>
        public static Camera main
        {
            get
            {
                return Runtime.SceneObjects().Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);
            }
        }

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var local = new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            var local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 screen)
        {
            return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(screen));
        }

    }
}
