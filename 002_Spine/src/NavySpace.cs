/*
 * Factions camera panner with no added behaviour; overrides only call base.
 */
using UnityEngine;

public class NavySpace : Factions {

	public override void Start ()
	{
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

}
