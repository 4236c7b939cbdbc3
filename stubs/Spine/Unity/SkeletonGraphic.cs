// Stand-in for spine-unity (Spine.Unity): SkeletonGraphic, the skeleton as a UI graphic. It builds
// its skeleton and animation state from the data asset in Awake (or when first asked for them),
// sets the initial skin and starting animation, and advances the state by Time.deltaTime *
// timeScale each Update. No mesh is built.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic, ISkeletonComponent, IAnimationStateComponent, ISkeletonAnimation
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;

        [NonSerialized] Skeleton skeleton;
        [NonSerialized] AnimationState state;

        [field: NonSerialized] public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public bool IsValid { get { return skeleton != null; } }

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        public AnimationState AnimationState { get { Initialize(false); return state; } }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        public void Clear()
        {
            skeleton = null;
            state = null;
        }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            Clear();
            if (skeletonDataAsset == null) return;
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public virtual void Update()
        {
            if (freeze || !IsValid) return;
            AnimationState current = state;
            current.Update(Time.deltaTime * timeScale);
            current.Apply(skeleton);
            if (UpdateLocal != null) UpdateLocal(this);
            if (UpdateWorld != null) UpdateWorld(this);
            if (UpdateComplete != null) UpdateComplete(this);
        }
    }
}
