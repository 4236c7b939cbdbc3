using System.Linq;
using AI;
using UnityEngine;
using Xunit;

public class SeaNpcTests
{
    static readonly Vector3[] Loop = { new Vector3(-6, -3), new Vector3(-6, 3), new Vector3(0, 3), new Vector3(0, -3) };

    static string[] Kinds() { return Sea.Events().Select(e => { string[] p = e.Split(' '); return p[0] + " " + p[1] + " " + p[3]; }).ToArray(); }

    static void Put(float x, float y) { Sea.Map.SetPlayerShipPosition(new Vector3(x, y), false); Host.Step(0.02f); }

    [Fact]
    public void MonsterPatrolsAlertsFightsAndDies()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(new Vector3(10, 0));
        map.AddPath("m1", Loop);
        Monster m = map.AddMonster("mon1", "monSole", "m1", (int)ShipMove.LoopType.loop, false, 2, Vector3.zero, 0, "ship1", 0);
        Host.Run(2f);
        Assert.InRange(m.transform.position.y, 0.5f, 1.5f);
        Assert.InRange(m.transform.position.x, -6.5f, -5.5f);

        Put(m.transform.position.x + 1.6f, m.transform.position.y);
        Assert.True(m.shipInfo.obgAlert.activeSelf);
        Put(m.transform.position.x, m.transform.position.y);
        Assert.False(ship.shipMove.startMove);
        map.KillDesigneeMonster("monSole", true);
        Host.Run(3.5f);
        Assert.NotNull(map.rootMonster.Find("rewardBox(Clone)"));
        Assert.True(m == null);
        Assert.Equal(new[] { "7 mon1 1", "4 mon1 1", "1 mon1 0", "6 mon1 -1", "3 mon1 1" }, Kinds().Distinct());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GridSearchAvoidsIslandsAndFleesOutward()
    {
        BattleMap map = Sea.Build(false);
        Host.Load(() => Sea.Node("rock").AddComponent<BoxCollider2D>().tag = "Island");
        map.SetSeaData(3000, 2000, 0, 0, 0, 1);
        GridManager grid = GridManager.GetInstance();
        System.Collections.Generic.List<Vector3> path;
        Assert.True(grid.OnSearch(grid.PosToMazePoint(new Vector3(-2, 0)), grid.PosToMazePoint(new Vector3(2, 0)), out path));
        Assert.InRange(Vector3.Distance(path[path.Count - 1], new Vector3(2, 0)), 0, 0.2f);
        Assert.All(path, p => Assert.True(Mathf.Abs(p.x) > 0.5f || Mathf.Abs(p.y) > 0.5f));
        foreach (Vector3 dir in new[] { new Vector3(1, 1), new Vector3(-1, 1), new Vector3(1, -1), new Vector3(-1, -1) })
        {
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
        Host.Run(1f, 1f / 60);
        Vector3 left = m.transform.position;
        map.SetMonsterPursue("monSole", true);
        Host.Run(4f, 1f / 60);
        Assert.InRange(Vector3.Distance(m.transform.position, ship.transform.position), 0f, Vector3.Distance(left, ship.transform.position) - 3f);
        map.SetMonsterPursue("monSole", false);
        Assert.IsType<SearchPathState>(m.GetFSM().CurrentState());
        Host.Run(6f, 1f / 60);
        Assert.IsType<CruisingState>(m.GetFSM().CurrentState());
        Assert.True(m.moveOnPath.startMove);
        Assert.InRange(m.transform.position.x, -6.6f, 0.6f);
    }

    [Fact]
    public void TimidCampMonstersWanderAndFlee()
    {
        BattleMap map = Sea.Build(false);
        Random.InitState(7);
        Host.Load(() => Sea.Node("rock").AddComponent<BoxCollider2D>().tag = "Island");
        map.SetSeaData(3000, 2000, 0, 0, 0, 1);
        PlayerShip ship = Sea.Ship(new Vector3(10, 6));
        map.SetShipAlertValue("taskSole", 3);
        Monster m = map.AddCampTaskMonster("task1", "taskSole", 1, "ship1");
        GridManager grid = GridManager.GetInstance();
        MazePoint at = grid.PosToMazePoint(m.transform.position);
        Assert.True(grid.CanMove(at.x, at.y));
        Assert.Equal((int)FleetsType.CampTask, m.monsterType);
        Host.Step(0.02f);
        Assert.IsType<WanderState>(m.GetFSM().CurrentState());
        Vector3 start = m.transform.position;
        Host.Run(2f);
        Assert.NotEqual(start, m.transform.position);

        Put(m.transform.position.x - 1, m.transform.position.y + 1);
        Host.Step(0.02f);
        Assert.IsType<EscapeStage>(m.GetFSM().CurrentState());
        for (int i = 0; i < 1800 && m.GetFSM().CurrentState() is EscapeStage; i++) Host.Step(1f / 60);
        Assert.IsType<WanderState>(m.GetFSM().CurrentState());
        Assert.True(Vector3.Distance(m.transform.position, ship.transform.position) >= 3);
    }
}
