using UnityEngine;
using Xunit;

public class SeaShipTests
{
    /// <summary>
    /// Converts a world point to the screen point used by the drag helper.
    /// </summary>
    static Vector2 S(float x, float y) { return Sea.Screen(new Vector3(x, y)); }

    [Fact]
    public void SteerThePlayerShipByDragging()
    {
        // Tests for steering the player ship by dragging: followers, the task indicator, freeze
        // locks, islands, ocean currents and the spawn effect. Each test builds a fresh map and
        // drags through screen points converted by S, then runs frames and checks transforms and
        // the enabled flags of the drag and camera components.
        BattleMap map = Sea.Build();
        Host.Prefab("Sea/escort", null);
        PlayerShip ship = Sea.Ship(new Vector3(-2, -1));
        Assert.Equal(new Vector3(-2, -1), ship.transform.position);
        // Two followers are added; the test expects them to form a chain, the first following the
        // ship and the second following the first.
        map.AddFllowShip("escort", "nobody");
        map.AddFllowShip("escort", "nobody");
        map.SetTaskIndicatePos(0, new Vector2(6, -1));
        Host.Step(0.02f);

        Sea.Drag(S(-2, -1), S(-1, -1), S(1, -1), S(3, -1));
        Host.Run(3f);
        Assert.Equal(3, ship.transform.position.x, 1);
        Assert.Equal(-1, ship.transform.position.y, 1);
        ShipFllowAI[] escorts = map.GetComponentsInChildren<ShipFllowAI>();
        Assert.Equal(2, escorts.Length);
        Assert.InRange(Vector3.Distance(escorts[0].transform.position, ship.transform.position), 0.3f, 0.8f);
        Assert.InRange(Vector3.Distance(escorts[1].transform.position, escorts[0].transform.position), 0.3f, 0.8f);
        Assert.True(ship.objIndicate[0].activeSelf);
        // The task point (6,-1) lies straight right of the ship at (3,-1), so the indicator faces
        // Vector3.right.
        Assert.Equal(Vector3.right, ship.objIndicate[0].transform.right);
        Assert.Equal(11.025f, ship.objTop.position.y, 3);
        Assert.Equal(ship.transform.position, map.rootUI.GetComponentInChildren<PlayerShipInfo>().transform.position);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FreezeLocksHoldTheShip()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(Vector3.zero);
        Sea.Drag(S(0, 0), S(1, 0), S(3, 0), S(5, 0));
        Host.Run(0.5f);
        float x = ship.transform.position.x;
        // The player freeze is not released by a BY_LOCK unfreeze of everything; only
        // FreezePlayer(false) lets the ship finish the drag to x = 5.
        map.FreezePlayer(true);
        map.FreezeAll(false, (int)StopType.BY_LOCK);
        Host.Run(0.5f);
        Assert.Equal(x, ship.transform.position.x);
        Assert.False(ship.shipDrag.enabled);
        map.FreezePlayer(false);
        Host.Run(3f);
        Assert.Equal(5, ship.transform.position.x, 1);

        // A BY_LOCK freeze is released by an unfreeze of either kind; a drag meanwhile does nothing.
        map.FreezeAll(true, (int)StopType.BY_LOCK);
        // This drag happens while the lock is on, so the ship must stay at (5,0).
        Sea.Drag(S(5, 0), S(5, 1), S(5, 3));
        Host.Run(1f);
        Assert.Equal(5, ship.transform.position.x, 1);
        Assert.Equal(0, ship.transform.position.y, 1);
        map.FreezeAll(false, (int)StopType.BY_LOCK);
        Assert.True(ship.shipDrag.enabled);
        Assert.True(map.cameraDrag.dragEnable);
    }

    [Fact]
    public void DragStopsAtIslands()
    {
        BattleMap map = Sea.Build();
        // The island sits at (3,0), so a drag to x = 6 must stop the ship between 1.7 and 2.01.
        map.AddIsland("Island", "isle", "isle1", "", new Vector3(3, 0), Vector3.zero, 2, 6, 0, false);
        PlayerShip ship = Sea.Ship(Vector3.zero);
        Sea.Drag(S(0, 0), S(1, 0), S(3, 0), S(6, 0));
        Host.Run(4f);
        Assert.InRange(ship.transform.position.x, 1.7f, 2.01f);
    }

    [Fact]
    public void OceanCurrentCarriesTheShip()
    {
        BattleMap map = Sea.Build();
        Vector3[] route = { new Vector3(0, -4), new Vector3(0, 0), new Vector3(0, 4), new Vector3(0, 8) };
        map.AddPath("paths1", route);
        map.AddOceanCurrent("Sea", "current", "paths1", false);
        PlayerShip ship = Sea.Ship(new Vector3(-3, -1));
        // The drag ends on the current's route at x = 0. The ship is then carried automatically at
        // speed 3 with dragging disabled until the route's end at (0,8), and afterwards its speed
        // is back to 2.
        Sea.Drag(S(-3, -1), S(-2, -1), S(-1, -1), S(0, -1));
        Host.Run(2f);
        Assert.True(ship.actoMove);
        Assert.False(ship.shipDrag.enabled);
        Assert.Equal(3f, ship.shipMove.speed);
        map.FreezePlayer(true);
        Vector3 held = ship.transform.position;
        Host.Run(1f);
        Assert.Equal(held, ship.transform.position);
        map.FreezePlayer(false);
        Host.Run(4f);
        Assert.Equal(new Vector3(0, 8), ship.transform.position);
        Assert.False(ship.actoMove);
        Assert.True(ship.shipDrag.enabled);
        Assert.Equal(2f, ship.shipMove.speed);
    }

    [Fact]
    public void BirthBubbleOnlyForOldShips()
    {
        Sea.Build();
        // A ship built from "NewPlayerShip" gets no spawn bubble child; the default ship does.
        Sea.Ship(Vector3.zero, "NewPlayerShip");
        Assert.Null(Sea.Map.playerShip.transform.Find("chushengqipao(Clone)"));
        Sea.Build();
        Sea.Ship(Vector3.zero);
        Assert.NotNull(Sea.Map.playerShip.transform.Find("chushengqipao(Clone)"));
    }
}
