/*
 * Time powerup: activating it lowers runTimer by extraTimeOnStart. While Game.HasTimeBoost holds,
 * each FlipDone lowers runTimer by extraTimeOnFlip, with a particle burst and a sound. A static
 * instance lets FlipDone reach the live object.
 */
using UnityEngine;

public class TimePowerup : PowerupBase {
	public float extraTimeOnStart = 10;
	public float extraTimeOnFlip = 2;

	static TimePowerup instance;

	/// <summary>
	/// Requires instance to have been set by Start or Update of some TimePowerup.
	/// </summary>
	public static void FlipDone()
	{
		if (Game.HasTimeBoost)
		{
		    Game.CurrentGame.runTimer -= instance.extraTimeOnFlip;
		    foreach (ParticleSystem p in instance.GetComponentsInChildren<ParticleSystem>()) {
		        p.Emit(10);
		    }
		    if (PlayerData.current.SfxEnabled)
		    {
		        instance.playSound();
		    }
		}
	}

    public override void Start()
	{
        instance = this;
        base.Start();
    }
	
	public override void Update () 
	{
        if (null == instance)
            instance = this;

        if (!instance)
            instance = this;
		
		base.Update ();
        // Falls back to the game's current kart when no kart was assigned.
        if (!kart)
            kart = Game.CurrentGame.CurrentKart;
		this.transform.position = kart.transform.position;
	}
	
    public override void Activate()
    {
        if (!Game.Paused && !isActivated)
        {
            Game.CurrentGame.runTimer -= extraTimeOnStart;
            base.Activate();
        }
    }

    public override void Deactivate()
    {
        
        base.Deactivate();
    }
}
