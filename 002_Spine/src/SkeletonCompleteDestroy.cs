using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonAnimation))]
public class SkeletonCompleteDestroy : MonoBehaviour
{
    SkeletonAnimation _skeleton;

    // Start is called before the first frame update
    void Start()
    {
        _skeleton = gameObject.GetComponent<SkeletonAnimation>();
        _skeleton.state.Complete += ComleteHandler;
    }

    /// <summary>
    /// Any completed clip destroys the object, even a looping one, so it lives for a single pass.
    /// </summary>
    void ComleteHandler(Spine.TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
