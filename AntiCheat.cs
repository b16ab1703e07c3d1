/*
 * Keeps a score and a seed together with check values derived from them, so that a caller can
 * recompute a check and compare it with the stored one. ScoreData updates each check inside its
 * property setter. AntiCheat holds the derivation functions and the Check* methods, which
 * recompute a value and test it for equality. Power-up usage is packed into one byte as a bit
 * mask.
 */
using UnityEngine;

public class ScoreData
{
	private int score_;
	private int seed_;
	private short scoreCheck_; 
	private byte seedCheck_;
    private byte powerUps_;
	public  byte kart;
    public  byte wheels;
    public  byte hat;
    public  byte accessory;

    public int score {get {return score_;} set {score_ = value; scoreCheck_ = AntiCheat.ScoreCheck(score_);}}
    public int seed {get {return seed_;} set {seed_ = value; seedCheck_ = AntiCheat.SeedCheck(seed_);}}
	public short scoreCheck {get {return scoreCheck_;}}
	public byte seedCheck {get {return seedCheck_;}}
    public byte powerUps {get {return powerUps_;}}
	
    /// <summary>
    /// Bit i is set when used[i] is true, e.g. {true, false, true} gives 1 + 4 = 5; entries from
    /// index 8 on shift out of the byte and add nothing.
    /// </summary>
    public void SetPowerUps(bool[] used)
    {
        powerUps_ = 0;
        for (int i = 0; i < used.Length; i++)
        {
            powerUps_ += (byte)(used[i] ? (1 << i) : 0);
        }
    }
}

public class AntiCheat
{
	
	/// <summary>
	/// Picks a multiplier and a modulus by score band, so a non-negative result stays below that
	/// band's modulus; e.g. 1000 falls in the first band and gives 2000 % 321 = 74.
	/// </summary>
	public static short ScoreCheck(int score)
	{
		short check = 0;

		if( score < 20000 )
		{
			check = (short)((score * 2 )% 321);
		}
		else if( score < 51000 )
		{
			check = (short)((score ) % 2020);
		}
		else if( score < 102000 )
		{
			check = (short)((score*2) % 12467);
		}		
		else if( score < 201000 )
		{
			check = (short)((score) % 2396);
		}		
		else if( score < 506000 )
		{
			check = (short)((score*2) % 9523);
		}		
		else if( score < 722000 )
		{
			check = (short)((score*3) % 12946);
		}		
		else if( score < 1022000 )
		{
			check = (short)((score*2) % 2834);
		}		
		else if( score < 2052000 )
		{
			check = (short)((score) % 7457);
		}		
		else
		{
			check = (short)((score*4) % 15012);
		}
		
		return check;
	}
	
	
	public static byte SeedCheck(int seed)
	{
		return (byte)(seed * 2 % 255);
	}
    public static byte AccountCheck(long account)
	{
		return (byte)(account  % 253);
	}

	
	public static bool CheckScore(int score, short check)
	{	
		return ScoreCheck(score) == check;	
	}
		
	
	public static bool CheckSeed(int seed, byte check)
	{
		return SeedCheck(seed) == check;
	}

    public static bool CheckAccount(long account, byte check)
    {
        return AccountCheck(account) == check;
    }
}
