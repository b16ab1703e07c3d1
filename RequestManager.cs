using System.Collections.Generic;
using LitJson;

// Receives the lives friends gifted through app requests: every request found is loaded, and each
// one whose data carries hearts gets a row in the received-hearts popup, which sends a heart back
// and deletes the request.
public static class RequestManager
{
	private static bool initialized;
	private static HeartsReceivedPopup popup;

	public static void Init()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		FacebookManager.CheckRequestsResult += CheckRequestsResult;
		FacebookManager.LoadRequestDataResult += LoadRequestDataResult;
	}

	static void CheckRequestsResult(List<string> requestIds)
	{
		// While the popup is open its rows are the pending requests.
		if (requestIds == null || popup != null)
		{
			return;
		}
		foreach (string requestId in requestIds)
		{
			FacebookManager.LoadRequestData(requestId);
		}
	}

	// The request as the network sends it: {"id":..., "from":{"id":..., "name":...}, "data":"{\"hearts\":\"1\"}"}.
	static void LoadRequestDataResult(string requestId, JsonData request)
	{
		if (request == null || !request.ContainsKey("data"))
		{
			return;
		}
		JsonData data = JsonMapper.ToObject(request["data"].ToString());
		if (!data.ContainsKey("hearts"))
		{
			return;
		}
		if (popup == null)
		{
			popup = MenuHandler.Current.ShowHeartReceivedPopup();
		}
		LifeReceivedEntry entry = popup.AddItem();
		entry.requestId = requestId;
		entry.userId = request["from"]["id"].ToString();
		entry.SetName(request["from"]["name"].ToString());
		entry.LoadAvatar(entry.userId);
	}
}
