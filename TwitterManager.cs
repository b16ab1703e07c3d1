/*
 * Sends tweets through the native layer only after the player confirms a popup. Tweet stores the
 * parameters in a static field and shows the popup; android_PopupResult receives the answer, sends
 * the stored parameters and clears them. Only one pending tweet is kept, so a second Tweet before
 * the answer replaces the first. The remaining handlers log native results and raise the static
 * Actions.
 */
using UnityEngine;

public class TwitterManager : UnityPlugin
{
    public string consumerKey = "YOUR_CONSUMER_KEY";
    public string consumerSecret = "YOUR_CONSUMER_SECRET";

    private static PluginManager plugin;

    public static System.Action TweetCancelled;
    public static System.Action TweetSuccess;
    public static System.Action<string> TweetError;
    private static string tweetParams = string.Empty;

    // PLUGIN
    public override bool[] Available
    {
        get
        {
            return new bool[] { true, true, false };
        }
    }

    public override void Initialize()
    {
        plugin = GetComponent<PluginManager>();
        plugin.Call("Twitter_Init", new object[] { consumerKey, consumerSecret });
    }

    public static void Tweet(string msg, string link = null)
    {
        // Parameters are key;value pairs, for example "message;Hi;link;u" when a link is given. A ';'
        // in the message becomes ',' and one in the link its URL escape, so no value splits a pair.
        string twString = "message;" + msg.Replace(';', ',') + string.Empty;

        if (link != null)
        {
            twString += ";link;" + link.Replace(";", "%3B");
            // The leading space only separates the link from the message in the popup text.
            link = " " + link;
        }
        else
        {
            link = string.Empty;
        }

        tweetParams = twString;

        ShowPopup("tweet", "Do you want to send a tweet:\n\"" + msg + string.Empty + link + "\"?", "Send", "Cancel");
    }

    public static bool CanTweet()
    {
        return false;
    }

    void twitter_TweetCancelled()
    {
        PluginManager.Log("TweetCancelled");
        if (TweetCancelled != null)
        {
            TweetCancelled.Invoke();
        }
    }

    void twitter_TweetSuccess()
    {
        PluginManager.Log("TweetSuccess");
        if (TweetSuccess != null)
        {
            TweetSuccess.Invoke();
        }
    }

    void twitter_TweetError(string error)
    {
        PluginManager.Log("TweetError:" + error);
        if (TweetError != null)
        {
            TweetError.Invoke(error);
        }
    }

    public static void ShowPopup(string id, string message, string ok, string cancel)
    {
        plugin.Call("Android_Popup", new object[] { id, message, ok, cancel });
    }

    void android_PopupResult(string dataString)
    {
        // Reads the id at index 1 and the result at index 3; only -1 for the "tweet" id sends, and
        // any other reply leaves the stored parameters in place.
        string[] data = dataString.Split(';');
        string id = data[1];
        int result = int.Parse(data[3]);

        PluginManager.Log(dataString);

        if (id == "tweet" && result == -1)
        {
            plugin.Call("Twitter_Tweet", new object[] { tweetParams });
            tweetParams = string.Empty;
        }
    }
}
