// Stand-in for the Unity engine (UnityEngine): LayerMask, a bit mask of layers, and the layer name table.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Built-in layers, plus the project's own layers "MapIsland", "Fight" and "FightObject" at free
        // slots 8..10 (the project's layer settings are not part of the sources, so these indices are chosen here).
        static readonly string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "MapIsland", "Fight", "FightObject",
        };

        int mask;

        public int value { get { return mask; } }

        // -1 for an unknown name.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < layerNames.Length; i++)
                if (layerNames[i] != null && layerNames[i] == layerName) return i;
            return -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }
    }
}
