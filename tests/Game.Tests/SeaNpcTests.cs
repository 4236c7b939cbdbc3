/*
 * Scenario tests for the sea NPCs (patrol monsters, camp-task monsters, offline players, traders
 * with escorts) and the grid pathfinder they use. Each test builds a fresh map with Sea.Build,
 * places the player ship with Sea.Ship and spawns NPCs on routes added through BattleMap.AddPath.
 * It then advances the frame loop with Host.Run or Host.Step. The ship is teleported with Sea.Put
 * to provoke alert, pursuit, collision and flight. Checks cover transform positions, the current
 * FSM state, and the distinct event strings from Sea.Kinds or Sea.Events. Most tests end by
 * asserting that no exception was raised during the frames.
 */
using System.Linq;
using AI;
using UnityEngine;
using Xunit;

public class SeaNpcTests
{
    /// <summary>
    /// Rectangle route shared by most tests: it runs up the edge x = -6, across y = 3, then down x
    /// = 0. Other routes are this one shifted by one unit.
    /// </summary>
    static readonly Vector3[] Loop = { new Vector3(-6, -3), new Vector3(-6, 3), new Vector3(0, 3), new Vector3(0, -3) };

    [Fact]
    public void MonsterPatrolsAlertsFightsAndDies()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(new Vector3(10, 0));
        map.AddPath("m1", Loop);
        Monster m = map.AddMonster("mon1", "monSole", "m1", (int)ShipMove.LoopType.loop, false, 2, Vector3.zero, 0, "ship1", 0);
        // The ranges below expect about 4 units of travel from (-6,-3) up the first edge after two
        // seconds, which puts the monster near (-6,1).
        Host.Run(2f);
        Assert.InRange(m.transform.position.y, 0.5f, 1.5f);
        Assert.InRange(m.transform.position.x, -6.5f, -5.5f);

        // Placing the ship 1.6 to the monster's right must raise its alert marker without contact;
        // placing it on top then counts as a hit and stops the player ship.
        Sea.Put(m.transform.position.x + 1.6f, m.transform.position.y);
        Assert.True(m.shipInfo.obgAlert.activeSelf);
        Sea.Put(m.transform.position.x, m.transform.position.y);
        Assert.True(m.hitBoat);
        Assert.False(ship.shipMove.startMove);
        map.KillDesigneeMonster("monSole", true);
        // After the kill, 3.5 seconds is enough for the reward box to appear under rootMonster and
        // for the monster object to be destroyed.
        Host.Run(3.5f);
        Assert.NotNull(map.rootMonster.Find("rewardBox(Clone)"));
        Assert.True(m == null);
        // The exact sequence of distinct reported events, in order, is part of the contract.
        Assert.Equal(new[] { "7 mon1 1", "4 mon1 1", "1 mon1 0", "6 mon1 -1", "3 mon1 1" }, Sea.Kinds().Distinct());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GridSearchAvoidsIslandsAndFleesOutward()
    {
        // rock: true places an obstacle near the origin. The search from (-2,0) to (2,0) must end
        // within 0.2 of the goal and every path point must lie outside the 0.5 box around the
        // origin.
        Sea.Build(rock: true);
        GridManager grid = GridManager.GetInstance();
        System.Collections.Generic.List<Vector3> path;
        Assert.True(grid.OnSearch(grid.PosToMazePoint(new Vector3(-2, 0)), grid.PosToMazePoint(new Vector3(2, 0)), out path));
        Assert.InRange(Vector3.Distance(path[path.Count - 1], new Vector3(2, 0)), 0, 0.2f);
        Assert.All(path, p => Assert.True(Mathf.Abs(p.x) > 0.5f || Mathf.Abs(p.y) > 0.5f));
        foreach (Vector3 dir in new[] { new Vector3(1, 1), new Vector3(-1, 1), new Vector3(1, -1), new Vector3(-1, -1) })
        {
            // For each diagonal, the cell found from (2,1) must lie more than 2 units away on both
            // axes in that direction. Multiplying each offset by the direction's sign component
            // makes this a single positive test.
            MazePoint to = grid.FindCanMovePosByDir(new Vector3(2, 1), dir);
            Vector3 away = grid.GetGridPosition(to.x, to.y) - new Vector3(2, 1);
            Assert.True(away.x * dir.x > 2 && away.y * dir.y > 2, dir + " -> " + away);
        }
    }

    [Fact]
    public void PursueThenFindTheWayBack()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(new Vector3(10, 6));
        map.AddPath("m1", Loop);
        Monster m = map.AddMonster("mon1", "monSole", "m1", (int)ShipMove.LoopType.loop, false, 1, Vector3.zero, 0, "ship1", 0);
        // A fixed 1/60 step keeps the distance checks reproducible. The position after one second
        // is the baseline that pursuit must improve on by at least 3 units.
        Host.Run(1f, 1f / 60);
        Vector3 left = m.transform.position;
        map.SetMonsterPursue("monSole", true);
        Host.Run(4f, 1f / 60);
        Assert.InRange(Vector3.Distance(m.transform.position, ship.transform.position), 0f, Vector3.Distance(left, ship.transform.position) - 3f);
        map.SetMonsterPursue("monSole", false);
        // Ending pursuit switches to path searching at once, before any frame runs. Six seconds
        // later the monster must be cruising its loop again, within 0.6 of the route's x span of
        // -6 to 0.
        Assert.IsType<SearchPathState>(m.GetFSM().CurrentState());
        Host.Run(6f, 1f / 60);
        Assert.IsType<CruisingState>(m.GetFSM().CurrentState());
        Assert.True(m.moveOnPath.startMove);
        Assert.InRange(m.transform.position.x, -6.6f, 0.6f);
    }

    [Fact]
    public void TimidCampMonstersWanderAndFlee()
    {
        BattleMap map = Sea.Build(rock: true);
        // Seeding Random keeps the camp monster's spawn cell and wander moves reproducible.
        Random.InitState(7);
        PlayerShip ship = Sea.Ship(new Vector3(10, 6));
        map.SetShipAlertValue("taskSole", 3);
        Monster m = map.AddCampTaskMonster("task1", "taskSole", 1, "ship1");
        GridManager grid = GridManager.GetInstance();
        // The spawn point must map to a walkable grid cell, so the obstacle placed by rock: true
        // is not under it.
        MazePoint at = grid.PosToMazePoint(m.transform.position);
        Assert.True(grid.CanMove(at.x, at.y));
        Assert.Equal((int)FleetsType.CampTask, m.monsterType);
        Host.Step(0.02f);
        Assert.IsType<WanderState>(m.GetFSM().CurrentState());
        Vector3 start = m.transform.position;
        Host.Run(2f);
        Assert.NotEqual(start, m.transform.position);

        // Dropping the ship diagonally about 1.4 units away switches the monster from wandering to
        // escaping within one step.
        Sea.Put(m.transform.position.x - 1, m.transform.position.y + 1);
        Host.Step(0.02f);
        Assert.IsType<EscapeStage>(m.GetFSM().CurrentState());
        // Runs at most 1800 frames (30 seconds at 60 per second) and stops as soon as the escape
        // state ends.
        for (int i = 0; i < 1800 && m.GetFSM().CurrentState() is EscapeStage; i++) Host.Step(1f / 60);
        Assert.IsType<WanderState>(m.GetFSM().CurrentState());
        Assert.True(Vector3.Distance(m.transform.position, ship.transform.position) >= 3);
    }

    [Fact]
    public void RoutesGoByPrefix()
    {
        // Checks which route each spawn call uses, going by the route name's prefix. Each added
        // route is the loop shifted by a different unit vector, so the starting position shows
        // which route was taken.
        BattleMap map = Sea.Build();
        Sea.Ship(new Vector3(10, 6));
        map.AddPath("pathpm1", Loop);
        map.AddPath("pathp1", Loop.Select(v => v + Vector3.up).ToArray());
        map.AddPath("pathw1", Loop.Select(v => v + Vector3.down).ToArray());
        map.AddPath("paths1", Loop.Select(v => v + Vector3.left).ToArray());
        map.AddPath("m1", Loop.Select(v => v + Vector3.right).ToArray());
        // Traders start at the first point of "pathpm1", offline players at that of "pathp1"
        // shifted up to (-6,-2), and camp-task monsters at that of "pathw1" shifted down to
        // (-6,-4).
        Assert.Equal(new Vector3(-6, -3), map.AddTradePlayerr("t1", "tSole", 1, "ship1", new string[0]).position);
        Assert.Equal(new Vector3(-6, -2), map.AddOffLinePlayer("o1", "oSole", 1, "ship1", 0).position);
        Monster task = map.AddCampTaskMonster("w1", "wSole", 1, "ship1");
        Assert.Equal(new Vector3(-6, -4), task.position);
        map.AddOceanCurrent("Sea", "current", "m1", false);
        map.AddOceanCurrent("Sea", "current", "paths1", false);
        // An ocean current is created for the "paths1" route but not for the plain "m1" route.
        Assert.Null(map.GetOceanCurrent("m1"));
        Assert.NotNull(map.GetOceanCurrent("paths1"));
        // A route can be joined at any of its points, the last one too.
        Monster a = map.AddMonster("a", "aSole", "paths1", 1, false, 1, Vector3.zero, 0, "ship1", 2);
        Monster b = map.AddMonster("b", "bSole", "m1", 1, false, 1, Vector3.zero, 0, "ship1", 4);
        Host.Step(0.02f);
        // Index 2 on "paths1", the loop shifted left, is (-1,3).
        Assert.Equal(new Vector3(-1, 3), a.transform.position);
        Assert.IsType<CruisingState>(b.GetFSM().CurrentState());
        // Moving "a" onto "m1", the loop shifted right, at index 3 puts it at (1,-3) immediately,
        // with no frame step.
        map.SetMonsterPath("aSole", "m1", false, 1, 3);
        Assert.Equal(new Vector3(1, -3), a.transform.position);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OfflinePlayerChasesAndReports()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(new Vector3(10, 6));
        map.AddPath("pathp1", Loop);
        OffLinePlayer p = map.AddOffLinePlayer("off1", "offSole", 1, "ship1", 0);
        Host.Run(1f);
        // A ship 1.7 units away puts the offline player into pursuit straight away, and the next
        // step counts as a hit.
        Sea.Put(p.transform.position.x + 1.7f, p.transform.position.y);
        Assert.IsType<PursueState>(p.GetFSM().CurrentState());
        Host.Step(0.02f);
        Assert.True(p.hitBoat);
        Host.Run(2f, 1f / 60);
        Assert.False(p.moveOnPath.startMove);
        // Moving the ship 5 units off ends pursuit and the NPC starts searching its way back.
        Sea.Put(p.transform.position.x + 5, p.transform.position.y);
        Host.Step(0.02f);
        Assert.IsType<SearchPathState>(p.GetFSM().CurrentState());
        map.KillOfflinePlayer("offSole");
        Host.Run(3.5f);
        Assert.NotNull(map.rootMonster.Find("playerRewardBox(Clone)"));
        // The offline player reports its own set of events and drops a different reward box from
        // the monster's.
        Assert.Equal(new[] { "17 off1 -1", "4 off1 2", "6 off1 -1", "1 off1 1", "3 off1 2" }, Sea.Kinds().Distinct());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TraderAndEscortsSailAndTakeFright()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(new Vector3(10, 6));
        map.AddPath("pathpm1", Loop);
        TradePlayer t = map.AddTradePlayerr("tr1", "trSole", 1, "ship1", new[] { "ship1", "ship1" });
        // The player is frozen by lock for one step and then released, so the following run starts
        // from an unfrozen state.
        map.FreezeAll(true, (int)StopType.BY_LOCK);
        Host.Step(0.02f);
        map.FreezeAll(false, (int)StopType.BY_LOCK);
        Host.Run(2f);
        Assert.Equal(2, t.allViceFleet.Count);
        // Both escorts must keep between 0.5 and 1.2 units from the trader after two seconds of
        // sailing.
        Assert.All(t.allViceFleet, f => Assert.InRange(Vector3.Distance(f.transform.position, t.transform.position), 0.5f, 1.2f));
        // Two approaches, at 1.7 and then 1.2 units, must leave the alert bar between 0.2 and 0.5
        // full and register a hit.
        Sea.Put(t.transform.position.x + 1.7f, t.transform.position.y);
        Sea.Put(t.transform.position.x + 1.2f, t.transform.position.y);
        Assert.InRange(t.shipInfo.imgAlert.fillAmount, 0.2f, 0.5f);
        Assert.True(t.hitBoat);
        ViceFleet escort = t.allViceFleet[0];
        // With the ship on top of an escort, the trader must not move at all for half a second.
        Sea.Put(escort.transform.position.x, escort.transform.position.y);
        Vector3 held = t.transform.position;
        Host.Run(0.5f);
        Assert.Equal(held, t.transform.position);
        map.KillTrader("trSole");
        Host.Step(0.02f);
        // Killing the trader also destroys its escorts within a single step.
        Assert.True(escort == null && t == null);
        Assert.Equal(new[] { "4 tr1 3", "6 tr1 -1", "1 tr1 1", "3 tr1 2" }, Sea.Kinds().Distinct());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NpcsMeetCirclesAndCampNodes()
    {
        BattleMap map = Sea.Build();
        Sea.Ship(new Vector3(10, 8));
        // The camp node sits at (-8,-6) and has two extra points. The trigger circle has radius
        // 0.5 at (-4,-3), which lies on the way from the origin to the camp.
        CampNode node = map.AddCampNode("Camp", "node", "camp1", "campSole", new Vector3(-8, -6), 0, 4, new[] { new Vector3(-8, -5), new Vector3(-8, -7) });
        map.AddTriggerCricle("trig1", 0.5f, new Vector3(-4, -3), false);
        // Spawned near the player's ship at (10,8), so it must appear between 2.5 and 5 units from
        // it.
        SeaNpc a = map.AddMonsterNearPlayer("a", "aSole", 1, 0, "ship1", 3, 1, "self");
        Assert.InRange(Vector3.Distance(a.transform.position, new Vector3(10, 8)), 2.5f, 5f);
        Monster b = map.AddMonster("b", "bSole", "none", 0, false, 1, new Vector3(0, 0), 0, "ship1", 0);
        map.SetNpcPursueNpc("aSole", true, "bSole");
        // "a" chases "b" for 16 seconds, then "b" chases the camp node for another 16 and must
        // stop 0.5 to 1.5 units from it.
        Host.Run(16f, 1f / 60);
        map.SetNpcPursueNpc("bSole", true, "camp1");
        Host.Run(16f, 1f / 60);
        Assert.InRange(Vector3.Distance(b.transform.position, new Vector3(-8, -6)), 0.5f, 1.5f);
        // Events starting with "7 " are dropped before the checks below look for the meeting, camp
        // and trigger events.
        string[] seen = Sea.Events().Where(e => !e.StartsWith("7 ")).Distinct().ToArray();
        Assert.Contains("16 aSole bSole -1", seen);
        Assert.Contains("18 campSole bSole 3", seen);
        Assert.Contains(seen, e => e.StartsWith("9 trig1 bSole"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FreezeLocksStopNpcs()
    {
        BattleMap map = Sea.Build();
        Sea.Ship(new Vector3(10, 6));
        map.AddPath("m1", Loop);
        Monster m = map.AddMonster("mon1", "monSole", "m1", 1, false, 1, Vector3.zero, 0, "ship1", 0);
        Host.Run(1f);
        // A FOREVER freeze on this monster must survive a BY_LOCK unfreeze of everything; only a
        // FOREVER unfreeze releases it.
        map.FreezeDesigneeMonster(true, "monSole", (int)StopType.FOREVER);
        map.FreezeAll(false, (int)StopType.BY_LOCK);
        Vector3 held = m.transform.position;
        Host.Run(1f);
        Assert.Equal(held, m.transform.position);
        map.FreezeAll(false, (int)StopType.FOREVER);
        map.SetNpcSpeed("monSole", 0.5f);
        Host.Run(1f);
        // At speed 0.5 for one second the monster must move between 0.3 and 0.6 units.
        Assert.InRange(Vector3.Distance(held, m.transform.position), 0.3f, 0.6f);
        map.ChangeFlagColor("monSole", 255, 0, 0, 128);
        // Colour bytes are scaled to 0..1, so 255,0,0,128 becomes (1, 0, 0, about 0.502).
        Assert.Equal(new Color(1, 0, 0, 128 / 255f), m.shipInfo.imgCircle.color);
        map.SetAttitudeForNpcToPlayer("monSole", 1);
        Sea.Put(m.transform.position.x, m.transform.position.y);
        map.KillAllMonster(false);
        Host.Step(0.02f);
        Assert.True(m == null);
        // Removing all monsters with false must not report any event whose kind is 1, 4 or 3.
        Assert.DoesNotContain(Sea.Kinds(), k => k.StartsWith("1 ") || k.StartsWith("4 ") || k.StartsWith("3 "));
    }
}
