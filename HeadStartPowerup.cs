/*
 * Head-start boost: once it is activated, it shakes the camera and pushes the kart along +x on
 * every unpaused frame until longevity runs out, then it deactivates, detaches itself and is
 * destroyed 8 seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeadStartPowerup : PowerupBase {
    public float longevity;
    public float force;
    public ParticleSystem particleEffect;

    List<Rigidbody> rigidBodies;

	// Use this for initialization
	public override void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
        // Stops here when this object has already been destroyed.
        if (!this)
            return;
                
        if (isActivated)
        {
            longevity -= Time.deltaTime;
            if (longevity <= 0)
            {
                Deactivate();
                this.transform.parent = null;
                Destroy(this.gameObject, 8);
            }
            else if(!Game.Paused)
            {
				cameraController.Shake(0.1f, 0.05f);
                kart.rigidbody.AddForce(force, 0, 0);
            }
        }

        base.Update();
	}

    public override void Activate()
    {
        if (!isActivated)
        {
            Debug.Log("Starting to activate "+this);
            base.Activate();
            // Plays the particle effect together with the effects of its children.
            particleEffect.Play(true);

            playSound();
        }
    }

    public override void Deactivate()
    {
        if (isActivated)
        {
            // Detaches this object, which carries the TrailRenderer, before the base class marks
            // it done.
            this.GetComponent<TrailRenderer>().transform.parent = null;
        }
        base.Deactivate();
    }
}
