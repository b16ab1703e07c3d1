/*
 * Collects the player's Facebook friends, drops duplicates and friends already matched, and asks
 * the server which of them have accounts, turning the matches into Player entries.
 * friendListReceived feeds friendList and RequestAccounts sends it. accountsReceived then fills
 * playerList and tells the leaderboard through FriendListReady. The waiting flags keep at most one
 * Facebook request and one server request in flight.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class LBFriendList
{
    public class Player
    {
        public long accountId;
        public string id;
        public string name;
        public Player () {}
        public Player (long accountId_, string id_, string name_)
        {
            accountId = accountId_;
            id = id_;
            name = name_;
        }
    }

    bool waitingFacebook;
    bool waitingServer;

    /// <summary>
    /// Friends not yet matched to an account. removePlayers keeps entries that are already in
    /// playerList out of it.
    /// </summary>
    List<FBUser> friendList = new List<FBUser>();
    /// <summary>
    /// Friends known to have accounts. Entries are only ever added here.
    /// </summary>
    public List<Player> playerList = new List<Player>();

    public LBFriendList ()
    {
        FacebookManager.FriendListReceived += friendListReceived;
        FacebookManager.FriendListRequestError += friendListRequestError;
    }

    public bool Waiting
    {
        get
        {
            return waitingFacebook || waitingServer;
        }
    }

    public void RequestFriendList ()
    {
        if (FacebookManager.IsLoggedIn)
        {
            waitingFacebook = true;
            FacebookManager.RequestFriendList();
        }
    }

    void friendListReceived (List<FBUser> friends)
    {
        waitingFacebook = false;
        // While a server request is out, the list is dropped. The server answers with indexes into
        // friendList, and changing the list now would shift them.
        if (waitingServer)
        {
            return;
        }
        if (friends != null)
        {
            for (int i = 0; i < friends.Count; i++)
            {
                bool add = true;
                for (int j = 0; j < friendList.Count; j++)
                {
                    // Friends already listed with the same id are skipped, so receiving a friend
                    // again does not duplicate them.
                    if (friendList[j].id.Equals(friends[i].id))
                    {
                        add = false;
                        break;
                    }
                }
                removePlayers();
                if (add)
                {
                    friendList.Add(friends[i]);
                }
            }
            RequestAccounts();
        }
        else
        {
            // A null list is handled like a request error.
            friendListRequestError(null);
        }
    }

    void friendListRequestError (string error)
    {
        Logger.Log(error);
        waitingFacebook = false;
    }

    public void RequestAccounts ()
    {
        // Returns when a Facebook or server request is pending or there is nobody to look up.
        if (Waiting || friendList.Count == 0)
        {
            return;
        }
        ServerConnection sc = new ServerConnection();
        Leaderboard.SetMessageGameBytes(sc);
        sc.Input.Write((byte)Leaderboard.BaseMessageType.GetAccounts);
        // A short count is written, then the ids in list order. The reply refers back to them by
        // position.
        sc.Input.Write((byte)0);
        sc.Input.Write((byte)Id.Type.FACEBOOK);
        sc.Input.Write((short)friendList.Count);
        for (int i = 0; i < friendList.Count; i++)
        {
            new Id(Id.Type.FACEBOOK, friendList[i].id).write(sc.Input);
        }
        waitingServer = true;
        sc.Send(accountsReceived);
    }

    void accountsReceived (OutputStream r)
    {
        waitingServer = false;

        if (r != null)
        {
            // The reply is an error byte; when it is 0, a short count follows, then pairs of a
            // short index into the sent friendList and an account id. For example, count 1, index
            // 3, id 42 adds the fourth friend with account 42.
            byte error = r.ReadByte();
            if (error == 0)
            {
                int count = r.ReadShort();
                for (int i = 0; i < count; i++)
                {
                    int index = r.ReadShort();
                    long accountId = r.ReadLong();
                    playerList.Add(new Player(accountId, friendList[index].id, friendList[index].name));
                }
                // Matched friends are then removed from friendList, so the next request asks only
                // about the rest.
                removePlayers();
                Logger.Log("Friends:" + playerList.Count + "/" + friendList.Count);
            }
        }
        else
        {
            Logger.Log("No connection");
        }
        // Called after success, error and no connection alike, so the leaderboard always gets an
        // answer.
        Leaderboard.instance.FriendListReady();
    }

    void removePlayers ()
    {
        // Checks every player against every friend. Stepping j back keeps the index right after
        // each RemoveAt.
        for (int i = 0; i < playerList.Count; i++)
        {
            for (int j = 0; j < friendList.Count; j++)
            {
                if (playerList[i].id.Equals(friendList[j].id))
                {
                    friendList.RemoveAt(j);
                    j--;
                }
            }
        }
    }
}
