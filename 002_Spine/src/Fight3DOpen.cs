/*
 * Plays an opening scene in which ship prefabs load into a near and a far container, each with a
 * looping skeleton animation, a skin picked by star and a container Animator state. InitNearShip
 * halves the global time scale. Update speeds time to 5 while the screen is touched or the left
 * mouse button is held, and otherwise restores the stored scale. OnDestroy resets Time.timeScale
 * to 1.
 */
using SLua;
using Spine.Unity;
using UnityEngine;

[CustomLuaClassAttribute]
public class Fight3DOpen : MonoBehaviour
{
    /// <summary>
    /// 舰船容器
    /// </summary>
    [DoNotToLua]
    public GameObject objShipNear;

    /// <summary>
    /// 舰船备用容器
    /// </summary>
    [DoNotToLua]
    public GameObject objShipFar;

    /// <summary>
    /// The scale restored when no input is held: 1 until InitNearShip sets 0.5.
    /// </summary>
    private float _timeScale = 1;

    /// <summary>
    /// 创建舰船放在近处
    /// </summary>
    /// <param name="moudle"></param>
    /// <param name="name"></param>
    /// <param name="star"></param>
    /// <param name="localPosition"></param>
    /// <param name="skeletonAnimation"></param>
    /// <param name="animator"></param>
    public void InitNearShip(string moudle, string name, int star, Vector3 localPosition, string skeletonAnimation, string animator)
    {
        GameObject objShip = LoadTools.LoadGameObject(moudle, name, objShipNear);
        objShip.transform.localPosition = localPosition;
        SkeletonAnimation sa = objShip.GetComponent<SkeletonAnimation>();
        sa.state.SetAnimation(0, skeletonAnimation, true);
        // The skin index equals star, so star 2 picks the third skin. It applies only when that
        // many skins exist; otherwise the default skin stays.
        if (sa.Skeleton.Data.skins.Items.Length > star)
        {
            sa.Skeleton.SetSkin(sa.Skeleton.Data.skins.Items[star].name);
        }

        objShipNear.GetComponent<Animator>().Play(animator, 0, float.NegativeInfinity);

        Time.timeScale = _timeScale = 0.5f;
    }

    /// <summary>
    /// 创建舰船放在远处
    /// </summary>
    /// <param name="moudle"></param>
    /// <param name="name"></param>
    /// <param name="star"></param>
    /// <param name="localPosition"></param>
    /// <param name="skeletonAnimation"></param>
    /// <param name="animator"></param>
    public void InitFarShip(string moudle, string name, int star, Vector3 localPosition, string skeletonAnimation, string animator)
    {
        GameObject objShip = LoadTools.LoadGameObject(moudle, name, objShipFar);
        objShip.transform.localPosition = localPosition;
        SkeletonAnimation sa = objShip.GetComponent<SkeletonAnimation>();
        // A far prefab may lack a SkeletonAnimation; then only the container Animator plays.
        if (sa != null)
        {
            sa.state.SetAnimation(0, skeletonAnimation, true);
            if (sa.Skeleton.Data.skins.Items.Length > star)
            {
                sa.Skeleton.SetSkin(sa.Skeleton.Data.skins.Items[star].name);
            }
        }

        objShipFar.GetComponent<Animator>().Play(animator, 0, float.NegativeInfinity);
    }

    public void Update()
    {
        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            Time.timeScale = 5;
        }
        else
        {
            Time.timeScale = _timeScale;
        }
    }

    private void OnDestroy()
    {
        Time.timeScale = 1;
    }
}
