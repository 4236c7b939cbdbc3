/*
 * Tests effects, dialog bubbles and map UI placed through BattleMap, then the ship's glowing
 * start, Billboard and MapParticleMesh. Objects are addressed by string keys: effect keys such as
 * fx1, self for the player's ship or a monster's soleID, and trigger keys. A frame after each
 * destroy lets Unity finish it before the == null checks.
 */
using UnityEngine;
using Xunit;

public class SeaEffectTests
{
    /// <summary>
    /// The map holds a ship at (1, 1), a monster keyed monSole on path m1 and a trigger circle
    /// trig1 at (4, 4), which the effects and UI attach to.
    /// </summary>
    [Fact]
    public void EffectsDialogsAndMapUi()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(new Vector3(1, 1));
        map.AddPath("m1", new[] { new Vector3(-6, -3), new Vector3(-6, 3), new Vector3(0, 3) });
        Monster m = map.AddMonster("mon1", "monSole", "m1", 1, false, 0, Vector3.zero, 0, "ship1", 0);
        map.AddTriggerCricle("trig1", 1, new Vector3(4, 4), false);
        Host.Step(0.02f);

        // An effect at a point goes under rootTrigger at that point; an effect at a unit is
        // parented to that unit, found as self for the player's ship or by a monster's soleID.
        GameObject fx = map.CreatEffectAtPoint("Fx", "fire", "fx1", new Vector3(2, 3));
        Assert.Equal(map.rootTrigger, fx.transform.parent);
        Assert.Equal(new Vector3(2, 3), fx.transform.position);
        map.CreatEffectAtUnit("Fx", "fire", "self", "fx2");
        map.CreatEffectAtUnit("Fx", "fire", "monSole", "fx3");
        Assert.Equal(m.transform, m.effect.parent);
        // Destroying by key removes fx1 and fx3 and leaves fx2 on the ship.
        map.DestroyEffect("fx1");
        map.DestroyEffect("fx3");
        Host.Step(0.02f);
        Assert.True(fx == null && m.effect == null);
        Assert.NotNull(ship.transform.Find("fire(Clone)"));

        // Talk returns the bubble, pivoted at x 0.27 for a last argument of 1; moving the ship
        // moves the bubble to the point Tools.CalculatePosOffest gives from the ship and the
        // camera.
        DialogBox say = map.Talk("self", "hello", 2, 1).GetComponent<DialogBox>();
        Assert.Equal("hello", say.texContent.text);
        Assert.Equal(new Vector2(0.27f, 0), say.bg.rectTransform.pivot);
        map.SetPlayerShipPosition(new Vector3(3, 1), false);
        Host.Step(0.02f);
        Assert.Equal(Tools.CalculatePosOffest(ship.transform.position, map.cameraSea.transform.position, 1), say.transform.position);
        Assert.NotNull(map.Talk("monSole", "grr", 1, 0));
        // An unknown unit gives no bubble; the overload taking x and y places the bubble at that
        // point instead of at a unit.
        Assert.Null(map.Talk("nobody", "?", 1, 0));
        GameObject at = map.Talk(-2, 5, "here", 1, 0);
        Assert.Equal(Tools.CalculatePosOffest(new Vector3(-2, 5), map.cameraSea.transform.position, 1), at.transform.position);

        // Map UI for trig1 is made as a child of its trigger circle at (4, 4); RemoveMapUI removes
        // it, and after 2.5 s the 2 s and 1 s bubbles are gone as well.
        map.AddMapUI("Fx", "fire", "trig1");
        Transform ui = map.rootTrigger.GetComponentInChildren<BattleMapTriggerCircle>().transform.Find("fire(Clone)");
        Assert.Equal(new Vector3(4, 4), ui.position);
        map.RemoveMapUI("trig1");
        Host.Run(2.5f);
        Assert.True(ui == null && say == null && at == null);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Checks the ship's glowing start, then Billboard and MapParticleMesh.
    /// </summary>
    [Fact]
    public void GhostShipBillboardAndParticleMesh()
    {
        BattleMap map = Sea.Build();
        PlayerShip ship = Sea.Ship(Vector3.zero);
        MeshRenderer hull = ship.mode.GetComponentInChildren<MeshRenderer>(true);
        // The model shows after 1.5 s, glowing; 3 s later it looks as before.
        Host.Run(3.5f);
        // At 3.5 s the hull carries a second material with _Brightness near 2; by 5 s only one
        // material is left and no GuideShip is on the model.
        Assert.Equal(2, hull.materials.Length);
        Assert.InRange(hull.materials[1].GetFloat("_Brightness"), 1.9f, 2.2f);
        Host.Run(1.5f);
        Assert.Single(hull.materials);
        Assert.Null(ship.mode.GetComponent<GuideShip>());

        GameObject board = null;
        MapParticleMesh mesh = null;
        Host.Load(() =>
        {
            board = Sea.Node("board", null, typeof(Billboard));
            GameObject p = Sea.Node("particles", null, typeof(ParticleSystemRenderer));
            mesh = p.AddComponent<MapParticleMesh>();
            mesh.Vertexes = new[] { Vector3.zero, Vector3.right, Vector3.one, Vector3.up };
        });
        // After four zoom stages and half a second, the billboard must match the camera's
        // rotation, 30 degrees about x.
        map.CameraZoomIn(4);
        Host.Run(0.5f);
        Assert.InRange(Quaternion.Angle(map.cameraSea.transform.rotation, board.transform.rotation), 0f, 0.01f);
        Assert.Equal(30, board.transform.eulerAngles.x, 1);
        // The four vertexes make one quad of two triangles, 0-1-2 and 0-2-3, which become the
        // renderer's mesh.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.GetComponent<ParticleSystemRenderer>().mesh.triangles);
    }
}
