/*
 * Sails or sets the player's ship into map objects and checks the trigger events printed by the
 * Lua callback, read back through Sea.Kinds as type, key and genre in order. Positions are chosen
 * so the ship's 0.3 collider reaches each object in a known order; the tests compare the numeric
 * codes as they are.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SeaEncounterTests
{
    /// <summary>
    /// The ship starts at x -10 and is dragged toward world x 8, passing the trigger at -7, the box
    /// at -4, the port at -1 and the alga area at 4, the order of the expected events.
    /// </summary>
    [Fact]
    public void SailIntoMapObjects()
    {
        BattleMap map = Sea.Build();
        // The alga prefab's trigger radius is 1, so its area spans x 3 to 5.
        Sea.Float<AgaArea>("Float/alga", 1f);
        PlayerShip ship = Sea.Ship(new Vector3(-10, 0));
        map.AddTriggerCricle("trig1", 1, new Vector3(-7, 0), false);
        map.AddFlotage("Float", "box", "box1", "boxSole", 0, new Vector3(-4, 0), false);
        map.AddSeaPort("Port", "haven", "port1", new Vector3(-1, 0), false, 3);
        map.AddFlotage("Float", "alga", "alga1", "algaSole", 12, new Vector3(4, 0), false);
        Host.Step(0.02f);
        Sea.Drag(Sea.Screen(new Vector3(-10, 0)), Sea.Screen(new Vector3(-9, 0)), Sea.Screen(new Vector3(0, 0)), Sea.Screen(new Vector3(8, 0)));
        Host.Run(12f);
        Assert.Equal(new[] { "2 trig1 -1", "8 trig1 -1", "11 box1 0", "13 box1 0", "14 nil 1", "11 alga1 12" }, Sea.Kinds());
        // The alga area stops the ship inside it.
        Assert.InRange(ship.transform.position.x, 2.5f, 3.5f);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Sets the ship in steps into the camp node's and the harbour's rings, onto the haven after
    /// SetHavenIndex, and across the right edge.
    /// </summary>
    [Fact]
    public void RingsAndEdgesTellWhichSide()
    {
        BattleMap map = Sea.Build();
        Sea.Ship(new Vector3(-10, 0));
        map.AddCampNode("Camp", "node", "camp1", "campSole", new Vector3(0, 0), 0, 3, new Vector3[0]);
        map.AddHarbour("Camp", "harbour", "h1", "hSole", new Vector3(0, 8), 0, 3);
        map.AddSeaPort("Port", "haven", "port1", new Vector3(-8, -5), false, 3);
        Host.Step(0.02f);
        // The camp node at the origin has a big ring of 3: at x 3.2 the ship's 0.3 collider
        // reaches only that ring, and at 2 it is well inside; the harbour at (0, 8) is tried the
        // same way.
        Sea.Put(3.2f, 0);
        Sea.Put(2f, 0);
        Sea.Put(3.2f, 8);
        Sea.Put(2f, 8);
        // The haven's event comes only after SetHavenIndex names port1, and its expected key is
        // nil.
        map.SetHavenIndex("port1");
        Sea.Put(-8, -5);
        // The right edge spans x 15..17: back inside, then out past it.
        Sea.Put(14.9f, 0);
        Sea.Put(14, 0);
        Sea.Put(15.5f, 0);
        Sea.Put(18, 0);
        Assert.Equal(new[] { "18 camp1 2", "18 camp1 1", "20 h1 2", "20 h1 1", "14 nil 2", "15 edge4 4", "15 edge4 8", "15 edge4 4", "15 edge4 -4" }, Sea.Kinds());
    }

    /// <summary>
    /// Checks that a tornado pulls the ship in and finally hides it.
    /// </summary>
    [Fact]
    public void TornadoSpiralsTheShipIn()
    {
        BattleMap map = Sea.Build();
        Sea.Float<Tornado>("Float/tornado", 2.5f);
        PlayerShip ship = Sea.Ship(new Vector3(-10, 0));
        map.AddFlotage("Float", "tornado", "t1", "tSole", (int)SeaFloat.tornado, new Vector3(2, 2), false);
        Host.Step(0.02f);
        // The tornado has radius 2.5 at (2, 2); (3.732, 3) is 2 units from its centre (1.732² + 1²
        // ≈ 4), so the ship lands inside.
        Sea.Put(2 + 1.732f, 3);
        // The spiral starts where the ship is, then winds it into the centre.
        Assert.InRange(Vector3.Distance(ship.transform.position, new Vector3(3.732f, 3)), 0f, 0.2f);
        // Three seconds bring the ship within 1.5 of the centre; eight more hide the ship, disable
        // its drag and leave t1's event last.
        Host.Run(3f);
        Assert.InRange(Vector3.Distance(ship.transform.position, new Vector3(2, 2)), 0f, 1.5f);
        Host.Run(8f);
        Assert.True(ship.hidePlayerShip);
        Assert.False(ship.shipDrag.enabled);
        Assert.Equal("11 t1 5", Sea.Kinds().Last());
    }

    /// <summary>
    /// Checks floats that fly to the ship: a box removed with DelFloat and a false flotage the ship
    /// touches.
    /// </summary>
    [Fact]
    public void FloatsFlyToTheShip()
    {
        BattleMap map = Sea.Build();
        Sea.Float<FalseFlotage>("Float/false");
        PlayerShip ship = Sea.Ship(new Vector3(0, 0));
        map.AddFlotage("Float", "box", "box1", "boxSole", 0, new Vector3(6, 0), false);
        map.AddFlotage("Float", "false", "f1", "fSole", 6, new Vector3(0, -6), false);
        Host.Step(0.02f);
        Transform box = map.rootTrigger.GetComponentInChildren<TreasureTrove>().transform;
        // The deleted box starts at x 6; at 1 s it is about halfway to the ship at the origin and
        // lifted above y 0.15, and by 2.1 s it is destroyed.
        map.DelFloat("boxSole");
        Host.Run(1f);
        Assert.InRange(box.position.x, 2.5f, 3.5f);
        Assert.True(box.position.y > 0.15f);
        Host.Run(1.1f);
        Assert.True(box == null);

        Transform fake = map.rootTrigger.GetComponentInChildren<FalseFlotage>().transform;
        // The false float at (0, -6) has radius 0.5; at (0, -5.6) the ship's 0.3 collider overlaps
        // it, it reaches the ship within 0.2 s and is gone by 0.4 s.
        Sea.Put(0, -5.6f);
        Host.Run(0.2f);
        Assert.InRange(Vector3.Distance(fake.position, ship.transform.position), 0f, 0.5f);
        Host.Run(0.2f);
        Assert.True(fake == null);
        // DelFloat raised no event; only the false float's contact is reported.
        Assert.Equal(new[] { "11 f1 6" }, Sea.Kinds());
    }

    /// <summary>
    /// A camp float at the origin and a monster built from the stranded prefab, whose StrandedShip
    /// ID is wreck, report ring contacts.
    /// </summary>
    [Fact]
    public void CampFloatsReportTheirRings()
    {
        BattleMap map = Sea.Build();
        Host.Prefab("ShipModel/stranded", go => { go.AddComponent<StrandedShip>().ID = "wreck"; go.AddComponent<CircleCollider2D>().isTrigger = true; });
        Sea.Ship(new Vector3(-10, 0));
        map.AddFlotage("Float", "camp", "c1", "campSole", (int)FloatType.FloatCamp, new Vector3(0, 0), false);
        map.AddPath("m1", new[] { new Vector3(5, -5), new Vector3(6, -5), new Vector3(7, -5) });
        Monster m = map.AddMonster("mon1", "monSole", "m1", 0, false, 0, Vector3.zero, 1, "stranded", 0);
        Host.Step(0.02f);
        // The monster's circle child starts inactive.
        Assert.False(m.transform.Find("circle").gameObject.activeSelf);
        // At 1.9 the ship's collider is inside the camp's big circle of 2, at 0.2 it reaches the
        // 0.3 body, and (5, -5.1) is at the wreck on the path's first point.
        Sea.Put(1.9f, 0);
        Sea.Put(0.2f, 0);
        Sea.Put(5, -5.1f);
        // Events of type 7 are filtered out before comparing.
        Assert.Equal(new[] { "19 c1 7", "11 c1 7", "21 c1 7", "19 wreck 0", "13 c1 7", "13 c1 7" }, Sea.Kinds().Where(k => !k.StartsWith("7 ")));
    }
}
