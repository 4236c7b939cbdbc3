// Stand-in for the Unity engine (UnityEngine): Gizmos and GUILayout, drawn only in the editor or
// the immediate-mode GUI — nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUILayout
    {
        public static bool Button(string text) { return false; }
    }
}
