// Stand-in for spine-unity (Spine.Unity): the skeleton components. SkeletonRenderer builds the
// skeleton from its data asset in Awake (or when first asked for it); SkeletonAnimation also keeps
// an animation state, starts AnimationName, and advances the state by Time.deltaTime * timeScale
// each Update, raising UpdateLocal/UpdateWorld/UpdateComplete. SkeletonAnimator is driven by its
// Animator. No mesh is built.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] public bool valid;
        [NonSerialized] internal Skeleton skel;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public Skeleton Skeleton { get { Initialize(false); return skel; } }

        public Skeleton skeleton { get { return Skeleton; } }

        public virtual void Awake() { Initialize(false); }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            skel = null;
            if (skeletonDataAsset == null) return;
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;
            valid = true;
            skel = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") skel.SetSkin(initialSkinName);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation, IAnimationStateComponent
    {
        [NonSerialized] AnimationState animationState;
        [SerializeField] protected string _animationName;
        public bool loop;
        public float timeScale = 1f;

        [field: NonSerialized] public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;

        public AnimationState state { get { Initialize(false); return animationState; } }

        public AnimationState AnimationState { get { return state; } }

        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                TrackEntry entry = animationState.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (_animationName == value) return;
                _animationName = value;
                if (!valid) return;
                if (string.IsNullOrEmpty(value)) animationState.ClearTrack(0);
                else animationState.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            animationState = null;
            if (!valid) return;
            animationState = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName)) animationState.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            if (!valid) return;
            AnimationState current = animationState;
            current.Update(Time.deltaTime * timeScale);
            // No UpdateWorldTransform call sits between UpdateLocal and UpdateWorld here, unlike
            // spine-unity, which updates the skeleton's world transforms in that gap.
            current.Apply(skel);
            if (UpdateLocal != null) UpdateLocal(this);
            if (UpdateWorld != null) UpdateWorld(this);
            if (UpdateComplete != null) UpdateComplete(this);
        }
    }

    [RequireComponent(typeof(Animator))]
    public class SkeletonAnimator : SkeletonRenderer, ISkeletonAnimation
    {
        [NonSerialized] MecanimTranslator translator;

        [field: NonSerialized] public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;

        public MecanimTranslator Translator { get { Initialize(false); return translator; } }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite && translator != null) return;
            base.Initialize(overwrite);
            translator = new MecanimTranslator { animator = GetComponent<Animator>() };
        }

        void Update()
        {
            // The Animator is never read here, so its clips do not pose the skeleton.
            // spine-unity's SkeletonAnimator applies them through its MecanimTranslator before
            // these events.
            if (!valid) return;
            if (UpdateLocal != null) UpdateLocal(this);
            if (UpdateWorld != null) UpdateWorld(this);
            if (UpdateComplete != null) UpdateComplete(this);
        }

        public class MecanimTranslator
        {
            internal Animator animator;

            public Animator Animator { get { return animator; } }
        }
    }

    /// <summary>
    /// Empty here. In spine-unity, MeshGenerator builds the skeleton's mesh buffers.
    /// </summary>
    public class MeshGenerator { }
}
