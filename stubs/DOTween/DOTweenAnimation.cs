// Stand-in for DOTween (DG.Tweening): DOTweenAnimation, the component that plays a tween set up in
// the editor. Nothing here sets one up.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        // An animation with no type, target or values configured has no tween to restart.
        public void DORestart() { }
    }
}
