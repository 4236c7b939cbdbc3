/*
 * Drives the visuals of one cannon slot. The Animator's current state is mirrored onto two Spine
 * crew skeletons, leftRole and rightRole, and Update polls it each frame, calling SetRoleAnimation
 * when it changes. While the cannon is broken, an extra red material appended in Awake pulses, and
 * the break ends once data.isRepairing turns false. Hurt and drunk states each hold an end time
 * compared against the fight clock, with 0 meaning inactive. data must be assigned before Update
 * does anything, and SetGunner must run before leftRole animations play.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class FightShipWeapon : MonoBehaviour
{
    public Transform rootRole;
    public Transform rootFire;

    public Animator animator;

    public SkeletonAnimation leftRole;
    public SkeletonAnimation rightRole;
    public SkeletonAnimation paodan;

    public FightShipWeaponModel data;

    private Material material;
    public SkinnedMeshRenderer skinnedMeshRenderer;

    /// <summary>
    /// Starts empty so the first Update with data sees a mismatch and applies crew animations. It
    /// only changes when one of the five named states matches, so any other state, or a paused
    /// fight, makes SetRoleAnimation retry every frame.
    /// </summary>
    private string _state = string.Empty;
    private string _leftskin;
    private float _hurtEndTime;
    private float _drunkenTime;
    private string _dress;
    /// <summary>
    /// Pulse phase in degrees, advanced only while broken and kept across breaks.
    /// </summary>
    private float _colorA;
    private bool _isBroken;

    // Use this for initialization
    void Awake()
    {
        string[] list = new string[] { "A", "B", "C", "D", "E" };
        // Random.Range with int bounds excludes the maximum, so one of the five skins is chosen.
        rightRole.Skeleton.SetSkin(list[UnityEngine.Random.Range(0, 5)]);
        // renderer.materials hands back a copy, so the array is rebuilt one slot longer and
        // reassigned to add the overlay as an extra material.
        Material[] m = new Material[skinnedMeshRenderer.materials.Length + 1];
        Array.Copy(skinnedMeshRenderer.materials, m, skinnedMeshRenderer.materials.Length);
        material = new Material(Shader.Find("Transparent/DiffuseS"));
        // Red with zero alpha, so the overlay stays invisible until a break pulses it.
        material.SetColor("_Color", new Color(1, 0, 0, 0));
        m[skinnedMeshRenderer.materials.Length] = material;
        skinnedMeshRenderer.materials = m;
    }

    void OnDestroy()
    {
        foreach (Material mat in skinnedMeshRenderer.materials)
            Destroy(mat);
    }

    public void SetGunner(FightSoldierGunnerData v)
    {
        if (v == null)
        {
            leftRole.skeletonDataAsset = LoadTools.LoadRoleSkeletonData("RoleNpc", "WalkingOnGunner_001");
            _dress = "000000";
        }
        else
        {
            leftRole.skeletonDataAsset = LoadTools.LoadRoleSkeletonData("RoleNpc", v.ResName);
            _dress = v.dress;
        }
        // Initialize(true) rebuilds the skeleton from the new data asset, so the Complete handler
        // and dress are applied to the fresh state afterwards.
        leftRole.Initialize(true);

        leftRole.state.Complete += LeftRoleSkeletonCompleteHandler;

        LuaTools.SkeletonChangeDress(leftRole.skeleton, _dress);
    }

    private void LeftRoleSkeletonCompleteHandler(Spine.TrackEntry trackEntry)
    {
        // The one-shot ignition animation hands over to the looping ignitionIng when it finishes.
        if (trackEntry.Animation.Name == "ignition")
        {
            leftRole.state.SetAnimation(0, "ignitionIng", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (data == null)
        {
            return;
        }
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(_state))
        {
            SetRoleAnimation();
        }

        if (_isBroken)
        {
            _colorA += Time.deltaTime * 360;
            // _colorA gains 360 per second, one sine cycle per second. Alpha is (sin*75+75)/255,
            // ranging from 0 up to 150/255, about 0.59, at 90 degrees.
            material.SetColor("_Color", new Color(1, 0, 0, (Mathf.Sin(_colorA * Mathf.Deg2Rad) * 75 + 75) / 255));
        }

        if (_isBroken && !data.isRepairing)
        {
            BreakEnd();
        }
        if (_hurtEndTime != 0 && Fight3D.instance.fc.GetTime() > _hurtEndTime)
        {
            SailorCure();
        }
        if (_drunkenTime != 0 && Fight3D.instance.fc.GetTime() > _drunkenTime)
        {
            SailorDrunkenEnd();
        }
    }

    private void SetRoleAnimation()
    {
        // Outside a fight nothing is set and _state stays stale, so Update retries.
        if (!Fight3D.instance.isFight)
        {
            return;
        }
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        if (info.IsName("fire"))
        {
            leftRole.state.SetAnimation(0, "coverTheEars", false);
            // rightRole is left alone while drunk so the sleep loop from SailorDrunken keeps
            // playing.
            if (_drunkenTime == 0)
            {
                rightRole.state.SetAnimation(0, "coverTheEars", false);
            }
            _state = "fire";
        }
        else if (info.IsName("aim"))
        {
            leftRole.state.SetAnimation(0, "aim", true);
            if (_drunkenTime == 0)
            {
                rightRole.state.SetAnimation(0, "stand", true);
            }
            _state = "aim";
        }
        else if (info.IsName("ignition"))
        {
            leftRole.state.SetAnimation(0, "ignition", false);
            if (_drunkenTime == 0)
            {
                rightRole.state.SetAnimation(0, "coverTheEars", false);
            }
            _state = "ignition";
        }
        else if (info.IsName("broken"))
        {
            leftRole.state.SetAnimation(0, "repairCannonIng", true);
            if (_drunkenTime == 0)
            {
                rightRole.state.SetAnimation(0, "repairCannonIng1", true);
            }
            _state = "broken";
        }
        else if (info.IsName("shove"))
        {
            leftRole.state.SetAnimation(0, "shove", true);
            if (_drunkenTime == 0)
            {
                rightRole.state.SetAnimation(0, "load", true);
            }
            _state = "shove";
        }
    }

    public void SetRole(string path, string[] names)
    {
        int count = rootRole.childCount;
        // Names beyond the number of rootRole children are skipped.
        for (int i = 0; i < names.Length; i++)
        {
            if (i < count)
            {
                LoadTools.LoadGameObject(path, names[i], rootRole.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Only the animator is switched here; the crew follow on the next Update when the state change
    /// is seen.
    /// </summary>
    public void Fire()
    {
        LoadTools.LoadGameObject("FightItems", "WeaponFire", rootFire.gameObject);
        animator.Play("fire");
    }

    public void Break(float endTime)
    {
        _isBroken = true;
        animator.Play("broken");
    }

    public void BreakEnd()
    {
        _isBroken = false;
        animator.Play("brokenStop");
        // Setting alpha back to 0 hides the overlay again.
        material.SetColor("_Color", new Color(1, 0, 0, 0));
    }

    internal void SailorHurt(float endTime)
    {
        _hurtEndTime = endTime;
        // The dress is swapped for the hurt look; Update calls SailorCure to restore _dress once
        // the fight clock passes endTime.
        LuaTools.SkeletonChangeDressHuty(leftRole.skeleton);
        leftRole.state.SetAnimation(0, "stand", true);
    }

    public void SailorCure()
    {
        _hurtEndTime = 0;
        LuaTools.SkeletonChangeDress(leftRole.skeleton, _dress);
        // Reapplies the crew animation for the current state, replacing the stand pose set by
        // SailorHurt.
        SetRoleAnimation();
    }

    internal void SailorDrunken(float endTime)
    {
        _drunkenTime = endTime;
        rightRole.state.SetAnimation(0, "sleep", true);
    }

    internal void SailorDrunkenEnd()
    {
        _drunkenTime = 0;
        // Lets rightRole resume the animation matching the current state instead of sleep.
        SetRoleAnimation();
    }

    internal void SetBallNum(int v)
    {
        // Clamped to 0 to 5: a count of 7 shows attachment num_5, and -1 shows num_0.
        if (v > 5)
        {
            v = 5;
        }
        if (v < 0)
        {
            v = 0;
        }
        paodan.skeleton.SetAttachment("shuliang", "num_" + v);
    }
}
