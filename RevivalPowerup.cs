/*
 * Revival powerup: activating it adds the stored combo score. If runTimer has not passed runTime,
 * it also moves to the ragdoll, can burst particles and lowers runTimer by extraTime. On
 * deactivation it pushes the kart's bodies along +x. Once it has been skipped, later activations
 * do not revive.
 */
using UnityEngine;

public class RevivalPowerup : PowerupBase {
    public ParticleSystem particleSystem;
    public static int ComboScore { get; set; }
    private bool skipped;
    public bool emitParticles;
    public float extraTime = 10;
    
	public override void Update () {
		base.Update ();
        // While the ragdoll is unconscious and insurance is held, the combo's total-score timer is
        // kept at zero.
        if (!ragDoll.isConscious && Game.HasInsurance) {
            ComboCounter.instance.showTotalScoreTimer = 0;
        }
        // Both branches deactivate, so an activation ends on the next Update.
        if (isActivated && Game.CurrentGame.runTimer <= Game.CurrentGame.runTime)
        {
            this.Deactivate();
        }
        else if (isActivated)
        {
            this.Deactivate();
        }
	}

    public override void Activate()
    {
        if (!Game.Paused)
        {
            playSound();
            if (ComboScore > 0) {
               Game.CurrentGame.scoreCounter.score += ComboScore;
               ComboScore = 0;
            }
			
			if(Game.CurrentGame.runTimer > Game.CurrentGame.runTime)
			{
				Debug.Log("Skipping revival: runTimer = "+Game.CurrentGame.runTimer+", runTime = " +Game.CurrentGame.runTime);
				base.Activate();
				skipped = true;
			}
            else if (!skipped)
            {
                Debug.Log("Revival");
                Debug.Log("Game::Time left = " + Game.CurrentGame.runTimer);
                base.Activate();
                this.transform.position = ragDoll.GetComponentInChildren<Rigidbody>().transform.position;
                if (emitParticles) {
                    // Each child system emits 40 particles and is detached so it outlives this
                    // object; it is destroyed after 30 seconds.
                    foreach(ParticleSystem c in this.GetComponentsInChildren<ParticleSystem>())
                    {
                        c.Emit(40);
                        c.transform.parent = null;
                        Destroy(c.gameObject, 30);
                    }
                }
                Game.CurrentGame.runTimer -= extraTime;
            }
        }
    }

    public override void Deactivate()
    {
        // A skipped revival ends without the push.
        if(skipped)
			base.Deactivate();
		else
		{
	        Debug.Log("Revival done");
	        foreach(Rigidbody c in kart.transform.parent.GetComponentsInChildren<Rigidbody>())
	        {
	            c.AddForce(PhysicsSettings.Current.revivePowerupAcceleration, 0, 0);
	        }
	        base.Deactivate();
		}
    }
}
