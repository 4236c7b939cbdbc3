/*
 * Drives one PVP session end to end against a local GameServer. Prefabs registers minimal builders
 * for the ship, NPC, drag-line, camp and float prefabs the map loads. The map is initialised, the
 * players, NPC and floats are added, and then the test waits for the server's echoes in the log.
 * Route drags are sent as positions and the replies move the ships, while Server injects raw lines
 * and waits until their effect is visible. The current culture is switched to German for the
 * session so that decimal commas would show up in the wire format.
 */
using System.Globalization;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class SeaPvpTests
{
    static void Prefabs()
    {
        // Each builder adds only the components and child nodes the PVP code reads; the drag
        // collider radius and stepMaxTime feed route sampling.
        Host.Prefab("BattleMap/PlayerPvpShip", go =>
        {
            PlayerPvpShip p = go.AddComponent<PlayerPvpShip>();
            p.spriteCamp = Sea.Node("camp", go).AddComponent<SpriteRenderer>();
            p.rootShip = Sea.Node("model", go).transform;
            p.shipMove = go.AddComponent<BattleMapShipPvpMove>();
            p.shipMove.stepMaxTime = 0.2f;
            p.objDrag = Sea.Node("drag", go);
            p.objDrag.AddComponent<CircleCollider2D>().radius = 0.4f;
            p.objTip = Sea.Node("tip", go);
            p.objCompass = Sea.Node("compass", go);
        });
        Host.Prefab("BattleMap/NpcPvpShip", go =>
        {
            NpcPvpShip n = go.AddComponent<NpcPvpShip>();
            n.spriteCamp = Sea.Node("camp", go).AddComponent<SpriteRenderer>();
            n.rootShip = Sea.Node("model", go).transform;
            n.shipMove = go.AddComponent<BattleMapShipPvpMove>();
        });
        Host.Prefab("BattleMap/customLine", go => go.AddComponent<BattleMapShipDragLine>());
        Host.Prefab("BattleMapFloat/PackageBox_ship", null);
        Host.Prefab("Camp/base", null);
        Host.Prefab("Float/pvp", go =>
        {
            go.AddComponent<PvpFlotage>();
            go.AddComponent<CircleCollider2D>();
            // The destroy effect spawns the "Fx/fire" prefab, which is counted under rootTrigger
            // at the end.
            PvpFlotageDestroyCreateEffect fx = go.AddComponent<PvpFlotageDestroyCreateEffect>();
            fx.path = "Fx";
            fx.prefabName = "fire";
        });
    }

    /// <summary>
    /// Sends one raw line through the shared socket and blocks until the given condition holds.
    /// </summary>
    static void Server(string line, System.Func<bool> seen)
    {
        SocketHelper.GetInstance().Send(line);
        Boot.Until(seen);
    }

    [Fact]
    public void PvpShipsSailDrawnRoutesAndFollowTheServer()
    {
        Boot.Start();
        // reset: false keeps the socket and boot state just set up by Boot.Start.
        BattleMap map = Sea.Build(reset: false);
        Prefabs();
        // Positions go over the wire with dots under a comma-decimal locale too.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Port 0 is passed and the actual listening port is read back from Port for the
        // connection.
        using (GameServer server = new GameServer(0))
        {
            SocketHelper.GetInstance().Connect("127.0.0.1:" + server.Port);
            Boot.Until(() => Boot.Logged("SocketStateChanged\t1"));
            map.InitPvp(3, "p1");
            map.AddPvpCamp(1, "Camp", "base", new Vector3(10, 5), 0);
            PlayerPvpShip me = map.AddPvpPlayer("p1", 1, "ship1", 0, 0, "me", 200).GetComponent<PlayerPvpShip>();
            PlayerPvpShip foe = map.AddPvpPlayer("p2", 2, "ship1", 5, -3, "foe", 200).GetComponent<PlayerPvpShip>();
            NpcPvpShip npc = map.AddPvpNpc("n1", 2, "ship1", -5, 3, "npc", 100).GetComponent<NpcPvpShip>();
            map.AddFlotage("Float", "pvp", "box7", "b7", (int)SeaFloat.pvp, new Vector3(2, 2), false);
            map.AddFlotage("Float", "pvp", "box8", "b8", (int)SeaFloat.pvp, new Vector3(-2, -2), false);
            Host.Step(0.02f);
            map.PvpInitComplete(new string[0]);
            map.StartGame();
            // Start-up is complete once the message beginning with 16 for p1 has arrived.
            Boot.Until(() => Boot.Logged("ReceivePvpSocket\t16|p1"));
            Assert.True(Boot.Logged("ReceivePvpSocket\t1|p1|0|0"));
            // In PVP the normal player ship and the own camp marker are both hidden.
            Assert.False(map.playerShip.gameObject.activeSelf || me.spriteCamp.gameObject.activeSelf);
            Assert.Equal("New_HP_sea03", foe.spriteCamp.sprite.name);

            // The route drawn from my ship goes to the server as positions; the echo moves the ship.
            Sea.Drag(Sea.Screen(Vector3.zero), Sea.Screen(new Vector3(0.5f, 0)), Sea.Screen(new Vector3(1.5f, 0)), Sea.Screen(new Vector3(3, 0)));
            // The echo drives the ship past x = 2.5 on the drawn line, and it must stay at y = 0.
            Boot.Until(() => me.transform.position.x > 2.5f);
            Host.Run(0.5f);
            Assert.Equal(0, me.transform.position.y, 3);
            // A new route starts from the ship, not from where the last one's leftover time would put it.
            int from = Host.Logs.Count;
            float x = me.transform.position.x;
            Sea.Drag(Sea.Screen(new Vector3(x, 0)), Sea.Screen(new Vector3(x, 0.5f)), Sea.Screen(new Vector3(x, 1.5f)), Sea.Screen(new Vector3(x, 3)));
            Boot.Until(() => me.transform.position.y > 2.5f);
            // Takes the first route message sent after the second drag. Its field at index 3 is
            // parsed with the invariant culture and must be near 0, the starting y of the new
            // vertical route.
            string first = Host.Logs.Skip(from).First(l => l.StartsWith("ReceivePvpSocket\t32|p1|"));
            Assert.InRange(float.Parse(first.Split('|')[3], CultureInfo.InvariantCulture), 0f, 0.3f);

            // The speed value arrives scaled by 100, so 300 becomes a move speed of 3.
            Server("37|n1|300", () => npc.shipMove.speed != 1);
            Assert.Equal(3, npc.shipMove.speed);
            Server("32|n1|-5|0", () => npc.transform.position.y < 0.01f);
            Server("38|p1|1", () => me.objTip.transform.childCount == 1);
            Assert.True(me.objCompass.activeSelf);
            Server("33|p2|1", () => foe.gameObject.layer == 1);
            Server("26|p2|3", () => foe.transform.position.x == 3000);
            // After the position message, the foe is back at layer 0.
            Server("25|p2|1|1", () => foe.transform.position == new Vector3(1, 1));
            Assert.Equal(0, foe.gameObject.layer);

            // Two floats are deleted, with and without an owner id, and exactly one fire effect
            // must result.
            map.DelPvpFloat("p1", "box7");
            map.DelPvpFloat("", "box8");
            map.RemovePvpNcp("n1");
            Host.Run(0.5f);
            Assert.True(npc == null);
            Assert.Single(map.rootTrigger.GetComponentsInChildren<Transform>(), t => t.name == "fire(Clone)");
        }
        CultureInfo.CurrentCulture = culture;
        Assert.Empty(Host.Exceptions);
    }
}
