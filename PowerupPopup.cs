/*
 * Drives the powerup tutorial popup: it shows one child object per powerup, switches between them
 * when a new phase is requested, and runs that phase's effect each frame. SetPhase only records
 * the wanted phase. Update applies the switch, deactivating the old object, activating the new one
 * and restarting phaseTimer. The Insurance phase breaks its score text into flying characters
 * after a delay, and the other two phases step their particle systems by hand. The OK button is
 * enabled after a delay and faded in from transparent.
 */
using UnityEngine;

public class PowerupPopup : MonoBehaviour 
{
	public enum PowerupPopupPhase
	{
		SpeedBoost,
		ExtraOil,
		Insurance,
	}
	
	public PowerupPopupPhase phase;

	/// <summary>
	/// Indexed by phase value, like phaseObjects. Entry 0 sets the OK button delay and entry 2 sets
	/// the insurance shatter delay.
	/// </summary>
	public float[] phaseTimes;
	public GameObject[] phaseObjects;
			
	private float phaseTimer = 0f;
	
	private bool insuranceTextShattered = false;
	public tk2dTextMesh insuranceScoreText;
	public Transform textShatter;
	public Transform insuranceScoreTextTarget;
	
	public ButtonController okButton;
	
	private bool buttonVisible = false;
	
	private PowerupPopupPhase _desiredPhase;

	void Start () 
	{
		// Starts at 1, so the first phase object stays active; this matches the default phase,
		// SpeedBoost, which is value 0.
		for (int i = 1; i < phaseObjects.Length; i++)
		{
			phaseObjects[i].SetActiveRecursively(false);
		}
		
		// The button starts disabled and fully transparent until Update enables it.
		okButton.State = ButtonController.ButtonState.Disabled;
		okButton.sprite.color = new Color(1f, 1f, 1f, 0f);
		okButton.icon.color = new Color(1f, 1f, 1f, 0f);
		okButton.stroke.color = new Color(1f, 1f, 1f, 0f);
	}
	
	public void SetPhase (PowerupPopupPhase _phase)
	{
		_desiredPhase = _phase;
	}
		
	void Update () 
	{
		phaseTimer += Menu.DeltaTime;

		// With phaseTimes[0] at 5, the button appears after 1 second. Once enabled, its state is
		// no longer Disabled, so this runs only once unless the button returns to Disabled.
		if (phaseTimer >= phaseTimes[0]*0.2f && okButton.State == ButtonController.ButtonState.Disabled)
		{
			buttonVisible = true;
			okButton.State = ButtonController.ButtonState.Enabled;
		}
				
		if (phase != _desiredPhase) 
		{
			// The enum value indexes phaseObjects directly, so the array needs one entry per enum
			// member, in order.
			phaseObjects[(int)phase].SetActiveRecursively(false);
			phaseTimer = 0f;
			
			phase = _desiredPhase;
			phaseObjects[(int)phase].SetActiveRecursively(true);
		}
		
		switch (phase) 
		{
			case PowerupPopupPhase.Insurance:
			// Before the delay, the text is restored and the flag cleared on each frame. Because a
			// phase change restarts phaseTimer, re-entering Insurance replays the effect.
			if (phaseTimer >= phaseTimes[2]*0.25f)
			{
				if (!insuranceTextShattered)
				{
					insuranceTextShattered = true;
					ScoreTextShatter shatter;
					for (int i = 0; i < insuranceScoreText.text.Length; i++)
					{
						// Each character gets its own piece. If Create returns null, a copy of the
						// textShatter prefab is made instead. SetData then places the piece at a
						// random integer offset of -2 to 1 on each axis.
						shatter = ScoreTextShatter.Create(insuranceScoreText.transform.position, insuranceScoreText.text[i], insuranceScoreText.scale, false);
						if (null == shatter)
						{
							shatter = ((Transform)Instantiate(textShatter)).GetComponent<ScoreTextShatter>();
						}
						shatter.SetData(insuranceScoreText.transform.position+new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), 0), insuranceScoreText.text[i], insuranceScoreText.scale, false);
						shatter.SetColor(Color.green);
						shatter.targetPosition = insuranceScoreTextTarget;
						shatter.transform.parent = transform;
					}
					// Clearing the text hides the original number once its characters have been
					// scattered.
					insuranceScoreText.text = string.Empty;
					insuranceScoreText.Commit();
				}
			}
			else if (phaseTimer <= phaseTimes[2]*0.25f)
			{
				insuranceTextShattered = false;
				insuranceScoreText.text = "715517";
				insuranceScoreText.Commit();
			}
			
			foreach (ScoreTextShatter shatter in phaseObjects[(int)phase].GetComponentsInChildren<ScoreTextShatter>())
			{
				// Pieces are stepped by a fixed 0.16 per frame, not by real time.
				shatter.Simulate(0.16f);
			}
			break;
			case PowerupPopupPhase.SpeedBoost:
			// Each particle system is started if stopped and then advanced by a fixed 0.033 per
			// frame through Simulate; ExtraOil below does the same.
			foreach (ParticleSystem ps in phaseObjects[(int)phase].GetComponentsInChildren<ParticleSystem>())
			{
				if (!ps.isPlaying)
				{
					ps.Play();
				}
				ps.Simulate(0.033f);
			}
			break;
			case PowerupPopupPhase.ExtraOil:
			foreach (ParticleSystem ps in phaseObjects[(int)phase].GetComponentsInChildren<ParticleSystem>())
			{
				if (!ps.isPlaying)
				{
					ps.Play();
				}
				ps.Simulate(0.033f);
			}
			break;
		}
		
		if (buttonVisible)
		{
			// Each frame closes 12.5% of the remaining gap to the target colour, so the fade
			// approaches the target without exactly reaching it.
			okButton.sprite.color = Color.Lerp(okButton.sprite.color, Color.green, 0.125f);
			okButton.icon.color = Color.Lerp(okButton.icon.color, Color.white, 0.125f);
			okButton.stroke.color = Color.Lerp(okButton.stroke.color, new Color(1f, 1f, 1f, 0.75f), 0.125f);
		}
		else
		{
			okButton.sprite.color = new Color(1f, 1f, 1f, 0f);
			okButton.icon.color = new Color(1f, 1f, 1f, 0f);
			okButton.stroke.color = new Color(1f, 1f, 1f, 0f);
		}
	}
}
