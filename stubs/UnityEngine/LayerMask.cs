// Stand-in of the Unity engine's LayerMask for running the game's scripts off the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The built-in layers, then the project's user layers (from 8 on).
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "SpriteLazerAction", 8 },
        };

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m = default; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (Component.constructing > 0)
                throw new UnityException("NameToLayer may not be called while a component is constructed; call it in Awake or Start.");
            int layer;
            return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

    }
}
