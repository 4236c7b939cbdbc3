// Stand-in for the Unity engine (UnityEngine): AnimationCurve; the project only declares a field of it.
namespace UnityEngine
{
    public class AnimationCurve
    {
    }
}
