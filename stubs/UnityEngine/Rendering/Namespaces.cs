// Stand-in for the Unity engine (UnityEngine): the SceneManagement and Networking namespaces, which
// game files import but call nothing from.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
