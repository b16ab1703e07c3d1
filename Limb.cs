/*
 * Component that records the Ragdoll it belongs to in owner.
 */
using UnityEngine;

public class Limb : MonoBehaviour
{
	public Ragdoll owner;
}
