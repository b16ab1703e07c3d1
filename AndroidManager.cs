/*
 * Registers a plugin that has no setup work, since Initialize does nothing.
 */
using UnityEngine;

public class AndroidManager : UnityPlugin
{
	public override bool[] Available
	{
		get
		{
			return new bool[3] {
				false,
				true,
				false
			};
		}
	}
	public override void Initialize()
	{
	}
}
