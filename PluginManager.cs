/*
 * Sits on the object that holds the plugin components. Awake starts every plugin that is available
 * on the running platform, and Call hands each plugin request on to the native side, which answers
 * later by sending messages to this object.
 */
using System;
using UnityEngine;

public class PluginManager : MonoBehaviour
{
	void Awake()
	{
		int slot = Application.platform == RuntimePlatform.IPhonePlayer ? 0 : Application.platform == RuntimePlatform.Android ? 1 : 2;
		foreach (UnityPlugin plugin in GetComponents<UnityPlugin>())
		{
			if (plugin.Available[slot])
			{
				try
				{
					plugin.Initialize();
				}
				catch (Exception e)
				{
					Debug.LogError(plugin.GetType().Name + " failed to initialize: " + e);
				}
			}
		}
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public void Call(string method, params object[] args)
	{
		NativePlugin.Call(method, args);
	}

	public T Call<T>(string method, params object[] args)
	{
		return NativePlugin.Call<T>(method, args);
	}

	void GetPromotions()
	{
		TapjoyPlugin.ShowOffers();
	}
}
