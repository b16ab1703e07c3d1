using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

// this class handles all the low level communication with the server
public class ServerController : MonoBehaviour
{
	public static string ServerURL = "http://203.0.113.10:65065";
	public static List<ServerConnection> scList = new List<ServerConnection>();
	
	private static bool serverInitialized = false;
	public static bool IsServerInitialized { get { return serverInitialized; } }
	
	void Awake()
	{
		serverInitialized = true; // all functions are static, so no need to instantiate a class to use the methods
	}

	void Update()
	{
		for (int i = 0; i < scList.Count; ++i)
		{
			ServerConnection sc = scList[i];
			
			if (sc.IsDisposing)
			{
				sc.Dispose();
			}
			
			// if not disposed, update timer and see if 
			if (!sc.IsDisposed)
			{
				sc.Update();
				if (sc.IsDone)
				{
					if (sc.IsTimedOut)
						Logger.Log("Connection time out");
					
					sc.ReceiveOutput();
					sc.Dispose();
				}
			}
			
			// after this frame, if disposed, remove from dispatch list
			if (sc.IsDisposed)
			{
				scList.RemoveAt(i);
				--i;
			}
		}
	}
}
