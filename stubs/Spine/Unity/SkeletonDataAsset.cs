// Stand-in for spine-unity (Spine.Unity): the skeleton data asset (skeleton JSON, atlases, mixes)
// and the atlas asset. Without skeleton JSON the asset gives placeholder data that has any
// animation (one second long), skin or slot asked of it, so components waiting for Complete run.
using System;
using System.IO;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        public float scale = 0.01f;
        public TextAsset skeletonJSON;
        public string[] fromAnimation = new string[0];
        public string[] toAnimation = new string[0];
        public float[] duration = new float[0];
        public float defaultMix;
        public RuntimeAnimatorController controller;

        [NonSerialized] SkeletonData skeletonData;
        [NonSerialized] AnimationStateData stateData;

        public bool IsLoaded { get { return skeletonData != null; } }

        public static SkeletonDataAsset CreateRuntimeInstance(TextAsset skeletonDataFile, AtlasAsset atlasAsset, bool initialize, float scale = 0.01f)
        {
            return CreateRuntimeInstance(skeletonDataFile, new[] { atlasAsset }, initialize, scale);
        }

        public static SkeletonDataAsset CreateRuntimeInstance(TextAsset skeletonDataFile, AtlasAsset[] atlasAssets, bool initialize, float scale = 0.01f)
        {
            SkeletonDataAsset asset = CreateInstance<SkeletonDataAsset>();
            asset.skeletonJSON = skeletonDataFile;
            asset.atlasAssets = atlasAssets;
            asset.scale = scale;
            if (initialize) asset.GetSkeletonData(true);
            return asset;
        }

        public void Clear()
        {
            skeletonData = null;
            stateData = null;
        }

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData != null) return skeletonData;
            try
            {
                // atlasAssets are never read here, so the JSON loads with no atlas behind its
                // region attachments. spine-unity reads the skeleton through an attachment loader
                // built from those atlases.
                skeletonData = skeletonJSON == null ? SkeletonData.Placeholder() : SkeletonJson.Read(skeletonJSON.text, scale);
            }
            catch (Exception e)
            {
                if (!quiet) Debug.LogError("Error reading skeleton JSON file for SkeletonData asset: " + name + "\n" + e.Message);
                return null;
            }
            stateData = new AnimationStateData(skeletonData);
            FillStateData();
            return skeletonData;
        }

        public void FillStateData()
        {
            if (stateData == null) return;
            stateData.DefaultMix = defaultMix;
            for (int i = 0; i < fromAnimation.Length; i++)
            {
                if (fromAnimation[i].Length == 0 || toAnimation[i].Length == 0) continue;
                stateData.SetMix(fromAnimation[i], toAnimation[i], duration[i]);
            }
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData != null) return stateData;
            GetSkeletonData(false);
            return stateData;
        }
    }

    public class AtlasAsset : ScriptableObject
    {
        public TextAsset atlasFile;
        public Material[] materials = new Material[0];

        [NonSerialized] Atlas atlas;

        public Atlas GetAtlas()
        {
            // A missing atlas file gives an atlas parsed from empty text here, while spine-unity
            // logs an error and returns null.
            if (atlas == null) atlas = new Atlas(new StringReader(atlasFile == null ? "" : atlasFile.text));
            return atlas;
        }
    }
}
