/*
 * Wraps one request to the server: bytes written to Input are posted to ServerURL by Send. When a
 * callback is given, the connection joins ServerController.scList, whose Update advances the
 * timeout. Once done or timed out, that Update calls ReceiveOutput and disposes the connection.
 * WillDispose asks the controller to dispose on its next pass, and Dispose does it at once.
 */
using System;
using UnityEngine;

public class ServerConnection
{ 
	private WWW www;
	private InputStream input;
	private float timeOut;
	private float timeOutTimer;
	
	private bool disposed;
	private bool willDispose;
    
    public ServerConnection(float timeOutTime = 0)
	{
		// Zero or less turns timeouts off.
		timeOut = timeOutTime;
		if (ServerController.IsServerInitialized == true)
		{
			input = new InputStream();
		}
		else
		{
			Logger.LogError("Server is not initialized.");
		}
    }
	
	public WWW GetWWW { get { return www; } }
	public InputStream Input { get { return input; } }
	/// <summary>
	/// A timed-out request counts as done so the controller can deliver and drop it.
	/// </summary>
	public bool IsDone { get { return IsTimedOut || (www != null && www.isDone == true); } }
	
	public bool IsTimedOut { get { return timeOut > 0 && timeOutTimer >= timeOut; } }
	public bool IsDisposed { get { return disposed; } }
	public bool IsDisposing { get { return willDispose; } }
    
	public event Action<OutputStream> outputReceived;

	// marks this connection to be disposed on next frame
	public void WillDispose()
	{
		if (!disposed && !willDispose)
		{
			willDispose = true;
		}
	}

	// if you want to dispose immediately, call this method
	public void Dispose()
	{
		// Runs once, and only after Send has created the request.
		if (www != null && !disposed)
		{
			disposed = true;
			www.Dispose();
		}
	}
	
	private byte[] logSend()
	{
		byte[] bytes = input.GetByteArray();
		if (Logger.isLogging)
		{
			string str = "Sent bytes (" + bytes.Length + "):";
			// Logs at most the first 100 bytes, then adds an ellipsis for longer data.
			for (int i = 0; i < Mathf.Min(bytes.Length, 100); ++i)
			{
				str += bytes[i] + ",";
			}
			if (bytes.Length > 100)
			{
				str += "...";
			}
			Logger.Log(str);
		}
		return bytes;
	}

	// this function will start a non-blocking communication to server.
    public void Send(Action<OutputStream> output = null)
	{
        byte[] data = logSend();
        www = new WWW(ServerController.ServerURL, data);
		// Without a callback the connection is not added to the list, so nothing times it out or
		// disposes it.
		if (output != null)
		{
			outputReceived += output;
			timeOutTimer = 0;
			ServerController.scList.Add(this);
		}
    }

	// blocking socket is deprecated since WWW accesses must be done in main thread
	public OutputStream SendBlocking()
	{
		return null;
	}

	public void Update()
	{
		// check for timeout
		if (!IsDone && timeOut > 0)
		{
			timeOutTimer += Time.deltaTime;
		}
	}
	
	public OutputStream GetOutput()
	{
		// Returns null on a request error, on a request still running (for example after a
		// timeout) and after disposal, so callbacks must handle null.
		if (!IsDisposed && www.error == null && www.isDone == true)
		{
			return new OutputStream(www.bytes);
		}
		return null;
	}
	
	public void ReceiveOutput()
	{
		outputReceived(GetOutput());
	}
}
