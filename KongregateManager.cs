/*
 * A plugin whose Available flags set only the third entry.
 */
using UnityEngine;

public class KongregateManager : UnityPlugin 
{
	#region DOCUMENTED

	public override bool[] Available { get { return new bool[]{ false, false, true }; } }
	
	public override void Initialize () {}
	#endregion
}
