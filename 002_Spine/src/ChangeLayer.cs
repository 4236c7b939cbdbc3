/*
 * Applies one ordering value, queue plus depth, to the first matching render component on this
 * object when it starts. Components are tried in a fixed order and the first one found ends the
 * search, so an object with both a SpriteRenderer and a MeshRenderer only has the sprite's
 * material changed. Depending on the component, the value goes into a material's renderQueue or
 * into the renderer's sortingOrder.
 */
using UnityEngine;

public class ChangeLayer : MonoBehaviour
{
    public int depth;
    public int queue = 3000;

    public bool isLock = true;
    public bool ignoreParentQueue = true;

    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        SetQueue();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Public so it can be rerun after depth or queue change; with queue 3000 and depth 5 every
    /// branch writes 3005.
    /// </summary>
    public void SetQueue()
    {
        
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            sp.material.renderQueue = queue + depth;
            return;
        }
        Spine.Unity.SkeletonAnimation skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        if (skeletonAnimation != null)
        {
            // Writes to the materials held by the skeleton data asset's atlas assets, not to a
            // per-object copy.
            int count = skeletonAnimation.skeletonDataAsset.atlasAssets.Length;
            for (int i = 0; i < count; i++)
            {
                int length_materials = skeletonAnimation.skeletonDataAsset.atlasAssets[i].materials.Length;
                for (int j = 0; j < length_materials; j++)
                {
                    skeletonAnimation.skeletonDataAsset.atlasAssets[i].materials[j].renderQueue = queue + depth;
                }
            }
            return;
        }
        MeshRenderer mesh_render = GetComponent<MeshRenderer>();
        if (mesh_render != null)
        {
            mesh_render.sortingOrder = queue + depth;
            return;
        }
        SkinnedMeshRenderer skinMesh_render = GetComponent<SkinnedMeshRenderer>();
        if (skinMesh_render != null) 
        {
            skinMesh_render.sortingOrder = queue + depth;
            return;
        }
        LineRenderer lineRender = GetComponent<LineRenderer>();
        if (lineRender != null)
        {
            lineRender.material.renderQueue = queue + depth;
            return;
        }
        Renderer render = GetComponent<Renderer>();
        if (render != null)
        {
            render.material.renderQueue = queue + depth;
        }
    }
}
