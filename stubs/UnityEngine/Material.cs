// Stand-in of the Unity engine's Material for running the game's scripts off the engine.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material() { color = Color.white; }
        public Material(Shader shader) : this() { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; }
    }
}
