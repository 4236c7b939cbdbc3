// Stand-in for spine-unity (Spine.Unity): SkeletonUtility spawns one GameObject per bone under a
// "SkeletonUtility-Root" child, nested as the bones are and placed at the bones' setup pose (local
// position, rotation, scale); each carries a SkeletonUtilityBone naming its bone. Bones are not
// animated here, so following them keeps that pose.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtility : MonoBehaviour
    {
        public Transform boneRoot;
        public SkeletonRenderer skeletonRenderer;
        public List<SkeletonUtilityBone> utilityBones = new List<SkeletonUtilityBone>();

        public GameObject SpawnHierarchy(SkeletonUtilityBone.Mode mode, bool pos, bool rot, bool sca)
        {
            if (skeletonRenderer == null) skeletonRenderer = GetComponent<SkeletonRenderer>();
            Skeleton skeleton = skeletonRenderer.Skeleton;
            if (boneRoot == null)
            {
                boneRoot = new GameObject("SkeletonUtility-Root").transform;
                boneRoot.SetParent(transform, false);
            }
            return skeleton == null || skeleton.RootBone == null ? null : Spawn(skeleton, skeleton.RootBone, boneRoot);
        }

        GameObject Spawn(Skeleton skeleton, Bone bone, Transform parent)
        {
            BoneData data = bone.data;
            GameObject go = new GameObject(data.name);
            Transform t = go.transform;
            t.SetParent(parent, false);
            t.localPosition = new Vector3(data.x, data.y, 0f);
            t.localRotation = Quaternion.Euler(0f, 0f, data.rotation);
            t.localScale = new Vector3(data.scaleX, data.scaleY, 1f);
            SkeletonUtilityBone utilityBone = go.AddComponent<SkeletonUtilityBone>();
            utilityBone.boneName = data.name;
            utilityBones.Add(utilityBone);
            foreach (Bone child in skeleton.bones)
                if (child.parent == bone) Spawn(skeleton, child, t);
            return go;
        }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
        public enum Mode { Follow, Override }

        public string boneName;
    }
}
