/*
 * Runs fights end to end on Host and a Lua state. Scene registers every prefab the fight loads and
 * builds the Fight3D object tree. Start hands FightJson's battle data to the Lua Fight.Start,
 * whose report callback appends one "type:player:detail" entry per report to Fight.log. The tests
 * then step frames with Host.Step or Host.Run and check both that log, read back through Log or
 * Entries, and the scene objects. Some tests call FightComposite and its roles directly, and the
 * PvP test acts as the server over a local TCP socket.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Linq;
using Fight;
using SLua;
using Stubs;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests
{
    // The Lua side as the game's scripts drive a fight: InitFight, the report callback, StartFight.
    const string FightLua = @"
Fight = { log = {} }
function Fight.Start(f, t, json)
    Fight.log = {}
    f:SetReportFunction(function(r)
        local d = r.skillId or r.buffId or r.triggerId or r.attr or (r.disaster and r.disaster .. r.pos) or r.mp or r.hurt or ''
        Fight.log[#Fight.log + 1] = r.type .. ':' .. r.playerId .. ':' .. tostring(d)
    end)
    f:InitFight(t, json, 1, 1, 1)
    f:StartFight()
end
function Fight.Log() return table.concat(Fight.log, ',') end
function Fight.Card(card, icon, f, id)
    card.dragEndHandler = function() f:CaskSkill(id) icon:SetTime(4, 4) end
end
";

    // An enemy ship's skeleton: weapon, hit, fire and leak bones, and a second skin.
    const string ShipJson = "{\"bones\":[{\"name\":\"root\"},{\"name\":\"firePoint1\",\"parent\":\"root\"},{\"name\":\"firePoint2\",\"parent\":\"root\"},"
        + "{\"name\":\"firePoint3\",\"parent\":\"root\"},{\"name\":\"firePoint4\",\"parent\":\"root\"},{\"name\":\"firePoint5\",\"parent\":\"root\"},"
        + "{\"name\":\"attack1\",\"parent\":\"root\",\"x\":100},{\"name\":\"attackFire1\",\"parent\":\"root\"},{\"name\":\"attackLeakWater1\",\"parent\":\"root\"}],"
        + "\"skins\":{\"default\":{},\"star1\":{}},\"animations\":{\"walk\":{},\"death\":{}}}";

    /// <summary>
    /// stats goes just before the closing brace of shipData, so it must start with a comma:
    /// ",\"HP\":90000" ends shipData with ..."sailor":20,"HP":90000}, and "" adds nothing.
    /// </summary>
    static string Side(string id, string ship, string stats, string[] cards, string[] seamen)
    {
        return "{\"userData\":{\"userID\":\"" + id + "\",\"nickName\":\"" + id + "\",\"camp\":1},"
            + "\"shipData\":{\"ShipID\":\"" + ship + "\",\"HP\":3000,\"Attack\":100.0,\"Armor\":20.0,\"Hit\":90,\"Dodge\":10,\"Crit\":10,"
            + "\"RatesOfFire\":2,\"MP\":5,\"MPRS\":1.0,\"fire\":20,\"leaking\":20,\"sailor\":20" + stats + "},"
            + "\"skillData\":[" + Cards(cards) + "],\"seamanSkill\":[" + Cards(seamen) + "],"
            + "\"soldierGunners\":[{\"ResName\":\"Gunner_002\",\"star\":1,\"dress\":\"1234\"}]}";
    }

    static string Cards(string[] ids)
    {
        // Joins the ids into skillID objects, each at level 1: {"Skill101","Skill102"} gives
        // {"skillID":"Skill101","level":1},{"skillID":"Skill102","level":1}, and an empty array
        // gives "", so the JSON array comes out as [].
        return ids.Length == 0 ? "" : "{\"skillID\":\"" + string.Join("\",\"level\":1},{\"skillID\":\"", ids) + "\",\"level\":1}";
    }

    /// <summary>
    /// Deck is always the player's hand. MonsterDeck is the enemy's unless a test passes its own
    /// cards, and only MonsterDeck holds Skill104 and Skill105.
    /// </summary>
    static readonly string[] Deck = { "Skill101", "Skill102", "Skill103" }, MonsterDeck = { "Skill101", "Skill102", "Skill103", "Skill104", "Skill105" };
    /// <summary>
    /// None is the empty list tests pass to give a side no cards or no seamen. Passing null instead
    /// picks the default.
    /// </summary>
    static readonly string[] Crew = { "Seaman_aim", "Seaman_doctor", "Seaman_guard" }, None = { };

    // A fight of p1 (ship S1) against m1; stats are extra shipData fields that override the defaults.
    static string FightJson(string enemyShip, string selfStats = "", string enemyStats = "", string[] enemyCards = null, string[] selfCrew = null, string[] enemyCrew = null)
    {
        // A null argument falls back to a default: MonsterDeck for the enemy's cards, Crew for the
        // player's seamen, and Seaman_fixer alone for the enemy's.
        return "{\"selfBattleData\":" + Side("p1", "S1", selfStats, Deck, selfCrew ?? Crew)
            + ",\"enemyBattleData\":" + Side("m1", enemyShip, enemyStats, enemyCards ?? MonsterDeck, enemyCrew ?? new[] { "Seaman_fixer" }) + "}";
    }

    /// <summary>
    /// With null json the asset has no skeletonJSON. Scene shares one such asset as "blank" among
    /// the gunners, weapon roles and sailors.
    /// </summary>
    static SkeletonDataAsset Skeleton(string json)
    {
        SkeletonDataAsset a = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        if (json != null) a.skeletonJSON = new TextAsset(json) { name = "ship" };
        return a;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        // The new object already has a Transform, so Child<Transform> returns go.transform. Any
        // other T is added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static Transform Holder(GameObject parent, string name, int children)
    {
        Transform t = Child<Transform>(parent, name);
        // Places child i at x = 2i − 4 and z = i. Five children named weapon0 to weapon4 sit at x
        // = −4, −2, 0, 2 and 4.
        for (int i = 0; i < children; i++) Child<Transform>(t.gameObject, name + i).localPosition = new Vector3(i * 2 - 4, 0, i);
        return t;
    }

    static void Label(string name)
    {
        // Each damage-label prefab gets a FightDamageLabel whose text is a Text on the same
        // object, so l.text.text in the tests reads the shown number.
        Host.Prefab("Fight3D/" + name, go => { go.AddComponent<FightDamageLabel>().text = go.AddComponent<Text>(); go.AddComponent<DelayDestroyComponent>().time = 1; });
    }

    // The prefabs and scene objects the fight scene holds; returns the Fight3D.
    static Fight3D Scene()
    {
        // FightLua must run before Start, which calls Fight.Start on the Lua table it defines.
        Boot.Start();
        Boot.Lua(FightLua);
        SkeletonDataAsset blank = Skeleton(null);
        Host.AddAsset("RoleNpc/WalkingOnGunner_001", blank);
        Host.AddAsset("RoleNpc/Gunner_002", blank);
        foreach (string n in new[] { "FightDamageLabel", "FightDamageCritLabel", "FightDamageSkillLabel", "FightDamageRestoreLabel", "FightDamageDebuffLabel" }) Label(n);
        // QteTakesAFingerJustAcrossZero turns tfArea and waits on tfFinger's angle, so both must
        // be children of the prefab.
        Host.Prefab("Fight3D/UIFightDanger", go =>
        {
            UIFightDanger d = go.AddComponent<UIFightDanger>();
            d.objZone = new GameObject("zone");
            d.objZone.transform.SetParent(go.transform, false);
            d.tfArea = Child<Transform>(go, "area");
            d.tfFinger = Child<Transform>(go, "finger");
            d.img = go.AddComponent<Image>();
            d.icon = Child<Image>(go, "icon");
            d.speed = 2;
        });
        Host.Prefab("Fight3D/UIWeapon", go =>
        {
            UIFightWeapon w = go.AddComponent<UIFightWeapon>();
            w.imgCd = Child<Image>(go, "cd");
            w.objCd = w.imgCd.gameObject;
            w.imgBall = Child<Image>(go, "ball");
        });
        Host.Prefab("FightWeapon/Weapon1", go =>
        {
            FightShipWeapon w = go.AddComponent<FightShipWeapon>();
            w.rootRole = Child<Transform>(go, "role");
            w.rootFire = Child<Transform>(go, "fire");
            w.animator = go.AddComponent<Animator>();
            w.skinnedMeshRenderer = go.AddComponent<SkinnedMeshRenderer>();
            w.leftRole = Child<SkeletonAnimation>(go, "left");
            w.rightRole = Child<SkeletonAnimation>(go, "right");
            w.paodan = Child<SkeletonAnimation>(go, "paodan");
            w.rightRole.skeletonDataAsset = w.paodan.skeletonDataAsset = blank;
        });
        Host.Prefab("FightShip/Ship1", go =>
        {
            FightShipModel m = go.AddComponent<FightShipModel>();
            // rootNpc starts with no children. The sailors the tests look for appear under it
            // while the fight runs.
            m.rootWeapon = Holder(go, "weapon", 5);
            m.rootBallPosition = Holder(go, "ball", 8);
            m.rootMiss = Holder(go, "miss", 2);
            m.rootNpc = Holder(go, "npc", 0);
            m.rootDisaster = Holder(go, "disaster", 5);
        });
        // Monster1 is the one ship with real bones, and its star1 skin is what the opening test
        // expects on the near ship.
        Host.Prefab("ShipSpine/Monster1", go => go.AddComponent<SkeletonAnimation>().skeletonDataAsset = Skeleton(ShipJson));
        Host.Prefab("ShipSpine/Octopus", go =>
        {
            FightMonsterOctopusSpine o = go.AddComponent<FightMonsterOctopusSpine>();
            o.skeletonAnimation = go.AddComponent<Animator>();
            o.tentacleSkeletonAnimation = Child<Animator>(go, "tentacle");
        });
        Host.Prefab("ShipSpine/Shark", go =>
        {
            FightMonsterSharkSpine shark = go.AddComponent<FightMonsterSharkSpine>();
            (shark.skeletonAnimation = go.GetComponent<SkeletonAnimation>()).skeletonDataAsset = blank;
            shark.listSoldier = new List<SkeletonAnimator>();
            for (int i = 0; i < 3; i++) shark.listSoldier.Add(Child<SkeletonAnimator>(go, "soldier" + i));
        });
        // The tests find shells under rootFightItems by FightAttacker, and by the name "Shell0000"
        // plus a ball id plus one.
        for (int i = 1; i <= 5; i++) Host.Prefab("FightItems/Shell0000" + i, go => go.AddComponent<FightAttacker>());
        for (int i = 1; i <= 3; i++) Host.Prefab("FightItems/SharkArms" + i, go => go.AddComponent<FightAttacker>());
        // A null setup registers a bare object, enough for effects the tests only find by name,
        // such as BuffShieldSelf(Clone).
        foreach (string n in new[] { "Our_NormalHit", "Our_Miss0Hit", "EnemyFire", "Enemy_Miss0Hit", "Enemy_Burn_Burn", "Enemy_Leak_1_0", "BuffBurnSelf", "BuffBurnTarget", "BuffShieldSelf", "SharkArmsHit1", "SharkArmsHit2", "SharkArmsHit3" })
            Host.Prefab("FightItems/" + n, null);
        foreach (string n in new[] { "ShipFire", "ShipLeak" }) Host.Prefab("FightItems/" + n, go => go.AddComponent<FightShipDisaster>());
        Host.Prefab("RoleNpc/Npc_specialBall", go => { go.AddComponent<SkeletonAnimation>().skeletonDataAsset = blank; go.AddComponent<BoxCollider2D>(); });
        Host.Prefab("RoleNpc/fatSailor", go => go.AddComponent<SkeletonAnimation>().skeletonDataAsset = blank);
        Fight3D fight = null;
        // rootEnemy sits at z 30, in front of the camera at z −20.
        Host.Load(() =>
        {
            Camera cam = new GameObject("CameraFight").AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -20);
            fight = new GameObject("Fight3D").AddComponent<Fight3D>();
            fight.cameraFight = cam;
            GameObject root = fight.gameObject;
            fight.rootUI = Child<Transform>(root, "UI");
            fight.rootEnemy = Child<Transform>(root, "Enemy");
            fight.rootEnemy.localPosition = new Vector3(0, 0, 30);
            fight.rootFight = Child<Transform>(root, "Fight");
            fight.rootShip = Child<Transform>(root, "Ship");
            fight.rootFightObject = Child<Transform>(root, "Object");
            fight.rootFightItems = Child<Transform>(root, "Items");
        });
        // A fixed seed makes hits, dodges and crits come out the same on every run, which the
        // exact counts and values below need.
        Random.InitState(7);
        // One frame runs before the fight is started.
        Host.Step(1 / 30f);
        return fight;
    }

    static void Start(Fight3D fight, string json, int type = 1)
    {
        // Calls Fight.Start(f, t, json). It replaces the report callback, clears the log, runs
        // InitFight(t, json, 1, 1, 1), then StartFight. The PvP test passes type 30.
        LuaSvr.mainState.getTable("Fight").invoke("Start", fight, type, json);
    }

    // Steps frames until done holds, for at most a minute of play.
    static void Steps(System.Func<bool> done)
    {
        // 1800 frames at 1/30 s is the minute of play. The assert after the loop makes a timeout
        // fail the test.
        for (int i = 0; i < 1800 && !done(); i++) Host.Step(1 / 30f);
        Assert.True(done());
    }

    static string Log()
    {
        // Each entry's detail is the first of skillId, buffId, triggerId, attr, disaster joined to
        // pos, mp or hurt the report has, or empty: a fire at position 1 gives
        // "disaster:p1:fire1", a death "die:m1:".
        return (string)LuaSvr.mainState.getTable("Fight").invoke("Log");
    }

    [Fact]
    public void PveFightAgainstASharkReportsToLuaUntilOneSideDies()
    {
        Fight3D fight = Scene();
        Start(fight, FightJson("Shark"));
        // At most 120 s of play, stopping on the frame the fight ends.
        for (int i = 0; i < 30 * 120 && fight.isFight; i++) Host.Step(1 / 30f);
        string log = Log();
        Assert.Empty(Host.Exceptions);
        Assert.False(fight.isFight);
        // The 5.0 in these first entries matches the MP of 5 that Side gives both ships.
        Assert.StartsWith("playerInfo:p1:5.0,playerInfo:m1:5.0,skillQueue:p1:5.0", log);
        // Whichever side died, its die entry is the last one in the log.
        Assert.Matches(",die:(p1|m1):[^,]*$", log);
        foreach (string t in new[] { "hurt:", "skillCast:m1", "skillDone:m1", "buffAdd:", "disaster:", "disasterHurt:", "skillTrigger:p1:Seaman_" })
            Assert.Contains(t, log);
        Assert.DoesNotContain("attack:", log);
        FightMonsterSharkSpine shark = fight.rootEnemy.GetComponentInChildren<FightMonsterSharkSpine>();
        // Each shark soldier plays death exactly when m1 died, and not when p1 did.
        Assert.All(shark.listSoldier, a => Assert.Equal(log.EndsWith("die:m1:"), a.Translator.Animator.GetCurrentAnimatorStateInfo(0).IsName("death")));
    }

    [Fact]
    public void OctopusBossActsInTurnAndItsFireEnds()
    {
        Fight3D fight = Scene();
        // Neither side has cards or seamen, so the only skills logged are the octopus's own. Both
        // ships have 90000 HP, so nobody dies within the 31.1 s.
        Start(fight, FightJson("Octopus", ",\"HP\":90000,\"fire\":100,\"leaking\":0", ",\"HP\":90000,\"fire\":0,\"leaking\":0,\"sailor\":0", None, None, None));
        Host.Run(31.1f);
        string log = Log();
        Assert.Empty(Host.Exceptions);
        foreach (string skill in new[] { "OctopusSkill1", "OctopusSkill2", "OctopusSkill3", "OctopusSkill4" })
        {
            Assert.Contains("skillCast:m1:" + skill, log);
            Assert.Contains("skillDone:m1:" + skill, log);
        }
        // The five sailor disasters hit p1 at positions 0 to 4, one right after another.
        Assert.Contains("disaster:p1:sailor0,disaster:p1:sailor1,disaster:p1:sailor2,disaster:p1:sailor3,disaster:p1:sailor4", log);
        Assert.Contains("disaster:p1:leaking0", log);
        Assert.Contains("disaster:m1:fire1", log);
        Assert.Contains("disasterRelief:m1:fire1", log);
        FightMonsterOctopusSpine boss = fight.rootEnemy.GetComponentInChildren<FightMonsterOctopusSpine>();
        Assert.True(boss.skeletonAnimation.GetCurrentAnimatorStateInfo(0).IsName("skill1"));
    }

    [Fact]
    public void FightViewShowsShellsLabelsReloadsSailorsAndTheEnd()
    {
        Fight3D fight = Scene();
        // The enemy's 8000 HP against the player's 90000 lets the loop below run until m1 dies.
        Start(fight, FightJson("Monster1", ",\"HP\":90000", ",\"HP\":8000", None));
        Host.Run(1.1f);
        FightAttacker shell = fight.rootFightItems.GetComponentsInChildren<FightAttacker>()[0];
        Vector3 from = shell.transform.position;
        Host.Run(0.5f);
        Assert.True(shell.transform.position.y > from.y + 1);
        Host.Run(0.6f);
        // Unity's Object equality makes a destroyed object == null, so this sees the shell
        // destroyed within 1.1 s of play; a reference check would not.
        Assert.True(shell == null);
        Assert.Contains(fight.GetComponentsInChildren<Transform>(), t => t.name.EndsWith("Hit(Clone)") || t.name == "EnemyFire(Clone)");
        FightDamageLabel[] labels = fight.rootUI.GetComponentsInChildren<FightDamageLabel>();
        // A hit label shows a negative number at twice its normal scale.
        Assert.Contains(labels, l => l.text.text.StartsWith("-") && l.transform.localScale.x == 2);
        FightShipModel ship = fight.rootShip.GetComponentInChildren<FightShipModel>();
        Assert.Contains(ship.dicWeapon.Values, w => w.leftRole.AnimationName == "coverTheEars");
        FightSailorSpecialBall sailor = null;
        FightSailorCannonBoy boy = null;
        bool walked = false;
        // Each search keeps the first object it finds. walked records whether the special-ball
        // sailor was ever seen left of its parent's origin.
        for (int i = 0; i < 30 * 90 && fight.isFight; i++)
        {
            Host.Step(1 / 30f);
            sailor = sailor ?? ship.rootNpc.GetComponentInChildren<FightSailorSpecialBall>();
            walked |= sailor != null && sailor.transform.localPosition.x < 0;
            boy = boy ?? ship.rootNpc.GetComponentInChildren<FightSailorCannonBoy>();
        }
        Assert.Empty(Host.Exceptions);
        Assert.True(walked);
        Assert.NotNull((object)boy);
        Assert.EndsWith("die:m1:", Log());
        SkeletonAnimation enemy = fight.rootEnemy.GetComponentInChildren<SkeletonAnimation>();
        // Once m1 dies, the enemy skeleton plays death and every shell and item is cleared.
        Assert.Equal("death", MiniGameTests.Playing(enemy.state));
        Assert.Equal(0, fight.rootFightItems.childCount);
        Host.Run(8f);
        // Eight seconds later every weapon's right role plays win, and the time scale is back to
        // 1.
        Assert.All(ship.dicWeapon.Values, w => Assert.Equal("win", MiniGameTests.Playing(w.rightRole.state)));
        Assert.Equal(1f, Time.timeScale);
    }

    static void Set(object o, string field, object value)
    {
        // Writes a private instance field. Only fields declared on the object's own type are
        // found, and a wrong name gives null from GetField and so a NullReferenceException.
        o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);
    }

    [Fact]
    public void CardsTapsAndPauseChangeWhatTheFightReports()
    {
        Fight3D fight = Scene();
        Host.Prefab("Fight3D/Card", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<SkillCardDrag>();
            go.AddComponent<Image>();
            // SkillIconFill's private lists take the card's "cd" child as the object shown while
            // in time, and no object for out of time.
            Set(go.AddComponent<SkillIconFill>(), "_listInTime", new List<GameObject> { Child<Transform>(go, "cd").gameObject });
            Set(go.GetComponent<SkillIconFill>(), "_listOutTime", new List<GameObject>());
        });
        GameObject card = LoadTools.LoadGameObject("Fight3D", "Card", fight.rootUI.gameObject);
        Start(fight, FightJson("Monster1", ",\"HP\":90000", ",\"HP\":90000", None));
        // Lua sets the card's dragEndHandler to cast Skill101 and call icon:SetTime(4, 4), so a
        // drag ending anywhere casts the card.
        LuaSvr.mainState.getTable("Fight").invoke("Card", card.GetComponent<SkillCardDrag>(), card.GetComponent<SkillIconFill>(), fight, "Skill101");
        Host.Run(0.5f);
        // Four moves from (100, 100) to (600, 400), released over nothing, since no drop target is
        // given.
        Host.Drag(card, new Vector2(100, 100), new Vector2(600, 400));
        Host.Step(1 / 30f);
        Assert.Contains("skillCast:p1:Skill101,skillQueue:p1:5.0", Log());
        // After the drag the card has returned to its anchored origin.
        Assert.Equal(Vector2.zero, ((RectTransform)card.transform).anchoredPosition);
        Host.Run(1.1f);
        Assert.Contains("skillDone:p1:Skill101", Log());
        Assert.Contains("skillHurt:m1:Skill101", Log());
        Assert.Contains("buffAdd:m1:Buff_burn", Log());
        Assert.NotNull(fight.rootFightItems.Find("BuffBurnTarget(Clone)"));
        Assert.InRange(card.GetComponent<Image>().fillAmount, 0.5f, 0.65f);
        // The cd child is shown while the card is on cooldown.
        Assert.True(card.transform.Find("cd").gameObject.activeSelf);

        // The special-ball sailor, tapped, gives one weapon its ball for the next shot.
        FightShipModel ship = fight.rootShip.GetComponentInChildren<FightShipModel>();
        FightSailorSpecialBall sailor = null;
        Steps(() => (sailor = ship.rootNpc.GetComponentInChildren<FightSailorSpecialBall>()) != null);
        Host.Step(1 / 30f);
        // The sailor's position is moved onto the z = 0 plane before projecting, and the touch
        // begins and ends a frame apart, as a tap would.
        Vector3 p = fight.cameraFight.WorldToScreenPoint(sailor.transform.position - new Vector3(0, 0, sailor.transform.position.z));
        Host.Touch(0, p, TouchPhase.Began);
        Host.Step(1 / 30f);
        Host.Touch(0, p, TouchPhase.Ended);
        Host.Step(1 / 30f);
        // Single also asserts that the tap loaded exactly one weapon.
        FightShipWeaponModel loaded = ship.data.dicWeapon.Values.Single(w => w.nextBallId != 0);
        Assert.True(ship.dicWeaponUI[loaded.index].imgBall.gameObject.activeSelf);
        int ball = loaded.nextBallId;
        // The ball id is reset to 0 when the shot is fired, and that shot uses the matching shell
        // prefab.
        Steps(() => loaded.nextBallId == 0);
        Assert.NotNull(fight.rootFightItems.Find("Shell0000" + (ball + 1) + "(Clone)"));

        Boot.Call(fight, "PauseFight");
        // Pausing must freeze both the fight clock and the log for 3 s of frames. After PlayFight
        // the clock gains nearly the full 3 s.
        float time = fight.fc.GetTime();
        string log = Log();
        Host.Run(3f);
        Assert.Equal(time, fight.fc.GetTime());
        Assert.Equal(log, Log());
        Boot.Call(fight, "PlayFight");
        Host.Run(3f);
        Assert.True(fight.fc.GetTime() > time + 2.9f);
        Assert.NotEqual(log, Log());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LuaReadsAndWritesSpecialBallAndTriggerReports()
    {
        // The fields of these two reports' own wrappers, and the trigger report made in Lua; the
        // fields of FightReport itself are read by every fight test's report callback.
        Boot.Start();
        // The four fields concatenate in Lua: the ints 3 and 2 print bare and the floats 4.5 and 8
        // with a decimal, so the constructor's values give "324.58.0". The writes back to ball and
        // fallTime must reach the C# object.
        LuaFunction wrappers = (LuaFunction)Boot.Lua(@"return function(b)
            local s = b.specialId .. b.ball .. b.fallStartTime .. b.fallTime
            b.ball = 4
            b.fallTime = 2.5
            local t = FightReportSkillTrigger('p1', 'Seaman_aim')
            t.triggerId = t.triggerId .. '!'
            return s, t
        end");
        FightReportSpecialBall ball = new FightReportSpecialBall("p1", 3, 2, 4.5f, 8f);
        object[] r = (object[])wrappers.call(ball);
        Assert.Equal("324.58.0", r[0]);
        Assert.Equal(4, ball.ball);
        Assert.Equal(2.5f, ball.fallTime);
        Assert.Equal("Seaman_aim!", ((FightReportSkillTrigger)r[1]).triggerId);
    }

    [Fact]
    public void HitCritAndDamageFollowBallAndTarget()
    {
        FightComposite fc = new FightComposite();
        FightAttributionShip target = new FightAttributionShip { hp = 4000, armor = 20, damageReduction = 0.05f };
        FightAttributionShip full = new FightAttributionShip { hp = 5000 };
        FightAttributionBall ball = new FightAttributionBall { attack = 100, damageBonus = 0.1f };
        // 100 × 100 / 120 is attack against armor 20, and 1.05 matches 1 + damageBonus 0.1 −
        // damageReduction 0.05, about 87.5. With armorPiercing 1 the armor term goes: 100 × 1.05 =
        // 105. With damageHpMax 0.1 the result is a tenth of full's hp, 5000 × 0.1 = 500.
        Assert.Equal(100f * 100 / 120 * 1.05f, fc.GetDamage(ball, target, full), 3);
        ball.armorPiercing = 1;
        Assert.Equal(105f, fc.GetDamage(ball, target, full), 3);
        ball.damageHpMax = 0.1f;
        Assert.Equal(500f, fc.GetDamage(ball, target, full), 3);
        // mustHit wins over dodgeMust, dodgeMust wins over a hit of 100, and a hit equal to the
        // dodge (30 against 30) misses. mustCrit always crits, and a crit of 0 never does.
        Assert.True(fc.CheckHit(new FightAttributionBall { mustHit = 1 }, new FightAttributionShip { dodgeMust = 1 }));
        Assert.False(fc.CheckHit(new FightAttributionBall { hit = 100 }, new FightAttributionShip { dodgeMust = 1 }));
        Assert.False(fc.CheckHit(new FightAttributionBall { hit = 30 }, new FightAttributionShip { dodge = 30 }));
        Assert.True(fc.CheckCrit(new FightAttributionBall { mustCrit = 1 }));
        Assert.False(fc.CheckCrit(new FightAttributionBall { crit = 0 }));
    }

    static string[] Entries(string prefix)
    {
        // Splits on commas and matches by prefix, so "hurt:p1:" picks only hurt entries for p1,
        // not disasterHurt or skillHurt ones.
        return Log().Split(',').Where(e => e.StartsWith(prefix)).ToArray();
    }

    [Fact]
    public void ShieldAbsorbsHitsUntilSpentAndGoesWithItsBuff()
    {
        Fight3D fight = Scene();
        // The enemy has no crits, disasters, cards or seamen, so every hurt on p1 comes from plain
        // shots.
        Start(fight, FightJson("Monster1", ",\"HP\":90000", ",\"Crit\":0,\"fire\":0,\"leaking\":0,\"sailor\":0", None, None, None));
        FightCompositeRole p1 = ((FightComposite)fight.fc).GetRole("p1");
        p1.BuffAdd("Buff_shield", "p1");
        Host.Step(1 / 30f);
        Assert.NotNull(fight.rootFightItems.Find("BuffShieldSelf(Clone)"));
        Host.Run(2.2f);
        string[] hurts = Entries("hurt:p1:");
        // The first hit is taken wholly by the shield. The hp check counts 83 lost per hurt entry,
        // less the 300 − shield the shield soaked.
        Assert.Equal("hurt:p1:0", hurts[0]);
        Assert.Equal(90000 - (83 * hurts.Length - (300 - p1.shield)), p1.hp);
        Host.Run(4f);
        Assert.Contains("buffRemove:p1:Buff_shield", Log());
        // Once the buff is removed, the remaining shield is zeroed and its effect object is
        // destroyed.
        Assert.Equal(0, p1.shield);
        Assert.Null(fight.rootFightItems.Find("BuffShieldSelf(Clone)"));
    }

    [Fact]
    public void BuffsLastTheirTimeTheirOwnersShotsOrTheHitsTaken()
    {
        Fight3D fight = Scene();
        Start(fight, FightJson("Monster1", ",\"HP\":90000,\"Dodge\":100", ",\"HP\":90000", None, None, None));
        FightComposite fc = (FightComposite)fight.fc;
        FightCompositeRole p1 = fc.GetRole("p1"), m1 = fc.GetRole("m1");
        m1.BuffAdd("Buff_burn", "p1");
        p1.BuffAdd("Buff_rage", "p1");
        m1.BuffAdd("Buff_guard", "m1");
        p1.BuffAdd("Buff_mp", "p1");
        // Rage lifts attack from 100 to 150 and the mp buff lifts mpSpeed from 1 to 3 at once.
        // Rage and m1's guard (0.3 damage reduction) both end between 1.9 s and 2.2 s.
        Assert.Equal(150f, p1.attribute.attack);
        Assert.Equal(3f, p1.attribute.mpSpeed);
        Host.Run(1.9f);
        Assert.Equal(0.3f, m1.attribute.damageReduction);
        Assert.Equal(150f, p1.attribute.attack);
        Host.Run(0.3f);
        Assert.Equal(0f, m1.attribute.damageReduction);
        Assert.Equal(100f, p1.attribute.attack);
        Host.Run(2.3f);
        // By 4.5 s burn has hurt m1 four times and has been removed.
        Assert.Equal(4, Entries("buffHurt:m1").Length);
        Assert.Contains("buffRemove:m1:Buff_burn", Log());
        Host.Run(1f);
        // The mp buff is over by 5.5 s.
        Assert.Equal(1f, p1.attribute.mpSpeed);

        // A healing card is no hit taken: the healed caster's guard keeps its count.
        p1.BuffAdd("Buff_guard", "p1");
        p1.hp = 1000;
        fight.CaskSkill("Skill102");
        Host.Run(0.6f);
        Assert.Contains("skillHurt:p1:Skill102", Log());
        Assert.True(p1.hp > 1000);
        // The heal raises p1's hp from 1000, yet the guard's num stays 0.
        Assert.Equal(0, p1.listBuff.Single(b => b.buffId == "Buff_guard").num);
    }

    [Fact]
    public void FireHurtsEachSecondMoreAndARelievedReloadFillsTheWeapon()
    {
        Fight3D fight = Scene();
        Start(fight, FightJson("Monster1", ",\"HP\":90000", ",\"HP\":90000,\"fire\":0,\"leaking\":0,\"sailor\":0", None, None, None));
        FightCompositeRole p1 = ((FightComposite)fight.fc).GetRole("p1");
        // A fire at position 1 from 0.1 s to 3.6 s of fight time. In 4 s it hurts p1 three times,
        // each hurt one more than the last (11, 12, 13), then is relieved as fire1.
        p1.AddDanger("fire", 1, 0.1f, 3.6f);
        Host.Run(4f);
        Assert.Equal(new[] { "disasterHurt:p1:11", "disasterHurt:p1:12", "disasterHurt:p1:13" }, Entries("disasterHurt:p1"));
        Assert.Contains("disasterRelief:p1:fire1", Log());
        string reload = null;
        Steps(() => (reload = Entries("disaster:p1:weaponReload").FirstOrDefault()) != null);
        // The last character of the entry is the weapon position, e.g. "disaster:p1:weaponReload3"
        // gives 3. This reads positions 0 to 9 only.
        int pos = reload[reload.Length - 1] - '0';
        FightShipWeaponModel weapon = fight.rootShip.GetComponentInChildren<FightShipModel>().data.dicWeapon[pos];
        Assert.Equal(0, weapon.ballNum);
        Boot.Call(fight, "DisasterRelief", "weaponReload", pos);
        // A relieved reload leaves the weapon empty through 4.9 s and fills it to 10 shells by 5.1
        // s.
        Host.Run(4.9f);
        Assert.Equal(0, weapon.ballNum);
        Host.Run(0.2f);
        Assert.Equal(10, weapon.ballNum);
        // A sailor cured before its end takes its broken time off the weapon.
        FightShipWeaponModel gun = fight.rootShip.GetComponentInChildren<FightShipModel>().data.dicWeapon[2];
        // A 20 s sailor disaster at position 2 sets weapon 2's brokenEndTime. Relieving it a frame
        // later sets it back to 0.
        p1.AddDanger("sailor", 2, fight.fc.GetTime(), fight.fc.GetTime() + 20);
        Host.Step(1 / 30f);
        Assert.NotEqual(0, gun.brokenEndTime);
        Boot.Call(fight, "DisasterRelief", "sailor", 2);
        Host.Step(1 / 30f);
        Assert.Equal(0, gun.brokenEndTime);
    }

    [Fact]
    public void SeamanTriggerMakesEveryShotCritAndMonsterCastsItsFifthCard()
    {
        Fight3D fight = Scene();
        // The player's only seaman is Seaman_sure. The enemy has no crits or seamen and keeps
        // MonsterDeck, since null cards means the default.
        Start(fight, FightJson("Monster1", ",\"HP\":90000", ",\"HP\":90000,\"Crit\":0", null, new[] { "Seaman_sure" }, None));
        ((FightCompositeMonster)((FightComposite)fight.fc).GetRole("m1")).UseCard("Skill105");
        Host.Step(1 / 30f);
        // Casting Skill105 through UseCard shows the monster's fifth card can be played.
        Assert.Contains("skillCast:m1:Skill105", Log());
        Host.Run(2.1f);
        string[] hurts = Entries("hurt:m1:");
        Assert.Equal(Entries("skillTrigger:p1:Seaman_sure").Length, hurts.Length);
        // Every hurt on m1 is a crit of 166, twice the 83 a plain hit deals against armor 20.
        // There is one Seaman_sure trigger and one crit label per hurt.
        Assert.All(hurts, h => Assert.Equal("hurt:m1:166", h));
        Assert.Equal(hurts.Length, fight.rootUI.GetComponentsInChildren<FightDamageLabel>().Count(l => l.name == "FightDamageCritLabel(Clone)"));
    }

    [Fact]
    public void ReloadCardAddsItsCountOfShellsToEachWeapon()
    {
        Fight3D fight = Scene();
        Start(fight, FightJson("Monster1", ",\"HP\":90000", ",\"HP\":90000", None));
        Host.Run(1.1f);
        FightShipModel ship = fight.rootShip.GetComponentInChildren<FightShipModel>();
        int[] before = ship.data.dicWeapon.Values.Select(w => w.ballNum).ToArray();
        Boot.Call(fight, "CaskSkill", "Skill103");
        Host.Run(0.7f);
        Assert.Contains("skillDone:p1:Skill103", Log());
        // Every weapon gains 3 shells. The comparison pairs weapons by the order of
        // dicWeapon.Values in the two reads.
        Assert.Equal(before.Select(n => n + 3), ship.data.dicWeapon.Values.Select(w => w.ballNum));
    }

    [Fact]
    public void QteTakesAFingerJustAcrossZero()
    {
        Fight3D fight = Scene();
        Start(fight, FightJson("Monster1"));
        // A fire QTE at position 1, shown under rootUI.
        fight.AddUIFightDanger("fire", 1, 0, 10, Vector3.zero);
        UIFightDanger qte = fight.rootUI.GetComponentInChildren<UIFightDanger>();
        Host.PointerDown(qte.gameObject, Vector2.zero);
        qte.tfArea.localEulerAngles = new Vector3(0, 0, -3);
        // DeltaAngle brings the finger's angle into −180 to 180, so 359.5° counts as −0.5° and
        // does not pass. Only a finger 0.5° to 3° past zero is released on.
        Steps(() => Mathf.DeltaAngle(0, qte.tfFinger.localEulerAngles.z) is >= 0.5f and <= 3);
        Host.PointerUp(qte.gameObject, Vector2.zero);
        Host.Step(1 / 30f);
        // Releasing in that window destroys the QTE and relieves fire1.
        Assert.True(qte == null);
        Assert.Contains("disasterRelief:p1:fire1", Log());
    }

    [Fact]
    public void OpeningShipsRunFasterWhileHeldAndShipsRideTheWaves()
    {
        // Opens on a fresh world without Scene, registering only the ship prefab the opening
        // loads.
        World.Reset();
        Host.Prefab("ShipSpine/Monster1", go => go.AddComponent<SkeletonAnimation>().skeletonDataAsset = Skeleton(ShipJson));
        Fight3DOpen open = null;
        Transform ship = null;
        Host.Load(() =>
        {
            open = new GameObject("open").AddComponent<Fight3DOpen>();
            open.objShipNear = new GameObject("near", typeof(Animator));
            open.objShipFar = new GameObject("far", typeof(Animator));
            new GameObject("sea", typeof(MeshFilter)).AddComponent<FightDirectionalWave>();
            ship = new GameObject("ship", typeof(FightShipWave)).transform;
            ship.localPosition = new Vector3(10, 0, 2);
        });
        open.InitNearShip("ShipSpine", "Monster1", 1, new Vector3(2, 0, 0), "walk", "sail");
        open.InitFarShip("ShipSpine", "Monster1", 5, Vector3.zero, "walk", "sail");
        Host.Step(1 / 30f);
        SkeletonAnimation near = open.objShipNear.GetComponentInChildren<SkeletonAnimation>();
        // The near ship was given star 1 and wears the star1 skin of ShipJson.
        Assert.Equal("star1", near.Skeleton.Skin.Name);
        Assert.Equal(new Vector3(2, 0, 0), near.transform.localPosition);
        Assert.True(open.objShipNear.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("sail"));
        // The opening plays at half speed. A held touch makes it 5 within a frame, and two frames
        // after release it is back to 0.5.
        Assert.Equal(0.5f, Time.timeScale);
        Host.Touch(0, new Vector2(100, 100), TouchPhase.Began);
        Host.Step(1 / 30f);
        Assert.Equal(5f, Time.timeScale);
        Host.Touch(0, new Vector2(100, 100), TouchPhase.Ended);
        Host.Step(1 / 30f);
        Host.Step(1 / 30f);
        Assert.Equal(0.5f, Time.timeScale);
        float y = ship.localPosition.y;
        Host.Run(0.3f);
        // The wave has already moved the ship off y 0, and keeps moving it over 0.3 s.
        Assert.NotEqual(0f, y);
        Assert.NotEqual(y, ship.localPosition.y);
        Assert.Empty(Host.Exceptions);
    }

    // Reads the room's lines until one that starts with the code's number and matches the rest.
    static void Expect(StreamReader room, PvpMsg code, string rest)
    {
        // Lines are "<code as int>|rest": Expect(room, PvpMsg.StartFight, "p1|0") skips lines
        // until it reads the StartFight code followed by "|p1|0". At end of stream ReadLine gives
        // null and the assert fails; a read that waits past ReceiveTimeout throws.
        string line;
        while ((line = room.ReadLine()) != (int)code + "|" + rest) Assert.NotNull(line);
    }

    [Fact]
    public void PvpFightSendsInputsToTheServerAndTurnsItsLinesIntoReports()
    {
        Fight3D fight = Scene();
        // The PvP fight opens over the sea map, whose BattleMap keeps the PvP clock.
        Sea.Build(reset: false);
        // The server's numbers keep their dots under a comma-decimal locale too.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so any culture-bound number formatting or parsing on
        // either side would break the exchange.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        using (GameServer server = new GameServer(0))
        using (TcpClient client = new TcpClient("127.0.0.1", server.Port))
        {
            // The test's own client plays the server's fight in the room.
            client.ReceiveTimeout = 5000;
            StreamReader room = new StreamReader(client.GetStream());
            StreamWriter send = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            SocketHelper.GetInstance().Connect("127.0.0.1:" + server.Port);
            // The game's own socket connects to the same server, and the test waits for its state
            // change to be logged before starting.
            Boot.Until(() => Boot.Logged("SocketStateChanged\t1"));
            Start(fight, FightJson("Monster1"), 30);
            // Starting with type 30 makes the client send StartFight for p1 instead of running the
            // fight locally.
            Expect(room, PvpMsg.StartFight, "p1|0");
            // The server sends "name|fields" lines; frames step until what they make is seen. Frames
            // go on while lines are on the way, and a shell or damage label lasts a second of play,
            // so each is looked for as its line comes.
            void Server(System.Func<bool> seen, params string[] lines)
            {
                foreach (string line in lines)
                    send.WriteLine((int)System.Enum.Parse<PvpMsg>(line.Substring(0, line.IndexOf('|'))) + line.Substring(line.IndexOf('|')));
                Boot.Until(seen);
            }
            // ServerTime is written with the invariant culture so its decimal point survives
            // de-DE. BeginFight gives both players, and Attack from m1 at p1 must produce a shell.
            Server(() => fight.rootFightItems.GetComponentInChildren<FightAttacker>() != null,
                PvpMsg.ServerTime + "|" + Time.realtimeSinceStartup.ToString(CultureInfo.InvariantCulture), PvpMsg.BeginFight + "|p1|3000|3000|5|m1|2000|2000|5", PvpMsg.Attack + "|m1|p1|0||1|2|900|0");
            // The fight's clock counts from the server's time.
            Assert.InRange(fight.fc.GetTime(), 0f, 5f);
            // The Hurt line must show a damage label, and it logs hurt:p1:83.
            Server(() => fight.rootUI.Find("FightDamageLabel(Clone)") != null, PvpMsg.Hurt + "|p1|900|83|2917|0");
            Server(() => Log().EndsWith("disaster:p1:fire1"), PvpMsg.SkillCast + "|m1|Skill101|1|Skill102_1^Skill103_1|5|1",
                PvpMsg.SkillDone + "|p1|m1|Skill101|1", PvpMsg.BuffAdd + "|p1|Buff_burn", PvpMsg.BuffHurtState + "|p1|Buff_burn|30|2887|False",
                PvpMsg.AttributeChange + "|p1|attack|50", PvpMsg.Disaster + "|p1|fire|1|0|10");
            // Attack and BuffHurtState-to-hurt mapping aside, each server line gives one entry,
            // but Attack adds none and SkillCast adds both skillCast and skillQueue.
            Assert.Equal("playerInfo:p1:5.0,playerInfo:m1:5.0,hurt:p1:83,skillCast:m1:Skill101,skillQueue:m1:5.0,skillDone:m1:Skill101,"
                + "buffAdd:p1:Buff_burn,buffHurt:p1:Buff_burn,attrChange:p1:attack,disaster:p1:fire1", Log());

            Assert.NotNull(fight.rootUI.GetComponentInChildren<UIFightDanger>());

            // Player actions go to the server as UseCard and DisasterRelief lines, checked in the
            // order they were made.
            Boot.Call(fight, "CaskSkill", "Skill102");
            Expect(room, PvpMsg.UseCard, "p1|Skill102");
            Boot.Call(fight, "DisasterRelief", "fire", 1);
            Expect(room, PvpMsg.DisasterRelief, "p1|fire|1");
            // The Die line ends the fight. The log ends with the relief then m1's death, and no
            // ship disaster object is left.
            Server(() => !fight.isFight, PvpMsg.Die + "|m1|0.9|0");
            Assert.EndsWith(",disasterRelief:p1:fire1,die:m1:", Log());
            Assert.Null(fight.rootShip.GetComponentInChildren<FightShipDisaster>());
            Assert.Empty(Host.Exceptions);
        }
        // Later tests run in the same process and must not inherit de-DE.
        CultureInfo.CurrentCulture = culture;
    }
}
