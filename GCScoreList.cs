/*
 * RequestScores sends the account id to the server, and scoresReceived reads the reply into
 * tmpPlayers, adding a zero-score local row when the reply has none. requestNames then asks
 * GameCenterManager for the players' data by id, and playerDataReceived fills in names, drops rows
 * still without one, and only then swaps tmpPlayers in as players and calls
 * leaderboard.UpdateList. As a result, the shown list changes only once names are in.
 * UpdateLocalScore writes a new local score and re-sorts in place, as the friends list does.
 */
using System;
using System.Collections.Generic;

// Handles the fetching and updating of the list of global scores.
public class GCScoreList
{
    public List<LBPlayer> players = new List<LBPlayer>();
    /// <summary>
    /// Rows of the reply being read; players is replaced only when playerDataReceived finishes, so
    /// the shown list never holds rows waiting for names.
    /// </summary>
    List<LBPlayer> tmpPlayers = new List<LBPlayer>();

    Leaderboard leaderboard;

    bool loading;
    public bool Loading
    {
        get
        {
            return loading;
        }
    }

    public GCScoreList(Leaderboard leaderboard_)
    {
        // playerDataReceived runs each time this static event fires, and also directly from
        // requestNames when there are no ids.
        GameCenterManager.PlayerDataReceived += playerDataReceived;
        leaderboard = leaderboard_;
    }

    public void RequestScores()
    {
        if (!leaderboard.account.Online || loading)
        {
            return;
        }

        Logger.Log("Requesting global scores");
        ServerConnection connection = new ServerConnection(0f);
        Leaderboard.SetMessageGameBytes(connection);
        connection.Input.Write((byte)Leaderboard.BaseMessageType.GetGlobalScores);
        connection.Input.Write((byte)0);    // No rewrite package
        connection.Input.Write((byte)0); // No location package
        // Id package
        connection.Input.Write(leaderboard.account.AccountId); // NOTE: If sent by server not required ...
        connection.Input.Write((byte)0); // No chunked bundles ...

        loading = true;
        connection.Send(scoresReceived);
    }

    void scoresReceived(OutputStream r)
    {
        // Cleared before the null check, so a failed connection does not block later requests.
        loading = false;
        if (r != null)
        {
            bool hasLocalEntry = false;
            tmpPlayers.Clear();

            byte rank_status = r.ReadByte();
            if (rank_status == 0) // Loaded successfully
            {
                int firstRank = r.ReadInt();

                byte count = r.ReadByte();

                Logger.Log("Count: " + count + ", First Rank:" + firstRank);

                for (int i = 0; i < count; i++)
                {
                    // Each row starts with a Game Center id read from the stream, followed by a
                    // score int and a seed int.
                    Id gcPlayerId = new Id(r, Id.Type.GAMECENTER);

                    int scoreValue = r.ReadInt();
                    int seedValue = r.ReadInt();

                    Logger.Log(gcPlayerId.id + ", " + scoreValue);

                    LBPlayer player = new LBPlayer();
                    player.rank = firstRank + i;
                    player.score = scoreValue;
                    player.seed = seedValue;
                    // A row is local when its id equals GameCenterManager.Id; only that row is
                    // named here, and the others wait for requestNames.
                    if (gcPlayerId.id != GameCenterManager.Id)
                    {
                        player.id = gcPlayerId;
                    }
                    else
                    {
                        leaderboard.localScore = scoreValue;
                        player.id = new Id(Id.Type.GAMECENTER, GameCenterManager.Id);
                        player.name = GameCenterManager.Name;
                        player.local = true;
                        hasLocalEntry = true;
                    }
                    tmpPlayers.Add(player);
                }
            }

            // With no local row, one at zero score is appended one rank below the last row, or at
            // rank 1 when there are none.
            if (!hasLocalEntry)
            {
                LBPlayer player = new LBPlayer();
                player.rank = tmpPlayers.Count > 0 ? ((tmpPlayers[tmpPlayers.Count - 1].rank + 1)) : 1;
                player.score = 0;
                leaderboard.localScore = 0;
                player.id = new Id(Id.Type.GAMECENTER, GameCenterManager.Id);
                player.name = GameCenterManager.Name;
                player.local = true;
                tmpPlayers.Add(player);
            }

            // Names are requested even when the status was not 0; the list then holds just the
            // local row.
            requestNames();
        }
        else
        {
            Logger.Log("No connection");
        }
    }

    void requestNames()
    {
        string ids = string.Empty;
        for (int i = 0; i < tmpPlayers.Count; i++)
        {
            ids += ";" + tmpPlayers[i].id.id;
        }
        // Ids "a" and "b" build ";a;b", and Substring(1) drops the leading separator to give
        // "a;b"; ids is empty only when there are no rows.
        if (ids != string.Empty)
        {
            ids = ids.Substring(1);
            GameCenterManager.RequestPlayerData(ids, true);
        }
        else
        {
            Logger.Log("No names required.");
            // With no ids the handler is called directly with null, so the swap and refresh still
            // happen.
            playerDataReceived(null);
        }
    }

    void playerDataReceived(List<GCPlayer> list)
    {
        if (list != null)
        {
            foreach (GCPlayer player in list)
            {
                setName(player);
            }
        }
        else
        {
            Logger.Log("No data");
        }

        // The i-- after RemoveAt makes the row shifted into slot i get checked too.
        for (int i = 0; i < tmpPlayers.Count; i++)
        {
            if (tmpPlayers[i].name == null)
            {
                tmpPlayers.RemoveAt(i);
                i--;
            }
        }

        // players takes over this list, and a fresh tmpPlayers is made, so the next reply's Clear
        // cannot empty the list now shown.
        players = tmpPlayers;
        tmpPlayers = new List<LBPlayer>();
        leaderboard.UpdateList();
    }

    void setName(GCPlayer player)
    {
        for (int i = 0; i < tmpPlayers.Count; i++)
        {
            // Only the first row with a matching id gets the name.
            if (tmpPlayers[i].id.id.Equals(player.id))
            {
                tmpPlayers[i].name = player.name;
                return;
            }
        }
    }

    /// <summary>
    /// Unlike the friends list, there is no login check and no rank-up result.
    /// </summary>
    public void UpdateLocalScore(ScoreData score)
    {
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].local)
            {
                players[i].score = score.score;
                players[i].seed = score.seed;
                break;
            }
        }

        sort();

        leaderboard.UpdateList();
    }

    /// <summary>
    /// Adjacent-swap sort that carries rank values with positions and restarts from the front after
    /// each swap, leaving scores in descending order.
    /// </summary>
    void sort()
    {
        for (int i = 0; i < players.Count - 1; i++)
        {
            if (players[i].score < players[i + 1].score)
            {
                // Switch ranking values
                LBPlayer player = players[i];
                int rank = player.rank;
                player.rank = players[i + 1].rank;
                players[i + 1].rank = rank;

                // Switch players
                players[i] = players[i + 1];
                players[i + 1] = player;

                i = -1;
            }
        }
    }
}
