/*
 * Caches the particle systems under the level's shared dust system when it starts.
 */
using UnityEngine;

public class DustParticles : MonoBehaviour
{
  private ParticleSystem[] childParticles;

  private void Start()
  {
    childParticles = Level.DustParticleSystem.GetComponentsInChildren<ParticleSystem>();
  }

  private void Update()
  {
  }

  private void OnCollisionEnter(Collision c)
  {
  }
}
