/*
 * Gives the head a child particle system and pulls it down harder with drag once its ragdoll is
 * unconscious. When the head hits the Level layer during play, it knocks the ragdoll out and
 * reports the hit to the game.
 */
using UnityEngine;

public class Head : MonoBehaviour
{
	public Transform suckerParticlePrefab;
	private ParticleSystem suckerParticleSystem;
	public HingeJoint[] handGrips;
	public Ragdoll owner;
	
	int levelLayer;
	
    // Use this for initialization
    void Start ()
	{
		suckerParticleSystem = ((Transform)Instantiate(suckerParticlePrefab)).GetComponent<ParticleSystem>();
		suckerParticleSystem.transform.parent = transform;
		suckerParticleSystem.transform.localPosition = Vector3.zero;
		// Cached so that each collision compares layer numbers rather than looking the name up.
		levelLayer = LayerMask.NameToLayer("Level");
    }
    
    // Update is called once per frame
    void Update ()
	{
		if (owner.isConscious == false)
		{
			rigidbody.drag = 2f;
			rigidbody.AddForce(0, -200f, 0);
		}
    }

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == levelLayer)
		{
			if (Game.CurrentGame.gameState == GameState.Playing)
			{
				// Setting this also switches Update to the drag-and-force branch from the next
				// frame.
				owner.isConscious = false;
				Game.CurrentGame.OnRagdollKnockout(collision.gameObject.transform);
			}
		}
	}
}
