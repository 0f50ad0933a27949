// Stand-in of the Unity engine's Shader for running the game's scripts off the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        private Shader(string name) { this.name = name; }

        // Every name is found; the same name gives the same shader.
        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            Shader s;
            if (!found.TryGetValue(name, out s))
                found[name] = s = new Shader(name);
            return s;
        }
    }
}
