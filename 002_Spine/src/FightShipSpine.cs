/*
 * A ship view driven by a Spine skeleton: Awake spawns follower transforms for every bone and
 * sorts them by name prefix into weapon points, attack targets, and fire and leak spots. Disaster
 * effects are kept in dicDisaster under a "type_pos" key, one object per key, which the show,
 * remove and danger lookups share. Fail clears them, freezes time and eases it back while the ship
 * drifts away, then hides the other children of its parent.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class FightShipSpine : FightShip {
    SkeletonUtility _skeletonUtility;
    List<Transform> _listWeapon;
    List<Transform> _listAttack;
    List<Transform> _listLeakWater;
    List<Transform> _listFire;
    private SkeletonAnimation _skeletonAnimation;
    private Dictionary<string, GameObject> dicDisaster;

    void Awake()
    {
        _skeletonUtility = gameObject.AddComponent<SkeletonUtility>();
        _listWeapon = new List<Transform>();
        _listAttack = new List<Transform>();
        _listLeakWater = new List<Transform>();
        _listFire = new List<Transform>();

        _skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();

        // Follow mode makes each spawned transform track its bone as the animation plays.
        _skeletonUtility.SpawnHierarchy(SkeletonUtilityBone.Mode.Follow, true, true, true);
        for(int i = 0; i < _skeletonUtility.utilityBones.Count; i++){
            SkeletonUtilityBone bone = _skeletonUtility.utilityBones[i];
            // Weapon index is the order of firePoint bones in utilityBones.
            if (bone.boneName.StartsWith("firePoint")){
                _listWeapon.Add(bone.transform);
            }
            else if (bone.boneName.StartsWith("attack")){
                _listAttack.Add(bone.transform);
                // attackFire and attackLeakWater bones are also attack targets, so hits can land
                // on them too.
                if (bone.boneName.StartsWith("attackFire")) {
                    _listFire.Add(bone.transform);
                }
                else if (bone.boneName.StartsWith("attackLeakWater")) {
                    _listLeakWater.Add(bone.transform);
                }
            }
        }
        dicDisaster = new Dictionary<string, GameObject>();
    }

    protected override Vector3 GetWeaponPosition(int index)
    {
        return _listWeapon[index].position;
    }

    public override Vector3 GetBallPosition(int index) {
        return _listAttack[Random.Range(0, _listAttack.Count)].position;
    }

    public override void Fail() {
        DisasterRemoveAll();

        Time.timeScale = 0f;
        // SetUpdate(true) runs the tween on unscaled time; at scale 0 a scaled tween would never
        // advance. InCubic keeps time slow at first over the 3 seconds.
        DOTween.To(() => Time.timeScale, (x) => { Time.timeScale = x; }, 1f, 3).SetUpdate(true).SetEase(Ease.InCubic);

        // The 10-unit move of the parent runs on scaled time, so it starts almost still and speeds
        // up with the time scale.
        transform.parent.DOLocalMove(transform.parent.localPosition + new Vector3(10, 0, 0), 3).SetEase(Ease.OutCubic).OnComplete(FailTimeComplete);
        _skeletonAnimation.state.SetAnimation(0, "death", false);
    }

    void FailTimeComplete()
    {
        Transform root = transform.parent;
        for (int i = 0; i < root.childCount; i++) {
            Transform ts = root.GetChild(i);
            // Everything under the parent except this ship is hidden once the move completes.
            if (ts != transform) {
                ts.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        // Restores normal time if the ship is destroyed during the fail tween.
        Time.timeScale = 1.0f;
    }

    public override void DisasterShow(FightReportDisaster report){
        // A repeated type and pos is ignored, so each key holds one object; types other than fire
        // and leaking create nothing.
        if (dicDisaster.ContainsKey(report.disaster + "_" + report.pos)) {
            return;
        }
        if (report.disaster == "fire"){
            GameObject item = LoadTools.LoadGameObject("FightItems", "Enemy_Burn_Burn", gameObject);
            item.transform.position = _listFire[Random.Range(0, _listFire.Count)].position;
            dicDisaster.Add(report.disaster + "_" + report.pos, item);
        }
        else if (report.disaster == "leaking") {
            GameObject item = LoadTools.LoadGameObject("FightItems", "Enemy_Leak_1_0", gameObject);
            item.transform.position = _listLeakWater[Random.Range(0, _listLeakWater.Count)].position;
            dicDisaster.Add(report.disaster + "_" + report.pos, item);
        }
    }
    private void DisasterRemoveAll()
    {
        foreach (KeyValuePair<string, GameObject> kvp in dicDisaster) {
            Destroy(kvp.Value);
        }
        dicDisaster.Clear();
    }

    public override void DisasterRemove(string type, int pos) {
        if (dicDisaster.ContainsKey(type + "_" + pos)) {
            Destroy(dicDisaster[type + "_" + pos]);
            // Unknown keys are ignored.
            dicDisaster.Remove(type + "_" + pos);
        }
    }



    public override Vector3 GetDangerPos(FightReportDisasterHurt v){
        if (dicDisaster.ContainsKey(v.disasterType + "_" + v.pos))
        {
            return dicDisaster[v.disasterType + "_" + v.pos].transform.position;
        }

        // Without a stored effect the base zero vector is returned.
        return base.GetDangerPos (v);
    }

    /// <summary>
    /// Same shell choice as the model ship, but no ammo or sound is updated here.
    /// </summary>
    public override void ShowReport(FightReportAttack report, Vector3 endPosition, GameObject prefabHit, Transform rootHit) {
        Vector3 position = GetWeaponPosition(report.weaponIndex);
        string ballName = "Shell00001";
        if (report.ballType == 1)
        {
            ballName = "Shell00002";
        }
        else if (report.ballType == 2)
        {
            ballName = "Shell00003";
        }
        else if (report.ballType == 3)
        {
            ballName = "Shell00004";
        }
        else if (report.ballType == 4)
        {
            ballName = "Shell00005";
        }
        FightAttacker fightAttacker = LoadTools.LoadGameObject("FightItems", ballName, Fight3D.instance.rootFightItems.gameObject).GetComponent<FightAttacker>();
        fightAttacker.SetData(position, endPosition, prefabHit, rootHit);
        WeaponFire(report.weaponIndex);
    }
}
