/*
 * Counts down the current tournament on four text meshes while the leaderboard is visible. When
 * the tournament has ended, it reports it to the leaderboard and starts a new one of
 * Tournament.currentType. ReadCurrent takes the tournament type from a server stream, stores it in
 * the leaderboard's preferences and restarts the countdown.
 */
using UnityEngine;
using System;

public class TournamentTimer : MonoBehaviour
{
    public tk2dTextMesh dayText;

    public tk2dTextMesh hoursText;
    public tk2dTextMesh minutesText;
    public tk2dTextMesh secondsText;

    public Tournament tournament;
    DateTime currentTime;

    public Leaderboard leaderboard;

    void Start()
    {
        tournament = new Tournament();
    }

    void Update()
    {
	    if(!Leaderboard.IsVisible)
		    return;
        DateTime time = DateTime.UtcNow;
        // Redraws only when UtcNow has moved since the last frame.
        if (time != currentTime)
        {
            currentTime = time;

            updateTime(tournament.GetTimeLeft());
            if (tournament.IsEnded())
            {
                Logger.Log("Tournament ended");
                leaderboard.TournamentEnded(tournament);
                resetTimer();
            }
        }

    }
    public void Refresh()
    {
        resetTimer();
    }

    void updateTime(TimeSpan time)
    {
        dayText.text = time.Days + "D";
        dayText.Commit();
        hoursText.text = addZero(time.Hours);
        minutesText.text = addZero(time.Minutes);
        secondsText.text = addZero(time.Seconds);
        hoursText.Commit();
        minutesText.Commit();
        secondsText.Commit();
    }
    string addZero(int i)
    {
        // Pads to two digits, e.g. 7 becomes 07.
        return i < 10 ? "0" + i : "" + i;
    }

    void resetTimer()
    {
        tournament = new Tournament();
        updateTime(tournament.GetTimeLeft());
    }

    public void ReadCurrent(OutputStream r)
    {
        Tournament.currentType = (Tournament.Type)r.ReadByte();
        Leaderboard.instance.pref.SetByte("TournamentType", (byte)Tournament.currentType);
        Leaderboard.instance.pref.Save();
        // Milliseconds times 10000 gives 100-nanosecond ticks, and the result is then moved
        // forward by 1969 years. The server start and time left are only logged; the countdown
        // uses a tournament computed locally from the new type.
        DateTime startServer = new DateTime(r.ReadLong() * 10000, DateTimeKind.Utc);
        startServer = startServer.AddYears(1969);

        TimeSpan leftTime = new TimeSpan(r.ReadLong() * 10000);
        tournament = new Tournament();
        

        Logger.Log("Tournament type: " + Tournament.currentType +
            "\nServer tournament:" + startServer.ToString("yyyy-MM-dd HH:mm:ss.fff") + ", " + leftTime +
            "\nClient tournament:" + tournament.GetStart().ToString("yyyy-MM-dd HH:mm:ss.fff") + ", " + tournament.GetTimeLeft());
        updateTime(tournament.GetTimeLeft());
	}
}
