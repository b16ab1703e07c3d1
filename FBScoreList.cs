/*
 * Holds the friends leaderboard rows for one Leaderboard. RequestScores sends the account id and
 * every friend's account id to the server, and scoresReceived turns the reply into LBPlayer rows,
 * ranked in reply order, then hands them to leaderboard.UpdateList. A friend row takes its name
 * from friendList.playerList at the index the server returns, while a negative index marks the
 * local user. UpdateLocalScore later writes a new score into the local row, checks whether it
 * passed someone, re-sorts and refreshes the view. The loading flag keeps a second request from
 * starting while one is pending.
 */
using System.Collections.Generic;

public class FBScoreList
{
    Leaderboard leaderboard;

    public List<LBPlayer> players = new List<LBPlayer>();

    /// <summary>
    /// True from the moment a request is sent until its reply callback runs; RequestScores does
    /// nothing while it is set.
    /// </summary>
    bool loading;
    public bool Loading
    {
        get
        {
            return loading;
        }
    }

    public FBScoreList(Leaderboard leaderboard_)
    {
        leaderboard = leaderboard_;
    }

    public void RequestScores()
    {
        if (!leaderboard.account.Online || loading)
        {
            return;
        }

        Logger.Log("Requesting friends scores");
        ServerConnection connection = new ServerConnection(0f);
        Leaderboard.SetMessageGameBytes(connection);
        connection.Input.Write((byte)Leaderboard.BaseMessageType.GetFriendScores);
        connection.Input.Write((byte)0);    // No rewrite package
        connection.Input.Write((byte)0); // No location package
        // Id package
        connection.Input.Write(leaderboard.account.AccountId); // NOTE: If sent by server not required ...

        connection.Input.Write((byte)0); // No chunked bundles ...

        // Reply rows refer to friends by their position in this list, so the list must keep the
        // same order until the reply is read.
        int count = leaderboard.friendList.playerList.Count;

        // Write the ids
        // id is required by server as we don't use it to resolve the account currently ...
        connection.Input.Write((short)count);
        for (int i = 0; i < count; i++)
        {
            connection.Input.Write(leaderboard.friendList.playerList[i].accountId);
        }

        // Set just before Send, so the callback is the only place that clears it.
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

            // The old rows are dropped even when the status is not 0; in that case only the local
            // row is added back below.
            players.Clear();

            // Reply layout: a status byte, then on 0 a first-rank int and a count byte (so at most
            // 255 rows), then per row a short index, a score int and a seed int.
            byte rank_status = r.ReadByte();
            if (rank_status == 0) // Loaded successfully
            {
                int firstRank = r.ReadInt();

                byte count = r.ReadByte();

                Logger.Log("Count: " + count + ", First Rank:" + firstRank);

                for (int i = 0; i < count; i++)
                {
                    short index = r.ReadShort();

                    int scoreValue = r.ReadInt();
                    int seedValue = r.ReadInt();

                    LBPlayer player = new LBPlayer();
                    // Ranks run on from firstRank in reply order; with firstRank 7, three rows get
                    // 7, 8 and 9.
                    player.rank = firstRank + i;
                    
					player.score = scoreValue;
                    player.seed = seedValue;

                    // A non-negative index names a friend; any negative index is the local user's
                    // own row, whose score also becomes leaderboard.localScore.
                    if (index > -1)
                    {
                        player.id = new Id(Id.Type.FACEBOOK, leaderboard.friendList.playerList[index].id);
                        player.name = leaderboard.friendList.playerList[index].name;
                    }
                    else
                    {
                        leaderboard.localScore = scoreValue;
                        player.id = new Id(Id.Type.FACEBOOK, FacebookManager.localUser.id);
                        player.name = FacebookManager.localUser.name;
                        player.local = true;
						hasLocalEntry = true;
                    }

                    players.Add(player);
                }
            }
			
			// With no local row in the reply, a zero-score local row is appended one rank below
			// the last: after rows 7 to 9 it gets 10, and with no rows it gets 1.
			if(!hasLocalEntry)
            {
                LBPlayer player = new LBPlayer();
                player.rank = players.Count > 0 ? ((players[players.Count - 1].rank + 1)) : 1;
                player.score = 0;
                leaderboard.localScore = 0;
                player.id = new Id(Id.Type.FACEBOOK, FacebookManager.localUser.id);
                player.name = FacebookManager.localUser.name;
                player.local = true;
                players.Add(player);
            }
			
			// Update the view list ...
            leaderboard.UpdateList();
        }
        else
        {
            Logger.Log("No connection");
        }
    }

    // Returns rankUp if player has passed another player. Returns null otherwise.
    public RankUp UpdateLocalScore(ScoreData score)
    {
        // Without a Facebook login the list is left untouched.
        if (!FacebookManager.IsLoggedIn)
        {
            return null;
        }

        RankUp result = null;
        // Only the first row flagged local gets the new score and seed.
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].local)
            {
                players[i].score = score.score;
                players[i].seed = score.seed;
                break;
            }
        }

        // checkRankUp runs before sort because it compares against the ranks held before the new
        // score moves the local row.
        result = checkRankUp();
        sort();

        leaderboard.UpdateList();

        return result;
    }

    // Returns rankUp if player has passed another player. Returns null otherwise.
    RankUp checkRankUp()
    {
        LBPlayer localPlayer = null;

        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].local)
            {
                localPlayer = players[i];
            }
        }

        RankUp rankUp = null;

        // Looks at rows ranked above the local row, in list order, and returns the first one the
        // local score now beats. For example, local rank 3 with 500 against rank 1 at 600 and rank
        // 2 at 400 gives a RankUp against rank 2.
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].rank >= localPlayer.rank)
            {
                break;
            }

            if (players[i].score < localPlayer.score)
            {
                rankUp = new RankUp(localPlayer, players[i]);
                break;
            }
        }

        return rankUp;
    }

    /// <summary>
    /// Swaps any adjacent pair whose lower score comes first, swapping their rank values too so
    /// each rank stays with its position, then restarts from the front. Scores 300 then 500, ranked
    /// 1 and 2, become 500 at rank 1 and 300 at rank 2; equal scores keep their order.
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
