/*
 * Drives a set of guns that fire only while the ship is boosting, and plays a small laser sound at
 * each gun on every frame it fires. Start gives every gun the parent ship's movement component and
 * then initialises it. The boost start and stop events switch Firing on and off for all guns
 * together.
 */
using UnityEngine;

public class EngineGunBehaviour : MonoBehaviour
{
    public GunBehaviour[] Gb;

    private EffectsManager Em;
	// Use this for initialization
	void Start () {
        for (int i = 0; i < Gb.Length; ++i)
        {
            // The movement reference is assigned before Init is called on each gun.
            Gb[i].Sm = GetComponentInParent<ShipMovementBehaviour>();
            Gb[i].Init();
        }

        Em = GameObject.Find("EffectsManager").GetComponent<EffectsManager>();
    }
	
    private void Update()
    {
        for(int i = 0; i < Gb.Length; ++i)
        {
            if(Gb[i].FireFrame)
            {
                // FireFrame marks the frames on which a gun has fired, so one sound plays per shot
                // at that gun's position.
                Em.Sm.PlaySmallLaser(Gb[i].Tr.position);
            }
        }
    }
    //management functions
    public void UpgradeOnStartBoost()
    {
        for(int i = 0; i < Gb.Length; ++i)
        {
            Gb[i].Firing = true;
        }
    }

    public void UpgradeOnStopBoost()
    {
        for (int i = 0; i < Gb.Length; ++i)
        {
            Gb[i].Firing = false;
        }
    }
}
