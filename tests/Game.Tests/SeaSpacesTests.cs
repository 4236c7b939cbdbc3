/*
 * Checks that NavySpace and PubSpace each drag their own camera sideways. During a drag that moves
 * right and down, x falls from 10 while y stays 0. After release the camera keeps gliding. After a
 * much longer drag both cameras stop at exactly x 7.
 */
using UnityEngine;
using Xunit;

public class SeaSpacesTests
{
    [Fact]
    public void FactionAndPubCamerasDragSideways()
    {
        World.Reset();
        Camera navyCam = null, pubCam = null;
        Host.Load(() =>
        {
            navyCam = Sea.Node("navyCam").AddComponent<Camera>();
            navyCam.transform.position = new Vector3(10, 0, -10);
            NavySpace navy = Sea.Node("navy").AddComponent<NavySpace>();
            navy.myCamera = navyCam;
            pubCam = Sea.Node("pubCam").AddComponent<Camera>();
            pubCam.transform.position = new Vector3(10, 0, -10);
            Sea.Node("pub").AddComponent<PubSpace>().myCamera = pubCam;
        });
        Host.Step(0.02f);
        Vector2 a = new Vector2(300, 300);
        // The drag goes 120 pixels right and 60 down in four points. Only x is expected to change:
        // it drops from 10 into 8 to 9.05, and y must stay 0.
        Sea.Drag(a, a + new Vector2(20, 0), a + new Vector2(70, 30), a + new Vector2(120, 60));
        foreach (Camera cam in new[] { navyCam, pubCam })
        {
            Assert.InRange(cam.transform.position.x, 8f, 9.05f);
            Assert.Equal(0, cam.transform.position.y);
        }
        Host.Run(1f);
        // The camera glides on after release.
        Assert.InRange(navyCam.transform.position.x, 7f, 8f);
        Assert.InRange(pubCam.transform.position.x, 7f, 8f);

        Vector2[] far = new Vector2[10];
        for (int i = 0; i < far.Length; i++) far[i] = a + new Vector2(20 + 100 * i, 0);
        // Ten points 100 pixels apart make a drag far longer than the first. After a second of
        // gliding, x is expected at exactly 7 rather than still falling.
        Sea.Drag(far);
        Host.Run(1f);
        Assert.Equal(7, navyCam.transform.position.x);
        Assert.Equal(7, pubCam.transform.position.x);
    }
}
