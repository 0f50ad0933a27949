// Stand-in of the Unity engine's Input: keys and the mouse as the host sets them, and the mouse messages they send.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool pendingPress;
        internal static bool pendingRelease;
        private static bool buttonHeld;
        private static bool buttonDown;
        private static bool buttonUp;
        private static Collider2D mouseTarget;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // This stub tracks only button 0, so any other button always reads false, while Unity
            // also reports the right (1) and middle (2) buttons.
            return button == 0 && buttonHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && buttonDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && buttonUp;
        }

        /// <summary>
        /// A press sends OnMouseDown to the topmost enabled collider under the pointer; the release
        /// sends OnMouseUp to it, and OnMouseUpAsButton when the pointer is still over it.
        /// </summary>
        internal static void DeliverMouse()
        {
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            // This stub sends only OnMouseDown, OnMouseUp and OnMouseUpAsButton, while Unity also
            // sends OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseDrag.
            if (pendingPress)
            {
                pendingPress = false;
                buttonDown = buttonHeld = true;
                mouseTarget = ColliderUnderPointer();
                if (mouseTarget != null)
                    Runtime.SendToObject(mouseTarget.gameObject, "OnMouseDown");
            }
            if (pendingRelease)
            {
                pendingRelease = false;
                buttonHeld = false;
                buttonUp = true;
                var target = mouseTarget;
                mouseTarget = null;
                if (target != null && !target.gameObject.destroyed)
                {
                    Runtime.SendToObject(target.gameObject, "OnMouseUp");
                    if (target == ColliderUnderPointer())
                        Runtime.SendToObject(target.gameObject, "OnMouseUpAsButton");
                }
            }
        }

        private static Collider2D ColliderUnderPointer()
        {
            var camera = Camera.main;
            if (camera == null)
                return null;
            Vector3 world = camera.ScreenToWorldPoint(mousePosition);
            var point = new Vector2(world.x, world.y);
            return Runtime.SceneObjects()
                .Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.enabled && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z)
                .FirstOrDefault();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonDown = buttonUp = false;
        }

        internal static void Reset()
        {
            EndFrame();
            pendingKeys.Clear();
            pendingPress = pendingRelease = buttonHeld = false;
            mouseTarget = null;
        }
    }
}
