/*
 * A ship view built from transform anchors: weapons, ball targets, miss points, NPCs and disaster
 * spots are children of the root fields. SetData and SetSoldierGunners must run before StartFight,
 * which creates one weapon and one floating UI marker per entry of data.dicWeapon under the same
 * index. Fight reports then drive it: DisasterShow and DisasterRemove change the weapon views and
 * the matching data fields together, ShowReport launches a shell and spends ammo, and
 * SetWeaponInfo syncs ammo and reload state. Special-ball carriers are spawned under rootNpc and
 * later found there by id.
 */
using Fight;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightShipModel : FightShip {

    public Transform rootWeapon;
    public Transform rootBallPosition;
    public Transform rootMiss;
    public Transform rootNpc;
    public Transform rootDisaster;

    /// <summary>
    /// Weapon views keyed by weapon index, which is also the child index under rootWeapon.
    /// </summary>
    public Dictionary<int, FightShipWeapon> dicWeapon;
    /// <summary>
    /// Floating UI marker per weapon, with the same keys as dicWeapon.
    /// </summary>
    public Dictionary<int, UIFightWeapon> dicWeaponUI;
    private List<Vector3> _listBallPosition;
    /// <summary>
    /// Fire and leak objects, found again by type and pos when removed.
    /// </summary>
    private List<FightShipDisaster> _listDisaster;
    private bool _startFight;

    /// <summary>
    /// Ship state mirrored from reports; each weapon entry holds ammo, reload and disaster timings.
    /// </summary>
    public FightShipDataModel data;

    private FightSoldierGunnerData[] _soldierGunnerData;
    void Awake()
    {
        dicWeaponUI = new Dictionary<int, UIFightWeapon>();
        dicWeapon = new Dictionary<int, FightShipWeapon>();
        _listBallPosition = new List<Vector3>();
        _listDisaster = new List<FightShipDisaster>();

        data = new FightShipDataModel();
    }

    // Use this for initialization
    void Start () {
        // World positions are captured once, so later moves of the markers are not seen.
        for (int i = 0; i < rootBallPosition.childCount; i++){
            _listBallPosition.Add (rootBallPosition.GetChild (i).position);
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (!_startFight)
        {
            return;
        }
    }

    public void StartFight() { 
        _startFight = true;

        foreach (KeyValuePair<int, FightShipWeaponModel> kvp in data.dicWeapon)
        {
            int weaponIndex = kvp.Key;
            // Weapons past the end of the gunner array get a null gunner; _soldierGunnerData must
            // be set first, or reading its Length fails.
            AddWeapont(kvp.Key, "FightWeapon", "Weapon1", kvp.Value, weaponIndex < _soldierGunnerData.Length ? _soldierGunnerData[weaponIndex] : null);
        }
    }

    public void CarrySpecialBall(FightReportSpecialBall report) {
        GameObject item = LoadTools.LoadGameObject("RoleNpc", "Npc_specialBall", rootNpc.gameObject);
        // Same layer as the fire and leak objects; the ball's tap handler needs the picked object
        // to be this one.
        item.layer = LayerMask.NameToLayer("FightObject");
        FightSailorSpecialBall fightSailorSpecialBall = item.AddComponent<FightSailorSpecialBall>();
        // SetData starts the walk and the ball's fight clock, so it runs right after the component
        // is added.
        fightSailorSpecialBall.SetData(report.specialId, report.ball, report.fallStartTime, report.fallTime);
    }

    public FightShipWeapon AddWeapont(int index, string path, string name, FightShipWeaponModel weaponModel, FightSoldierGunnerData gunnerData)
    {
        GameObject rootWeaponChild = rootWeapon.GetChild(index).gameObject;
        GameObject item = LoadTools.LoadGameObject(path, name, rootWeaponChild);
        FightShipWeapon fightShipWeapon = item.GetComponent<FightShipWeapon>();
        fightShipWeapon.data = weaponModel;
        fightShipWeapon.SetGunner(gunnerData);

        // Dictionary.Add throws on a repeated index, so each weapon index may be added once per
        // ship.
        dicWeapon.Add(index, fightShipWeapon);

        UIFightWeapon uiFightWeapon = LuaTools.LoadUI("Fight3D", "UIWeapon", Fight3D.instance.rootUI).GetComponent<UIFightWeapon>();
        uiFightWeapon.data = weaponModel;
        // The marker hangs 2 units above the weapon.
        uiFightWeapon.transform.position = item.transform.position + new Vector3(0, 2.0f, 0);

        dicWeaponUI.Add(index, uiFightWeapon);

        return fightShipWeapon;
    }

    protected override Vector3 GetWeaponPosition(int index)
    {
        if (!dicWeapon.ContainsKey(index)){
            // An unknown index logs and yields the zero vector instead of throwing.
            Debug.LogError ("Error GetWeaponPosition " + index);
            return new Vector3 ();
        }
        return dicWeapon [index].rootFire.position;
    }

    public void SetData(FightShipData shipData) {
        data.SetData(shipData);
    }

    public void SetSoldierGunners(FightSoldierGunnerData[] v) {
        _soldierGunnerData = v;
    }

    public override Vector3 GetBallPosition(int index) {
        // Indexes 6 and above name a fixed marker; 5 and below, including 5, pick one of the first
        // five markers at random and jitter x and z by up to 2 units.
        if (index > 5)
        {
            return rootBallPosition.GetChild(index).position;
        }
        return rootBallPosition.GetChild(Random.Range(0, 5)).transform.position + new Vector3(Random.Range(-2f, 2f), 0, Random.Range(-2f, 2f));
    }

    public override Vector3 GetRandomMissPosition(){
        return rootMiss.GetChild(Random.Range(0, rootMiss.childCount)).transform.position;
    }

    public override GameObject GetHitPrefab(){
        return LoadTools.LoadPrefab("FightItems", "Our_NormalHit");
    }

    public override GameObject GetMissPrefab()
    {
        return LoadTools.LoadPrefab("FightItems", "Our_Miss0Hit");
    }

    protected override void WeaponFire(int index)
    {
        dicWeapon[index].Fire();
    }

    public void WeaponBroken(int index, float endTime) { 
        dicWeapon[index].Break(endTime);
    }

    public Vector3 GetDangerPos(int index) {

        // Out-of-range indexes fall back to the first disaster anchor.
        if (index >= rootDisaster.childCount) {
            return rootDisaster.GetChild(0).position;
        }
        return rootDisaster.GetChild(index).position;
    }

    public void AddDisaster(FightShipDisaster v) {
        _listDisaster.Add(v);
    }

    public override void DisasterShow(FightReportDisaster report){
        // Disaster types not listed here are ignored; each shown disaster gets a danger marker 2
        // units above its weapon, sailor or spawned object.
        switch (report.disaster)
        {
            case "weaponReload": //船只火炮重装
                // Reload only shows a marker; the weapon state is untouched.
                Fight3D.instance.AddUIFightDanger(report.disaster, report.pos, report.startTime, report.endTime, dicWeapon[report.pos].transform.position + new Vector3(0, 2.0f, 0));
                break;
            case "weapon":  //损坏
                data.dicWeapon[report.pos].brokenEndTime = report.endTime;
                WeaponBroken(report.pos, report.endTime);
                Fight3D.instance.AddUIFightDanger(report.disaster, report.pos, report.startTime, report.endTime, dicWeapon[report.pos].transform.position + new Vector3(0, 2.0f, 0));
                break;
            case "fire":  //着火
                GameObject item = LoadTools.LoadGameObject("FightItems", "ShipFire", gameObject);
                item.layer = LayerMask.NameToLayer("FightObject");
                // The object is placed at the disaster anchor for pos and registered so
                // DisasterRemove can destroy it by type and pos.
                item.transform.position = GetDangerPos (report.pos);
                FightShipDisaster fsd = item.GetComponent<FightShipDisaster>();
                fsd.type = "fire";
                fsd.pos = report.pos;
                AddDisaster(fsd);

                Fight3D.instance.AddUIFightDanger(report.disaster, report.pos, report.startTime, report.endTime, item.transform.position + new Vector3(0, 2.0f, 0));
                break;
            case "leaking": //漏水
                item = LoadTools.LoadGameObject ("FightItems", "ShipLeak", gameObject);
                item.transform.position = GetDangerPos (report.pos);
                item.layer = LayerMask.NameToLayer("FightObject");

                fsd = item.GetComponent<FightShipDisaster>();
                fsd.type = "leaking";
                fsd.pos = report.pos;
                AddDisaster(fsd);

                Fight3D.instance.AddUIFightDanger(report.disaster, report.pos, report.startTime, report.endTime, item.transform.position + new Vector3(0, 2.0f, 0));
                break;
            case "sailor": //水手受伤
                dicWeapon[report.pos].SailorHurt(report.endTime);

                // Sailor injury reuses the broken start and end fields, which DisasterRemove
                // clears for both weapon and sailor.
                data.dicWeapon[report.pos].brokenStartTime = report.startTime;
                data.dicWeapon[report.pos].brokenEndTime = report.endTime;

                // The injured sailor marker sits over the left role, the drunken one over the
                // right.
                Fight3D.instance.AddUIFightDanger(report.disaster, report.pos, report.startTime, report.endTime, dicWeapon[report.pos].leftRole.transform.position + new Vector3(0, 2.0f, 0));
                break;
            case "drunken":  //喝酒
                dicWeapon[report.pos].SailorDrunken(report.endTime);

                data.dicWeapon[report.pos].drunkenStartTime = report.startTime;
                data.dicWeapon[report.pos].drunkenEndTime = report.endTime;

                Fight3D.instance.AddUIFightDanger(report.disaster, report.pos, report.startTime, report.endTime, dicWeapon[report.pos].rightRole.transform.position + new Vector3(0, 2.0f, 0));
                break;
        }
    }

    public override void DisasterRemove(string disaster, int pos)  {
        if (disaster == "weapon"){
            dicWeapon[pos].BreakEnd();
            data.dicWeapon[pos].brokenStartTime = 0;
            data.dicWeapon[pos].brokenEndTime = 0;
        }
        else if (disaster == "sailor") {
            dicWeapon[pos].SailorCure();
            data.dicWeapon[pos].brokenStartTime = 0;
            data.dicWeapon[pos].brokenEndTime = 0;
        }
        else if (disaster == "drunken")  {
            dicWeapon[pos].SailorDrunkenEnd();

            data.dicWeapon[pos].drunkenStartTime = 0;
            data.dicWeapon[pos].drunkenEndTime = 0;
        }
        else if (disaster == "weaponReload")  {
        }
        else if (disaster == "specialBallFall") {
            // For this type pos carries a specialId; the first carrier with that id ends its fall
            // early through Clear.
            FightSailorSpecialBall[] fssbs = rootNpc.GetComponentsInChildren<FightSailorSpecialBall>();
            for (int i = 0; i < fssbs.Length; i++) {
                if (fssbs[i].specialId == pos) {
                    fssbs[i].Clear();
                    break;
                }
            }
        }
        else{
            // The remaining types are the spawned fire and leak objects; only the first match for
            // type and pos is destroyed and removed.
            for (int i = 0; i < _listDisaster.Count; i++)
            {
                if (_listDisaster[i].type == disaster && _listDisaster[i].pos == pos)
                {
                    Destroy(_listDisaster[i].gameObject);
                    _listDisaster.RemoveAt(i);
                    break;
                }
            }
        }
    }

    public override void Win()
    {
        StartCoroutine(DoSpineWin());
    }

    IEnumerator DoSpineWin() {
        Spine.Unity.SkeletonAnimation[] arr = this.transform.GetComponentsInChildren<Spine.Unity.SkeletonAnimation>();
        List<Spine.Unity.SkeletonAnimation> list = new List<Spine.Unity.SkeletonAnimation>(arr);
        // The first animation starts at the end of the current frame.
        yield return new WaitForEndOfFrame();

        while (list.Count > 0) {
            int randomInt = Random.Range(0, list.Count);
            // Each skeleton is picked once in random order; those without a win animation are
            // skipped, and after each pick a 30% chance of a 0.1 to 0.3 second pause staggers the
            // celebration.
            if (list[randomInt].state.Data.skeletonData.FindAnimation("win") != null) {
                list[randomInt].state.SetAnimation(0, "win", true);
            }
            list.RemoveAt(randomInt);
            if (Random.Range(0f, 1f) < 0.3f) {
                yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
            }
        }
    }

    public override Vector3 GetDangerPos(FightReportDisasterHurt v) {
        return GetDangerPos(v.pos);
    }

    public void UpdateAttackData(int weaponIndex, float time){
        // Records the shot locally until the next weapon info report: clears the queued ball id
        // and spends one ball, refreshing the weapon's count.
        data.dicWeapon[weaponIndex].lastFireTime = time;
        data.dicWeapon[weaponIndex].nextBallId = 0; //不用浪费数据
        data.dicWeapon[weaponIndex].ballNum--;
        dicWeapon[weaponIndex].SetBallNum(data.dicWeapon[weaponIndex].ballNum);
    }

    public void SetWeaponInfo(FightReportWeaponInfo report) {
        int index = report.index;
        // A new reload is detected with the old values, before they are overwritten below: the
        // last reload ended before the last shot and the reported one ends after it. E.g. reload
        // end 10, last shot 12, reported reload 15: a carrier is spawned and walks to the weapon's
        // shell point, in rootNpc space, in 15 minus the current fight time.
        if (data.dicWeapon[index].reloadEndTime < data.dicWeapon[index].lastFireTime && report.reloadTime > data.dicWeapon[index].lastFireTime) {
            GameObject item = LoadTools.LoadGameObject("RoleNpc", "fatSailor", rootNpc.gameObject);
            item.name = "carryball_" + index;
            FightSailorCannonBoy cannonBoy = item.AddComponent<FightSailorCannonBoy>();
            cannonBoy.ReloadTo(rootNpc.InverseTransformPoint(dicWeapon[index].paodan.transform.position), report.reloadTime - Fight3D.instance.fc.GetTime());
        }

        data.dicWeapon[index].lastFireTime = report.lastFireTime;
        data.dicWeapon[index].fireCd = report.fireCd;
        data.dicWeapon[index].ballNum = report.ballNum;
        data.dicWeapon[index].reloadEndTime = report.reloadTime;
        data.dicWeapon[index].nextBallId = report.ballId;
        dicWeapon[index].SetBallNum(data.dicWeapon[index].ballNum);
    }


    public override void ShowReport(FightReportAttack report, Vector3 endPosition, GameObject prefabHit, Transform rootHit) {
        Vector3 position = GetWeaponPosition(report.weaponIndex);
        string ballName = "Shell00001";
        // Ball types 1 to 4 pick Shell00002 to Shell00005; any other value keeps Shell00001.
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
        else if (report.ballType == 4) {
            ballName = "Shell00005";
        }

        // The shell flies from the weapon's fire point to endPosition, then the weapon plays its
        // fire and ammo is spent.
        FightAttacker fightAttacker = LoadTools.LoadGameObject("FightItems", ballName, Fight3D.instance.rootFightItems.gameObject).GetComponent<FightAttacker>();
        fightAttacker.SetData(position, endPosition, prefabHit, rootHit);
        WeaponFire(report.weaponIndex);
        UpdateAttackData(report.weaponIndex, report.time);

        // One of two fire sounds, each with even odds.
        AppBoot.instance.sound.PlaySound(Random.Range(0f, 1f) < 0.5f ? "SE_me_fire01" : "SE_me_fire02");
    }
}
