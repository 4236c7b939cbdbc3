/*
 * Tests the sea camera of a built BattleMap with the player's ship at the origin: finger drags
 * with coasting and bounds, scripted moves, following a monster, zoom stages, and hiding and
 * showing the sea. Both tests first run one second so the scene has settled before the camera is
 * touched.
 */
using UnityEngine;
using Xunit;

public class SeaCameraTests
{
    /// <summary>
    /// Runs a drag, a scripted move, a follow and zooming one after another on the same camera, and
    /// finally expects no exception from any of them.
    /// </summary>
    [Fact]
    public void DragFollowMoveAndZoomTheSeaCamera()
    {
        BattleMap map = Sea.Build();
        Sea.Ship(Vector3.zero);
        Host.Run(1f);
        Transform cam = map.cameraSea.transform;
        Vector2 a = Sea.Screen(new Vector3(-4, 4));
        // One drag, 320 pixels right from the screen point of world (-4, 4), leaves the camera
        // between x -4.2 and -3.9 at release.
        Sea.Drag(a, a + new Vector2(20, 0), a + new Vector2(120, 0), a + new Vector2(220, 0), a + new Vector2(320, 0));
        float released = cam.position.x;
        Assert.InRange(released, -4.2f, -3.9f);
        // Coasting: a second after release x has dropped more than 0.1 below the release x but not
        // below -7.
        Host.Run(1f);
        Assert.InRange(cam.position.x, -7f, released - 0.1f);

        bool done = false;
        // The callback runs once the 1 s move ends; the camera reaches (3, -2) and keeps its z of
        // -10.
        map.CameraMoveToPos(3, -2, 1f, () => done = true);
        Host.Run(1.1f);
        Assert.True(done);
        Assert.Equal(new Vector3(3, -2, -10), cam.position);

        map.AddPath("m1", new[] { new Vector3(-6, -3), new Vector3(-6, 3), new Vector3(0, 3) });
        // The monster with key monSole walks path m1; following it with 0.5 brings the camera
        // within 1.1 units of it after 4 s.
        Monster m = map.AddMonster("mon1", "monSole", "m1", 1, false, 0.5f, Vector3.zero, 0, "ship1", 0);
        map.CameraFollow("monSole", 0.5f);
        Host.Run(4f);
        Assert.InRange(Vector2.Distance(cam.position, m.transform.position), 0f, 1.1f);
        map.StopCameraFollow();

        // Two zoom stages reach stage 2 with a 30-degree tilt; the asserted z, -6 * cos 30° ≈
        // -5.20, uses the drag's maxzDepth of -6 from Sea.Build, and zooming out two stages
        // returns to stage 0 and z -10.
        map.CameraZoomIn(2);
        Host.Run(1f);
        Assert.Equal(2, map.cameraDrag.zoomInOutStage);
        Assert.Equal(30, cam.localEulerAngles.x, 1);
        Assert.Equal(-6 * Mathf.Cos(30 * Mathf.Deg2Rad), cam.position.z, 2);
        map.CameraZoomOut(2);
        Host.Run(1f);
        Assert.Equal(0, map.cameraDrag.zoomInOutStage);
        Assert.Equal(-10, cam.position.z, 2);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// Checks the drag bounds, a move replacing one under way, and SetCameraVisible turning the sea
    /// off and on.
    /// </summary>
    [Fact]
    public void DragsStopAtTheBoundsAndSpringBack()
    {
        BattleMap map = Sea.Build();
        Sea.Ship(Vector3.zero);
        Host.Run(1f);
        Transform cam = map.cameraSea.transform;
        Vector2 a = Sea.Screen(new Vector3(-4, 4));
        Vector2[] far = new Vector2[12];
        // Twelve points from 20 to 1120 pixels right of the start, 100 apart, drag far beyond the
        // edge; the camera stops between x -8.76 and -8.3.
        for (int i = 0; i < far.Length; i++) far[i] = a + new Vector2(20 + 100 * i, 0);
        Sea.Drag(far);
        Assert.InRange(cam.position.x, -8.76f, -8.3f);
        // A second after release it has sprung back to about -7.75.
        Host.Run(1f);
        Assert.Equal(-7.75f, cam.position.x, 1);

        // A later move replaces the one under way; a hidden sea is frozen and takes no touches.
        map.CameraMoveToPos(0, 0, 1f);
        map.CameraMoveToPos(5, 0, 1f);
        Host.Run(1.1f);
        Assert.Equal(5, cam.position.x, 3);
        // Hiding turns off the UI root, the camera object, the light and both drags, and SeaTime
        // stays the same over half a second of frames.
        map.SetCameraVisible(false);
        Assert.False(map.rootUI.gameObject.activeSelf || cam.gameObject.activeSelf || map.light.enabled || map.cameraDrag.dragEnable);
        Assert.False(map.playerShip.shipDrag.enabled);
        float t = map.SeaTime;
        Host.Run(0.5f);
        Assert.Equal(t, map.SeaTime);
        map.SetCameraVisible(true);
        Assert.True(cam.gameObject.activeSelf && map.cameraDrag.dragEnable && map.playerShip.shipDrag.enabled);
        // Showing again enables the camera and both drags and lists the sea camera among
        // EasyTouch's touch cameras.
        Assert.Contains(EasyTouch.instance.touchCameras, c => c.camera == map.cameraSea);
    }
}
