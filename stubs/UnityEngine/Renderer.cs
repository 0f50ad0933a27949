// Stand-in of the Unity engine's renderers; nothing is drawn, the state is kept for the scripts and the host.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }

    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
