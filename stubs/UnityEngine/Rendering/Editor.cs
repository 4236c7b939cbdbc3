// Stand-in for the Unity engine (UnityEngine): Gizmos and GUILayout, drawn only in the editor or
// the immediate-mode GUI — nothing is drawn; a button reports a click only in the GUI pass the host
// runs for it (Host.ClickGuiButton).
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
        internal static string clicked;

        public static bool Button(string text) { return text == clicked; }
    }

    public static partial class Host
    {
        // One GUI event pass (OnGUI on every live behaviour) in which the button labelled text is clicked.
        public static void ClickGuiButton(string text)
        {
            GUILayout.clicked = text;
            try
            {
                foreach (MonoBehaviour b in FindObjects<MonoBehaviour>())
                    if (b.isActiveAndEnabled) Send(b, "OnGUI");
            }
            finally { GUILayout.clicked = null; }
        }
    }
}
