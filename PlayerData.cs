/*
 * Stores the player's progress and settings in PlayerPrefs: audio switches, powerup counts, soft
 * and hard currency, experience and level, and owned and equipped items per category. The first
 * instance to wake becomes current and loads everything; the static methods then act on it and
 * save each change at once. Hard currency also keeps local earned and spent totals, which SyncHC
 * reports to Tapjoy step by step and folds into the server balance.
 */
using System;
using System.Linq;
using UnityEngine;

public class PlayerData : MonoBehaviour {
    
    public static PlayerData current { get; private set; }
    public int headStartPowerupLevel;
    public bool MusicEnabled;
    public bool SfxEnabled;
    public int oilPowerupLevel = 3;
    public int insurancePowerupLevel = 6;
    public bool clearSavedData = false;
    public int startingSC = 0;
    public int startingHC = 70;
    public int softCurrency;
    public int hardCurrency;
    public int hardCurrencyGainOnLevelup = 5;
    public int numberOfAvailableKartModels = 3;
    public int numberOfAvailableWheelModels = 3;
    public int numberOfAvailableHats;
    public int numberOfAvailableAccessories;
    public int XPToNextLevelUp;
    /// <summary>
    /// Experience needed for each level; levels past the end reuse the last entry.
    /// </summary>
    public int[] XPLevels = new int[3]{5, 8, 10};
    public int Experience;
    public int Level;

    /// <summary>
    /// States of the hard-currency sync: HC_OK when nothing is pending, HC_EARNED after earned
    /// points were sent, and HC_SPENT after spent points were sent.
    /// </summary>
    public const int HC_OK = 0,
					   HC_SPENT = 1,
					   HC_EARNED = 2;
    
	public bool[][] OwnedItems;
	public int[] EquippedItems;
    public int[] powerups;
	
	private int spentHC, earnedHC;
	private string spentSavePath = "player_hc_spent", 
				   earnedSavePath = "player_hc_earned";
	private static int currentSync = HC_OK;
	
	private bool isSyncronised;    
	
	private void loadOwnedItems()
	{
		// Four categories; their sizes come from the inspector fields, and their saved flags use
		// keys of the form player_item_category_index.
		OwnedItems = new bool[4][];
		OwnedItems[0] = new bool[numberOfAvailableKartModels];
		OwnedItems[1] = new bool[numberOfAvailableWheelModels];
		OwnedItems[ 2] = new bool[numberOfAvailableHats];
		OwnedItems[ 3] = new bool[numberOfAvailableAccessories];
		
		for(int i=0;i<OwnedItems.Length;i++)
		{
				for(int j=0;j<OwnedItems[i].Length;j++)
				{
					if(PlayerPrefs.HasKey("player_item_"+i+"_"+j))
						OwnedItems[i][j] = PlayerPrefs.GetInt("player_item_"+i+"_"+j) > 0 ;
					else
						OwnedItems[i][j] = false;
				}
		}
		
		// The first kart and the first wheels are always owned, so the kart and wheel counts must
		// be at least one.
		OwnedItems[0][0] = true;
		OwnedItems[1][0] = true;
	}
	
	private void loadEquippedItems()
	{
		// Kart and wheels default to index 0; hat and accessory default to -1, which IsItemOwned
		// counts as owned.
		EquippedItems = new int[4]{0,0,-1,-1};
		if(PlayerPrefs.HasKey("player_equipped_kart"))
			EquippedItems[0] = PlayerPrefs.GetInt("player_equipped_kart");
		
		if(PlayerPrefs.HasKey("player_equipped_wheels"))
			EquippedItems[1] = PlayerPrefs.GetInt("player_equipped_wheels");
		
		if(PlayerPrefs.HasKey("player_equipped_hat"))
			EquippedItems[2] = PlayerPrefs.GetInt("player_equipped_hat");
		
		if(PlayerPrefs.HasKey("player_equipped_accessory"))
			EquippedItems[3] = PlayerPrefs.GetInt("player_equipped_accessory");
	}
	
	private void saveEquippedItems()
	{
		PlayerPrefs.SetInt("player_equipped_kart", EquippedItems[0]);
		PlayerPrefs.SetInt("player_equipped_wheels", EquippedItems[1]);
		PlayerPrefs.SetInt("player_equipped_hat", EquippedItems[2]);
		PlayerPrefs.SetInt("player_equipped_accessory", EquippedItems[3]);
	}
	
	public void EquipItem(int category, int id)
	{
		EquippedItems[category] = id;
		
		saveEquippedItems();
	}
	
	public void GrantItem(int cat, int id)
	{
		OwnedItems[cat][id] = true;
		SaveOwnedData();
	}
	
	public void SaveOwnedData()
	{
		for(int i=0;i<OwnedItems.Length;i++)
		{
				for(int j=0;j<OwnedItems[i].Length;j++)
				{
					PlayerPrefs.SetInt("player_item_"+i+"_"+j, OwnedItems[i][j] ? 1 : 0);
				}
		}
	}
	
	/// <summary>
	/// Negative ids count as owned; an id or category beyond the arrays gives false.
	/// </summary>
	public bool IsItemOwned(int cat, int id)
	{
		if(id < 0)
			return true;
		
		if(cat < OwnedItems.Length && id < OwnedItems[cat].Length)
			return OwnedItems[cat][id];
		
		return false;
	}
	
    public void AddPowerups(PowerupType type, int count)
    {
        // The array is indexed by the enum's integer value, and each change is saved under
        // player_powerup_ followed by that index.
        powerups[(int)type] += count;
        PlayerPrefs.SetInt("player_powerup_" + (int)type, powerups[(int)type]);
    }

    public void RemovePowerup(int i)
    {
        powerups[i]--;
        PlayerPrefs.SetInt("player_powerup_" + i, powerups[i]);
    }

    public int GetPwerupCount(PowerupType type)
    {
        return powerups[(int)type];
    }
	
	public void SaveAudioSettings()
	{
		PlayerPrefs.SetInt("settings_sfx", SfxEnabled ? 1 : 0);
		PlayerPrefs.SetInt("settings_music", MusicEnabled ? 1 : 0);
	}
	
	public void SwitchMusic()
	{
		MusicEnabled = !MusicEnabled;
		SaveAudioSettings();
	}

	public void SwitchSfx()
	{
		SfxEnabled = !SfxEnabled;
		SaveAudioSettings();
	}
	
    private void Awake()
    {
        if (current == null)
        {
            current = this;

            // DeleteAll wipes every PlayerPrefs key, including the keys other classes such as
            // HeartsContainer write.
            if (this.clearSavedData)
            {
            PlayerPrefs.DeleteAll();
            }

			// Must run after current is set, since the static loader reads and writes through it.
			LoadLocalHCChanges();
			
			if(PlayerPrefs.HasKey("settings_music"))
				MusicEnabled = PlayerPrefs.GetInt("settings_music") > 0;
			else
				MusicEnabled = true;
			
			if(PlayerPrefs.HasKey("settings_sfx"))
				SfxEnabled = PlayerPrefs.GetInt("settings_sfx") > 0;
			else
				SfxEnabled = true;
						
			// One slot per PowerupType name; counts that were never saved start at zero.
			this.powerups = new int[Enum.GetNames(typeof(PowerupType)).Length];
            for (int i = 0; i < this.powerups.Length; i++)
            {
                if (PlayerPrefs.HasKey("player_powerup_" + i))
                {
                    this.powerups[i] = PlayerPrefs.GetInt("player_powerup_" + i);
                }
                else
                {
                    this.powerups[i] = 0;
                }
            }
            
			if (current == null)
            {
                current = this;
            }

            this.softCurrency = startingSC;
            if (PlayerPrefs.HasKey("player_softCurrency"))
            {
                this.softCurrency = PlayerPrefs.GetInt("player_softCurrency");
            }
            // Both balances are written back at once, so their keys exist from the first run on.
            PlayerPrefs.SetInt("player_softCurrency", this.softCurrency);

            this.hardCurrency = PlayerPrefs.GetInt("player_hardCurrency", this.startingHC);
			PlayerPrefs.SetInt("player_hardCurrency", this.hardCurrency);
            
            this.Experience = 0;
            if (PlayerPrefs.HasKey("player_XP"))
            {
                this.Experience = PlayerPrefs.GetInt("player_XP");
            }

            this.Level = 0;
            if (PlayerPrefs.HasKey("player_Level"))
            {
                this.Level = PlayerPrefs.GetInt("player_Level");
            }
            
            // Clamps the level into XPLevels: at level 5 with three entries it uses index 2,
            // giving 10. A saved threshold overrides this value.
            XPToNextLevelUp = XPLevels[Mathf.Min(Level, XPLevels.Length - 1)];
            if (PlayerPrefs.HasKey("player_XPToLevelup"))
            {
                XPToNextLevelUp = PlayerPrefs.GetInt("player_XPToLevelup");
            }
			
			loadOwnedItems();
			loadEquippedItems();
        }
    }

    void Update() {
		
	}

    public delegate void OnHCAdded();
    public delegate void OnSCAdded();
    
    public static OnHCAdded onHCAdded { get; set; }
    public static OnSCAdded onSCAdded { get; set; }

    public static void RemoveCurrency(CurrencyType currencyType, int value)
    {
        switch (currencyType)
        {
            case CurrencyType.Hard:
                current.hardCurrency -= value;
                PlayerPrefs.SetInt("player_hardCurrency", current.hardCurrency);
				        // Spent hard currency is also added to spentHC for the next sync.
				        current.spentHC += value;
				        SaveLocalHCChanges();
                break;
            case CurrencyType.Soft:
                current.softCurrency -= value;
                PlayerPrefs.SetInt("player_softCurrency", current.softCurrency);
                break;
        }

    }
	
	private static void SaveLocalHCChanges()
	{
		Debug.Log("Saving local HC deltas: Spent: "+current.spentHC+", earned: "+current.earnedHC);
		PlayerPrefs.SetInt(current.spentSavePath, current.spentHC);
		PlayerPrefs.SetInt(current.earnedSavePath, current.earnedHC);
	}
	
	private static void LoadLocalHCChanges()
	{
		// Missing keys read as 0, and the sync state starts at HC_OK.
		current.earnedHC = PlayerPrefs.GetInt(current.earnedSavePath);
		current.spentHC = PlayerPrefs.GetInt(current.spentSavePath);
		Debug.Log("Local HC deltas loaded: Spent: "+current.spentHC+", earned: "+current.earnedHC);
		currentSync = HC_OK;
	}
	
	public static void HandleSyncError()
	{
		// Moves the state back one step, so the next SyncHC call repeats the step it last sent.
		// From HC_EARNED it returns to HC_OK, and the earned points are awarded again; from
		// HC_SPENT it returns to HC_EARNED, and the spent points are spent again.
		switch(currentSync)
		{
			case HC_SPENT: currentSync = HC_EARNED; break;
			case HC_EARNED: currentSync = HC_OK; break;
		}
	}
	
	public static bool SyncDone
	{
		get { return currentSync == HC_OK; }
	}
	
	/// <summary>
	/// Each call does one step, and the caller repeats until SyncDone. The steps are: award the
	/// earned points; then clear earnedHC and spend the spent points; then clear both totals and
	/// return to HC_OK. The balance becomes the server value plus earned minus spent, so with
	/// server 70, earned 5 and spent 3, the first call gives 72. With nothing pending and the state
	/// at HC_OK, a call changes nothing. The method always returns true.
	/// </summary>
	public static bool SyncHC(int valueFromServer)
	{
		if (current.earnedHC > 0 && currentSync != HC_EARNED)
		{			
			Debug.Log ("Syncing earned: " + current.earnedHC);
			TapjoyPlugin.AwardTapPoints(current.earnedHC); 
			currentSync = HC_EARNED;
			current.hardCurrency = valueFromServer + current.earnedHC - current.spentHC;
		}
		else if (current.spentHC > 0 && currentSync != HC_SPENT)
		{
			current.earnedHC = 0;
			SaveLocalHCChanges();
			Debug.Log ("Syncing spent HC: " + current.spentHC);
			TapjoyPlugin.SpendTapPoints(current.spentHC);
			currentSync = HC_SPENT;
			current.hardCurrency = valueFromServer + current.earnedHC - current.spentHC;
		}
		else if (currentSync != HC_OK) 
		{
			current.earnedHC = 0;
			current.spentHC = 0;
			SaveLocalHCChanges();
			currentSync = HC_OK;
			current.hardCurrency = valueFromServer + current.earnedHC - current.spentHC;
		}
		return true;
	}
	
    public static void LevelUp()
    {
        current.Level++;
        if (current.Level < current.XPLevels.Length)
        {
            current.XPToNextLevelUp = current.XPLevels[current.Level];
        }
        else
        {
            current.XPToNextLevelUp = current.XPLevels[current.XPLevels.Length - 1];
        }
        // Surplus experience is dropped: with a threshold of 5, holding 3 and adding 4 levels up
        // and sets Experience to 0, not 2, with 8 as the next threshold.
        current.Experience = 0;
        
        PlayerPrefs.SetInt("player_Level", current.Level);
        PlayerPrefs.SetInt("player_XP", current.Experience);
        PlayerPrefs.SetInt("player_XPToLevelup", current.XPToNextLevelUp);
    }

    public static void AddSC(int value)
    {
        current.softCurrency += value;
        PlayerPrefs.SetInt("player_softCurrency", current.softCurrency);

        if (onSCAdded != null)
            onSCAdded();
    }

    public static void AddHC(int value)
    {
        current.hardCurrency += value;
        PlayerPrefs.SetInt("player_hardCurrency", current.hardCurrency);
		
		// Earned hard currency is also counted in earnedHC for the next sync.
		current.earnedHC += value;
		SaveLocalHCChanges();

        if (onHCAdded != null)
            onHCAdded();
    }

    public static bool AddXP(int value)
    {
        // No experience is gained in promo mode. Returns true only when this call levels up, and a
        // call raises the level by at most one.
        if (Game.CurrentGame.promoMode)
        {
            return false;
        }

        current.Experience += value;

        if (current.Experience >= current.XPToNextLevelUp)
        {
            LevelUp();
            return true;
        }
        
        PlayerPrefs.SetInt("player_XP", current.Experience);
        return false;
    }

    public static float XPPercentage()
    {
        // Progress toward the next level as a fraction: 3 of 5 gives 0.6.
        return ((float)current.Experience / (float)current.XPToNextLevelUp);
    }
}
