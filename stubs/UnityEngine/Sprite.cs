// Stand-in of the Unity engine's Sprite for running the game's scripts off the engine.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }             // in the texture's pixels
        public Rect textureRect { get { return rect; } }   // no atlas packing: the same as rect
        public Vector2 pivot { get; private set; }         // in pixels from the rect's bottom-left, as the engine reports it
        public float pixelsPerUnit { get; private set; }

        // Local bounds: the rect in world units, placed so that the pivot is at the origin.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        // pivot is a fraction of the rect (0..1), as the engine takes it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0)
        {
            if (texture == null)
                throw new ArgumentException("Sprite.Create: texture is null");
            if (rect.x < 0 || rect.y < 0 || rect.width <= 0 || rect.height <= 0
                || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Console.WriteLine("Could not create sprite (" + rect + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            if (pixelsPerUnit <= 0f)
                pixelsPerUnit = 100f;
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }
}
