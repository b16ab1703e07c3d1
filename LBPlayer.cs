/*
 * Plain record for one leaderboard entry, with no behaviour of its own.
 */
using LitJson;

public class LBPlayer
{
    public Id id;
    public string name;
    public int rank;
    public int score;
    public int seed;
    public bool local;
}
