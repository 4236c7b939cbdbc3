/*
 * Drives the 3D presentation of a ship battle. InitFight deserializes the battle JSON, picks a PvP
 * or normal fight composite, and spawns one ship view per user ID into _dicPlayerShip. Once
 * StartFight sets _isFight, each Update asks the composite for the reports produced during that
 * frame's deltaTime and dispatches them by their type string to the DoReport overloads. Those
 * overloads spawn damage labels, effects and buff objects, and shake the camera or a ship. Most
 * reports are then passed to the Lua function given to SetReportFunction, so it has to be set
 * before the first reports arrive.
 */
using DG.Tweening;
using Fight;
using SLua;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// SLua generates Lua bindings for this class and leaves out members marked DoNotToLua, so Lua sees
/// rootUI, rootFight, fc, isFight and the public methods.
/// </summary>
[CustomLuaClassAttribute]
public class Fight3D : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it holds a live Fight3D only while one exists.
    /// </summary>
    [DoNotToLua]
    public static Fight3D instance;

    /// <summary>
    /// Registered with EasyTouch in Awake, and shaken by the hurt handler when the own ship takes a
    /// heavy hit.
    /// </summary>
    [DoNotToLua]
    public Camera cameraFight;

    public Transform rootUI;

    /// <summary>
    /// Parent for the enemy ship objects loaded by InitEnemy and InitPvpEnemy.
    /// </summary>
    [DoNotToLua]
    public Transform rootEnemy;

    public Transform rootFight;

    /// <summary>
    /// Parent for the own ship model loaded by InitPlayer and InitPvpPlayer.
    /// </summary>
    [DoNotToLua]
    public Transform rootShip;

    [DoNotToLua]
    public Transform rootFightObject;

    /// <summary>
    /// Parent for skill hit effects and buff performance objects; the die handler destroys all of
    /// its children.
    /// </summary>
    [DoNotToLua]
    public Transform rootFightItems;    

    /// <summary>
    /// Filled by InitFight; _owerId and the camera shake threshold read from it, so no report
    /// handler works before InitFight.
    /// </summary>
    private FightData _fightData;

    /// <summary>
    /// FightPvpComposite when fightType is 30, FightComposite otherwise; it produces the reports
    /// consumed in Update.
    /// </summary>
    private IFightComposite _fc;

    /// <summary>
    /// Ship views keyed by user ID; every handler looks ships up here, so each report must name an
    /// ID that was registered during init.
    /// </summary>
    private Dictionary<string, FightShip> _dicPlayerShip;

    /// <summary>
    /// Spawned buff objects keyed as playerId_buffId, so there is at most one per player and buff.
    /// </summary>
    private Dictionary<string, GameObject> _dicPlayerBuffObj;

    private List<FightReport> _listReport;

    /// <summary>
    /// Grows by one with each skill hurt label; its parity alternates an x offset of 0 or 1.5
    /// between consecutive labels.
    /// </summary>
    private int _skillHurtShowOff;

    /// <summary>
    /// Landing point of each attack, keyed by attack report id; the hurt label for that attack
    /// appears 1 unit above it.
    /// </summary>
    private Dictionary<int, Vector3> _dicAttackPos;

    /// <summary>
    /// Per-frame label counters, one for the own ship and one for other ships. Update resets both
    /// to 0, so labels in the same frame step sideways: 0, 1.5, 3 for the own ship and 0, 2.5, 5
    /// for others.
    /// </summary>
    private int _showDamageIndex1;

    private int _showDamageIndex2;

    private string _owerId { get { return _fightData.selfBattleData.userData.userID; } }

    /// <summary>
    /// Casts to FightShipModel; both player init methods store a FightShipModel under the own user
    /// ID.
    /// </summary>
    private FightShipModel _owerShip { get { return _dicPlayerShip[_owerId] as FightShipModel; } }

    /// <summary>
    /// Gates Update: set by StartFight and PlayFight, cleared by PauseFight and by a die report.
    /// </summary>
    private bool _isFight;

    /// <summary>
    /// Holds the latest shake, shared by the camera shake and the ship rotation shake. A new shake
    /// first kills an unfinished one with complete set to true, so two shakes never stack.
    /// </summary>
    private Tweener _tweener;

    public IFightComposite fc { get { return _fc; } }

    /// <summary>
    /// Creates the collections before any init or report call can use them, and registers
    /// cameraFight with EasyTouch.
    /// </summary>
    private void Awake()
    {
        instance = this;
        _dicPlayerShip = new Dictionary<string, FightShip>();
        _dicPlayerBuffObj = new Dictionary<string, GameObject>();
        _listReport = new List<FightReport>();
        _dicAttackPos = new Dictionary<int, Vector3>();

        EasyTouch.AddCamera(cameraFight, false);
    }

    /// <summary>
    /// Clears the static instance and unregisters the camera added in Awake.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        EasyTouch.RemoveCamera(cameraFight);
    }

    public void WeaponBallClick(int pos, int ball)
    {
        fc.WeaponBallClick(pos, ball);
    }

    /// <summary>
    /// fightType 30 selects PvP. _fc is created before the init calls because they register players
    /// on it or set its main player. Each side gets the other side's user ID as its target,
    /// hpBouns1 goes to self and hpBouns2 to the enemy, and shipFaction is used only outside PvP.
    /// </summary>
    public void InitFight(int fightType, string fightDataString, float hpBouns1, float hpBouns2, int shipFaction)
    {
        _fightData = SimpleJson.SimpleJson.DeserializeObject<FightData>(fightDataString);
        if (fightType == 30)
        {
            _fc = new FightPvpComposite();
            InitPvpPlayer(_fightData.selfBattleData, _fightData.enemyBattleData.userData.userID, hpBouns1);
            InitPvpEnemy(_fightData.enemyBattleData, _fightData.selfBattleData.userData.userID, hpBouns2);
        }
        else
        {
            _fc = new FightComposite();
            InitPlayer(_fightData.selfBattleData, _fightData.enemyBattleData.userData.userID, hpBouns1, shipFaction);
            InitEnemy(_fightData.enemyBattleData, _fightData.selfBattleData.userData.userID, hpBouns2);
        }
    }

    /// <summary>
    /// 初始化pvp敌人信息
    /// </summary>
    /// <param name="fightPlayerData"></param>
    /// <param name="targetId"></param>
    /// <param name="hpBouns"></param>
    private void InitPvpEnemy(FightPlayerData fightPlayerData, string targetId, float hpBouns)
    {
        FightAttributionShip fightAttributionShip = new FightAttributionShip();
        fightAttributionShip.Init(fightPlayerData.shipData);
        // The composite holds the enemy's combat state, and its id keys the spine view below.
        FightCompositePvpEnemy fightCompositePvpEnemy = new FightCompositePvpEnemy(fightPlayerData.userData.userID, fightAttributionShip, targetId, hpBouns);
        GameObject gameObjectShip = LoadTools.LoadGameObject("ShipSpine", fightPlayerData.shipData.ShipID, rootEnemy.gameObject);
        SkeletonAnimation skeletonAnimation = gameObjectShip.GetComponentInChildren<SkeletonAnimation>();
        skeletonAnimation.state.SetAnimation(0, "walk", true);
        // Switches to the skin at index 1, so the skeleton data needs at least two skins.
        skeletonAnimation.Skeleton.SetSkin(skeletonAnimation.Skeleton.Data.skins.Items[1].name);

        FightShipSpine fightShipSpine = gameObjectShip.AddComponent<FightShipSpine>();

        _dicPlayerShip[fightCompositePvpEnemy.id] = fightShipSpine;

        fightCompositePvpEnemy.InitSkill(new List<FightSkillData>(fightPlayerData.skillData));
    }

    /// <summary>
    /// 初始化敌人信息
    /// </summary>
    /// <param name="fightPlayerData"></param>
    /// <param name="targetId"></param>
    /// <param name="hpBouns"></param>
    private void InitEnemy(FightPlayerData fightPlayerData, string targetId, float hpBouns)
    {
        FightAttributionShip fightAttributionShip = new FightAttributionShip();
        fightAttributionShip.Init(fightPlayerData.shipData);
        // Loads the enemy by ship ID under rootEnemy. The prefab may lack a SkeletonAnimation or
        // already carry its own FightShip, so both cases are checked.
        GameObject gameObjectShip = LoadTools.LoadGameObject("ShipSpine", fightPlayerData.shipData.ShipID, rootEnemy.gameObject);
        SkeletonAnimation skeletonAnimation = gameObjectShip.GetComponentInChildren<SkeletonAnimation>();
        if (skeletonAnimation != null)
        {
            skeletonAnimation.state.SetAnimation(0, "walk", true);
        }
        // A prefab with its own FightShip keeps its default skin; only ships given a
        // FightShipSpine here switch to skin index 1.
        FightShip fightShip = gameObjectShip.GetComponent<FightShip>();
        if (fightShip == null)
        {
            fightShip = gameObjectShip.AddComponent<FightShipSpine>();
            if (skeletonAnimation != null) skeletonAnimation.Skeleton.SetSkin(skeletonAnimation.Skeleton.Data.skins.Items[1].name);
        }

        _dicPlayerShip[fightPlayerData.userData.userID] = fightShip;

        // The ship view builds the composite role, so the view type decides the role. InitEnemy
        // runs only in the non-PvP branch, where _fc is a FightComposite.
        FightCompositeRole fightCompositeRole = fightShip.CreateComposite(fightPlayerData.userData.userID, fightAttributionShip, targetId, hpBouns);
        (_fc as FightComposite).AddPlayer(fightCompositeRole);

        // Skills come from skillData and crew skills from seamanSkill, each copied into a new
        // list.
        fightCompositeRole.InitSkill(new List<FightSkillData>(fightPlayerData.skillData));
        fightCompositeRole.InitCrewSkill(new List<FightSkillData>(fightPlayerData.seamanSkill));
    }

    /// <summary>
    /// Spawns a danger marker under rootUI at a world position and gives it the disaster, the slot
    /// and its start and end times.
    /// </summary>
    internal void AddUIFightDanger(string disaster, int pos, float startTime, float endTime, Vector3 position)
    {
        GameObject obj = LuaTools.LoadUI("Fight3D", "UIFightDanger", rootUI);
        obj.transform.position = position;
        UIFightDanger uifd = obj.GetComponent<UIFightDanger>();
        uifd.SetData(disaster, pos, startTime, endTime);
    }

    /// <summary>
    /// 初始化pvp的舰船
    /// </summary>
    /// <param name="fightPlayerData"></param>
    /// <param name="targetId"></param>
    /// <param name="hpBouns"></param>
    private void InitPvpPlayer(FightPlayerData fightPlayerData, string targetId, float hpBouns)
    {
        FightAttributionShip fightAttributionShip = new FightAttributionShip();
        fightAttributionShip.Init(fightPlayerData.shipData);

        // The PvP prefab is chosen by camp, so camp 2 loads Ship2, whereas InitPlayer uses
        // shipFaction.
        GameObject gameObjectShip = LoadTools.LoadGameObject("FightShip", "Ship" + fightPlayerData.userData.camp, rootShip.gameObject);
        FightShipModel fightShipModel = gameObjectShip.GetComponent<FightShipModel>();
        fightShipModel.SetSoldierGunners(fightPlayerData.soldierGunners);
        // Stored under the self user ID, so _owerShip resolves to this model, and the same ID
        // becomes the PvP composite's main player.
        _dicPlayerShip[fightPlayerData.userData.userID] = fightShipModel;

        (_fc as FightPvpComposite).mainPlayerId = fightPlayerData.userData.userID;
    }

    /// <summary>
    /// 初始化舰船
    /// </summary>
    /// <param name="fightPlayerData"></param>
    /// <param name="targetId"></param>
    /// <param name="hpBouns"></param>
    /// <param name="shipFaction"></param>
    private void InitPlayer(FightPlayerData fightPlayerData, string targetId, float hpBouns, int shipFaction)
    {
        FightAttributionShip fightAttributionShip = new FightAttributionShip();
        fightAttributionShip.Init(fightPlayerData.shipData);

        FightCompositePlayer fightCompositePlayer = new FightCompositePlayer(fightPlayerData.userData.userID, fightAttributionShip, targetId, hpBouns);
        // The view is the prefab "Ship" plus shipFaction under rootShip, so faction 1 loads Ship1.
        GameObject gameObjectShip = LoadTools.LoadGameObject("FightShip", "Ship" + shipFaction, rootShip.gameObject);
        FightShipModel fightShipModel = gameObjectShip.GetComponent<FightShipModel>();
        // Keyed by the composite id, which was given the self user ID, so _owerShip finds this
        // model.
        _dicPlayerShip[fightCompositePlayer.id] = fightShipModel;
        fightShipModel.SetData(fightPlayerData.shipData);
        fightShipModel.SetSoldierGunners(fightPlayerData.soldierGunners);

        (_fc as FightComposite).AddPlayer(fightCompositePlayer);
        fightCompositePlayer.InitSkill(new List<FightSkillData>(fightPlayerData.skillData));
        fightCompositePlayer.InitCrewSkill(new List<FightSkillData>(fightPlayerData.seamanSkill));
    }

    /// <summary>
    /// 获取是否战斗正常运行
    /// </summary>
    public bool isFight { get { return _isFight; } }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public void StartFight()
    {
        // Setting _isFight lets the next Update pull reports; then the composite and the own ship
        // model start. InitFight must have run first.
        _isFight = true;

        _fc.StartFight();
        _owerShip.StartFight();
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    /// <param name="skillId"></param>
    public void CaskSkill(string skillId)
    {
        // Passes the skill id to the composite as a card use; its effects show up through later
        // reports.
        _fc.UseCard(skillId);
    }

    /// <summary>
    /// 暂停战斗
    /// </summary>
    public void PauseFight()
    {
        // Update returns before calling GetReport while paused, so paused time is never fed to the
        // composite.
        _isFight = false;
    }

    /// <summary>
    /// 继续战斗
    /// </summary>
    public void PlayFight()
    {
        _isFight = true;
    }

    private void DoReport(FightReportDie report)
    {
        // Stops the loop and plays Fail on the dead player's ship and Win on every other ship.
        _isFight = false;
        foreach (var playerShip in _dicPlayerShip)
        {
            if (playerShip.Key == report.playerId)
            {
                playerShip.Value.Fail();
            }
            else
            {
                playerShip.Value.Win();
            }
        }

        // Clears all effects and buff objects under rootFightItems.
        List<GameObject> listRemove = new List<GameObject>();
        for (int i = 0; i < rootFightItems.childCount; i++)
        {
            listRemove.Add(rootFightItems.GetChild(i).gameObject);
        }
        for (int i = 0; i < listRemove.Count; i++)
        {
            Destroy(listRemove[i]);
        }
    }

    /// <summary>
    /// Uses the crit label when isCrit and appends a # marker, so a crit of 120 shows -120#.
    /// </summary>
    private void DoReport(FightReportHurt frh)
    {
        FightDamageLabel fightDamageLabel = null;
        if (frh.isCrit)
        {
            fightDamageLabel = LoadTools.LoadGameObject("Fight3D", "FightDamageCritLabel", rootUI.gameObject).GetComponent<FightDamageLabel>();
            fightDamageLabel.SetText("-" + frh.hurt + "#");
        }
        else
        {
            fightDamageLabel = LoadTools.LoadGameObject("Fight3D", "FightDamageLabel", rootUI.gameObject).GetComponent<FightDamageLabel>();
            fightDamageLabel.SetText("-" + frh.hurt);
        }
        // An attack report seen earlier records its landing point under the same id; without one,
        // the label sits at the ship's position.
        if (_dicAttackPos.ContainsKey(frh.attackId))
        {
            fightDamageLabel.transform.position = _dicAttackPos[frh.attackId] + new Vector3(0, 1, 0);
        }
        else
        {
            fightDamageLabel.transform.position = _dicPlayerShip[frh.playerId].transform.position;
        }

        if (frh.playerId == _owerId)
        {
            if (frh.hurt > 0)
            {
                AppBoot.instance.sound.PlaySound("SE_me_hurtdeck");
            }
            else
            {
                AppBoot.instance.sound.PlaySound("SE_me_miss");
            }
            // Shakes the camera when one hit exceeds 6% of the ship's HP, so with HP 5000 the hurt
            // must be above 300.
            if (frh.hurt > _fightData.selfBattleData.shipData.HP * 0.06f)
            {
                if (_tweener != null && !_tweener.IsComplete())
                {
                    _tweener.Kill(true);
                }
                _tweener = cameraFight.transform.DOShakePosition(1, 0.2f, 10, 90, false, true);
            }

            fightDamageLabel.SizeNear();
        }
        else
        {
            fightDamageLabel.SizeFar();
        }
    }

    private void DoReport(FightReportSkillDone fightReportSkillDone)
    {
        // Skill info is keyed as skillId_level, so skill 1001 at level 3 uses 1001_3.
        FightSkillInfo fightSkillInfo = StaticData.dicSkillInfo[fightReportSkillDone.skillId + "_" + fightReportSkillDone.level];
        // SkillHitEffect1 plays when the target is not the own player and SkillHitEffect2 when it
        // is; an empty name spawns nothing.
        if (fightReportSkillDone.targetId != _owerId)
        {
            if (!string.IsNullOrEmpty(fightSkillInfo.SkillHitEffect1))
            {
                LoadTools.LoadGameObject("FightItems", fightSkillInfo.SkillHitEffect1, rootFightItems.gameObject);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(fightSkillInfo.SkillHitEffect2))
            {
                LoadTools.LoadGameObject("FightItems", fightSkillInfo.SkillHitEffect2, rootFightItems.gameObject);
            }
        }
    }

    /// <summary>
    /// Positive hurt shows a skill damage label. Zero or negative hurt shows a restore label with
    /// the absolute value, so -40 shows +40.
    /// </summary>
    private void DoReport(FightReportSkillHurt fightReportSkillHurt)
    {
        float frame = 1.5f;
        // Parity offset of 0 or 1.5 on x, added on top of the per-frame stepping below.
        Vector3 offset = new Vector3(frame * (_skillHurtShowOff++ % 2), 0, 0);

        FightDamageLabel f = null;
        if (fightReportSkillHurt.hurt > 0)
        {
            f = LoadTools.LoadGameObject("Fight3D", "FightDamageSkillLabel", rootUI.gameObject).GetComponent<FightDamageLabel>();
            f.SetText("-" + fightReportSkillHurt.hurt);
        }
        else
        {
            f = LoadTools.LoadGameObject("Fight3D", "FightDamageRestoreLabel", rootUI.gameObject).GetComponent<FightDamageLabel>();
            f.SetText("+" + Mathf.Abs(fightReportSkillHurt.hurt)); 
        }

        if (fightReportSkillHurt.playerId == _owerId)
        {
            // Own ship: the label sits 2.5 up and steps 1.5 on x per label this frame.
            f.transform.position = _dicPlayerShip[fightReportSkillHurt.playerId].transform.position + new Vector3(_showDamageIndex1++ * 1.5f, 2.5f, 0);
            f.SizeNear();
        }
        else
        {
            // Other ships: the label sits 5 up and -10 on z and steps 2.5 per label. The ship then
            // rolls up to 10 degrees around z for 2 seconds after a 0.5 second delay.
            f.transform.position = _dicPlayerShip[fightReportSkillHurt.playerId].transform.position + new Vector3(_showDamageIndex2++ * 2.5f, 5, -10);
            if (_tweener != null && !_tweener.IsComplete())
            {
                _tweener.Kill(true);
            }
            _tweener = _dicPlayerShip[fightReportSkillHurt.playerId].transform.DOShakeRotation(2, new Vector3(0, 0, 10), 4, 90, true);
            _tweener.SetDelay(0.5f);
            f.SizeFar();
        }

        f.transform.position += offset;
    }

    private void DoReport(FightReportWeaponInfo report)
    {
        // Only the own ship model shows weapon info; Update never forwards this report type to Lua
        // either.
        if (report.playerId == _owerId)
        {
            _owerShip.SetWeaponInfo(report);
        }        
    }

    private void DoReport(FightReportBuffAdd fightReportBuffAdd)
    {
        // A repeated add while the key exists is ignored.
        if (_dicPlayerBuffObj.ContainsKey(fightReportBuffAdd.playerId + "_" + fightReportBuffAdd.buffId))
        {
            return;
        }
        FightBuffInfo fightBuffInfo = StaticData.dicBuffInfo[fightReportBuffAdd.buffId];
        // The own player uses selfPerformance and others use targetPerformance. An empty name or a
        // failed load stores nothing, so a later remove does nothing.
        if (fightReportBuffAdd.playerId == _owerId)
        {
            if (!string.IsNullOrEmpty(fightBuffInfo.selfPerformance))
            {
                GameObject obj = LoadTools.LoadGameObject("FightItems", fightBuffInfo.selfPerformance, rootFightItems.gameObject);
                if (obj == null)
                {
                    return;
                }
                else
                {
                    _dicPlayerBuffObj.Add(fightReportBuffAdd.playerId + "_" + fightReportBuffAdd.buffId, obj);
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(fightBuffInfo.targetPerformance))
            {
                GameObject obj = LoadTools.LoadGameObject("FightItems", fightBuffInfo.targetPerformance, rootFightItems.gameObject);
                if (obj == null)
                {
                    return;
                }
                else
                {
                    _dicPlayerBuffObj.Add(fightReportBuffAdd.playerId + "_" + fightReportBuffAdd.buffId, obj);
                }
            }
        }
    }

    /// <summary>
    /// Works like skill hurt but uses the debuff label with a trailing #; a negative value shows as
    /// a restore label with its sign flipped.
    /// </summary>
    private void DoReport(FightReportBuffHurt fightReportBuffHurt)
    {
        FightDamageLabel f = null;
        if (fightReportBuffHurt.hurt > 0)
        {
			f = LoadTools.LoadGameObject("Fight3D", "FightDamageDebuffLabel", rootUI.gameObject).GetComponent<FightDamageLabel>();
         	f.SetText("-" + fightReportBuffHurt.hurt+"#");
        }
        else
        {
            f = LoadTools.LoadGameObject("Fight3D", "FightDamageRestoreLabel", rootUI.gameObject).GetComponent<FightDamageLabel>();
            f.SetText("+" + -fightReportBuffHurt.hurt);
        }
        
        if (fightReportBuffHurt.playerId == _owerId)
        {
            f.transform.position = _dicPlayerShip[fightReportBuffHurt.playerId].transform.position + new Vector3(_showDamageIndex1++ * 1.5f, 2.5f, 0);
            f.SizeNear();
        }
        else
        {
            f.transform.position = _dicPlayerShip[fightReportBuffHurt.playerId].transform.position + new Vector3(_showDamageIndex2++ * 2.5f, 5, -10);
            f.SizeFar();
        }
    }

    private void DoReport(FightReportBuffRemove fightReportBuffRemove)
    {
        // Destroys and forgets the stored buff object; nothing happens if none was stored.
        if (_dicPlayerBuffObj.ContainsKey(fightReportBuffRemove.playerId + "_" + fightReportBuffRemove.buffId))
        {
            Destroy(_dicPlayerBuffObj[fightReportBuffRemove.playerId + "_" + fightReportBuffRemove.buffId]);
            _dicPlayerBuffObj.Remove(fightReportBuffRemove.playerId + "_" + fightReportBuffRemove.buffId);
        }
    }

    private void DoReport(FightReportDisaster report)
    {
        // Disaster display is delegated to the affected ship view.
        _dicPlayerShip[report.playerId].DisasterShow(report);
    }

    private void DoReport(FightReportDisasterHurt fightReportDisasterHurt)
    {
        FightDamageLabel f = LoadTools.LoadGameObject("Fight3D", "FightDamageLabel", rootUI.gameObject).GetComponent<FightDamageLabel>();
        // The ship view gives the spot of the disaster that caused this damage.
        f.transform.position = _dicPlayerShip[fightReportDisasterHurt.playerId].GetDangerPos(fightReportDisasterHurt);
        f.SetText("-" + fightReportDisasterHurt.hurt);
        if (fightReportDisasterHurt.playerId != _owerId)
        {
            f.SizeFar();
        }
        else
        {
            f.SizeNear();
        }
    }

    private void DoReport(FightReportDisasterRelief report)
    {
        // Removes the shown disaster at that slot on the ship view.
        _dicPlayerShip[report.playerId].DisasterRemove(report.disaster, report.pos);
    }

    private void DoReport(FightReportPlayerInfo frh)
    {
    }

    private void DoReport(FightReportSkillCast report)
    {
        // Skill cast display is delegated to the casting ship view.
        _dicPlayerShip[report.playerId].ShowReport(report);
    }

    private void DoReport(FightReportSpecialBall fightReportSpecialBall)
    {
        // Special balls are shown only for the own ship.
        if (fightReportSpecialBall.playerId == _owerId)
        {
            _owerShip.CarrySpecialBall(fightReportSpecialBall);
        }
    }

    /// <summary>
    /// 处理战斗表现
    /// </summary>
    private void Update()
    {
        // The counters reset every frame, even while paused, so label stepping restarts at 0 for
        // each batch.
        _showDamageIndex1 = 0;
        _showDamageIndex2 = 0;
        if (!_isFight)
        {
            return;
        }

        _listReport.Clear();
        // The list is reused every frame; the composite fills it with the reports from the last
        // deltaTime seconds.
        _fc.GetReport(Time.deltaTime, ref _listReport);

        for (int i = 0; i < _listReport.Count; i++)
        {
            // Types without a case skip the switch. A die report clears _isFight, but the rest of
            // this frame's list is still processed.
            switch (_listReport[i].type)
            {
                case "attack":
                    DoReport(_listReport[i] as FightReportAttack);
                    break;
                case "die":
                    DoReport(_listReport[i] as FightReportDie);
                    break;
                case "hurt":
                    DoReport(_listReport[i] as FightReportHurt);
                    break;
                case "skillDone":
                    DoReport(_listReport[i] as FightReportSkillDone);
                    break;
                case "skillHurt":
                    DoReport(_listReport[i] as FightReportSkillHurt);
                    break;
                case "buffHurt":
                    DoReport(_listReport[i] as FightReportBuffHurt);
                    break;
                case "disasterHurt":
                    DoReport(_listReport[i] as FightReportDisasterHurt);
                    break;
                case "disaster":
                    DoReport(_listReport[i] as FightReportDisaster);
                    break;
                case "disasterRelief":
                    DoReport(_listReport[i] as FightReportDisasterRelief);
                    break;
                case "buffAdd":
                    DoReport(_listReport[i] as FightReportBuffAdd);
                    break;
                case "buffRemove":
                    DoReport(_listReport[i] as FightReportBuffRemove);
                    break;
                case "specialBall":
                    DoReport(_listReport[i] as FightReportSpecialBall);
                    break;
                case "weaponInfo":
                    DoReport(_listReport[i] as FightReportWeaponInfo);
                    break;
                case "skillCast":
                    DoReport(_listReport[i] as FightReportSkillCast);
                    break;
            }
            // Every report except attack, disasterState and weaponInfo also goes to Lua, including
            // die and unmatched types.
            if (_listReport[i].type != "attack" && _listReport[i].type != "disasterState" && _listReport[i].type != "weaponInfo")
            {
                _luaReportFun.call(_listReport[i]);
            }
        }
    }

    /// <summary>
    /// Lua callback that receives report objects; it is set through SetReportFunction.
    /// </summary>
    private LuaFunction _luaReportFun;

    public void SetReportFunction(LuaFunction luaReportFun)
    {
        _luaReportFun = luaReportFun;
    }

    private void DoReport(FightReportAttack report)
    {
        // A hit lands on the target's ball at attackPos, and a miss lands on a random miss spot.
        // The point is kept under the report id for the matching hurt label.
        Vector3 targetBallpos = report.isHit ? _dicPlayerShip[report.targetId].GetBallPosition(report.attackPos) : _dicPlayerShip[report.targetId].GetRandomMissPosition();
        _dicAttackPos[report.id] = targetBallpos;
        // The attacker's view shows the shot to that point with the target's hit or miss prefab.
        // It gets the target ship's transform on a hit and this object's transform on a miss.
        _dicPlayerShip[report.playerId].ShowReport(report, targetBallpos, 
            report.isHit ? _dicPlayerShip[report.targetId].GetHitPrefab() : _dicPlayerShip[report.targetId].GetMissPrefab(),
            report.isHit ? _dicPlayerShip[report.targetId].transform : this.transform);
    }

    internal void AddFightAttacker(string ballPrefab, bool isHit)
    {
    }

    public void DisasterRelief(string type, int pos)
    {
        // Forwards the player's relief of a disaster type at a slot to the composite.
        _fc.DisasterRelief(type, pos);
    }

    internal void AddSpecialBallReport(int pos, float startTime, float endTime)
    {
        // Builds a specialBallFall disaster for the own player and retypes it as
        // specialBallDisaster. It goes straight to Lua without passing through Update's dispatch.
        FightReportDisaster r = new FightReportDisaster(_owerId, "specialBallFall", pos, startTime,endTime);
        r.type = "specialBallDisaster";
        _luaReportFun.call(r);
    }
}
