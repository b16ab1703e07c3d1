/*
 * Runs a main-menu leaderboard that shows either Facebook friend scores or Game Center scores,
 * picked by an optional switch. CreateLeaderboard instantiates the prefab under the MainMenu panel
 * and stores it in the static instance. Start calls Init, which loads the profile preferences
 * (converting an older line-based profile first), builds the account, friend list and score lists,
 * and records the tournament start. Update follows the panel's visibility to call OnShow and
 * OnHide and starts periodic refreshes. Score uploads and tournament-end requests are written as
 * bytes onto a ServerConnection, and their callbacks can queue popups; most entry points return
 * early in promo mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class Leaderboard : MonoBehaviour
{
	/// <summary>
	/// Request codes written after the header bytes; uploadScore sends SendScore and
	/// TournamentEnded sends GetTopScores.
	/// </summary>
	public enum BaseMessageType
	{
		None = 0,
		Login = 1,
		Merge = 2,
		Replace = 3,
		GetAccounts = 4,
		SendScore = 11,
		GetFriendScores = 12,
		GetGlobalScores = 13,
		GetTopScores = 14,
	}
	
	public const int versionCode = 4;
	
	/// <summary>
	/// Assigned by CreateLeaderboard; IsVisible reads it without a null check, so the leaderboard
	/// must be created first.
	/// </summary>
	public static Leaderboard instance;
	
	private MenuPanel menuPanel;
	
	public Transform topAnchor;
	public Transform bottomAnchor;
	
	public Transform rankUpPopup;
	public Transform tournamentEndPopup;
	
	public LBList list;
	
	public Switch lbSwitch;
	
	public TournamentTimer timer;
	
	public LBStatusIndicator status;
	
	public LBImageAtlas atlas;
	
	public LBAccount account;
	
	/// <summary>
	/// Seconds; Update refreshes on the first frame where at least this long has passed since
	/// lastRefresh, e.g. two minutes at 120.
	/// </summary>
	public float refreshRate = 120;
	
	/// <summary>
	/// Lower threshold checked in OnShow, so reopening the menu 20 or more seconds after the last
	/// refresh refreshes at once.
	/// </summary>
	public float minRefreshTime = 20;
	
	/// <summary>
	/// Minimum seconds between Facebook request checks made from OnShow.
	/// </summary>
	public float minRequestCheckTime = 20;
	
	private bool init;
	
	/// <summary>
	/// Last seen visibility of menuPanel; Update compares against it to detect show and hide edges.
	/// </summary>
	private bool visible;
	
	public Preference pref;
	
	public LBFriendList friendList;
	
	private FBScoreList fbScores;
	
	private GCScoreList gcScores;
	
	public int localScore;
	
	private DateTime lastRefresh;
	
	private DateTime lastRequestCheck;
	
	public static Action RankUpPopupClosed;
	
	/// <summary>
	/// Set when a tournament-end popup is ready while the leaderboard is hidden; OnShow consumes
	/// it.
	/// </summary>
	private bool showTournamentEndPopup;
	
	/// <summary>
	/// An ended tournament found by Init, held until FriendListReady because the top-score request
	/// lists friend account ids.
	/// </summary>
	private Tournament savedTournament;
	
	/// <summary>
	/// Every request begins with these four header bytes; callers then append a BaseMessageType and
	/// a zero byte.
	/// </summary>
	public static void SetMessageGameBytes(ServerConnection sc)
	{
		sc.Input.Write((byte)MessageType.Server);
		sc.Input.Write((byte)ServerMessageType.Game);
		sc.Input.Write((byte)32);
		sc.Input.Write((byte)versionCode);
	}
	
	public static void CreateLeaderboard(Transform parent, Transform leaderboardPrefab){
		if(leaderboardPrefab == null){
			Debug.LogError("Leaderboard prefab missing");
			return;
		}
		
		
		Logger.Log("Creating Leaderboard");
		Transform lbTrans = (Transform)Instantiate(leaderboardPrefab);
		lbTrans.parent = parent.FindChild("MainMenu");
		lbTrans.GetComponent<Leaderboard>().menuPanel = lbTrans.parent.GetComponent<MenuPanel>();
		lbTrans.name = "leaderboard";
		
		Leaderboard lb = lbTrans.GetComponent<Leaderboard>();
		instance = lb;
		
		// With the switch destroyed and nulled, FBVisible stays true and GCVisible stays false.
		if(!GameCenterManager.Active)
		{
			Destroy(lb.lbSwitch.gameObject);
			lb.lbSwitch = null;
		}
	}
	
	/// <summary>
	/// Creates the directory on any access where it is missing, and ends the path with a slash so
	/// file names can be appended.
	/// </summary>
	public static string Folder{
		get{
			var result = UnityEngine.Application.persistentDataPath;
			result += "/dk.leaderboard";
			if(!Directory.Exists(result)){
				Directory.CreateDirectory(result);
			}
			return result +"/";
		}
	}
	
	private static string profileFile{
		get{
			return Folder+"profile.txt";
		}
	}
	
	public static LBImageAtlas Atlas
	{
		get;
		private set;
	}
	
	public static bool IsVisible{
		get{
			return instance.visible;
		}
	}

	public bool FBVisible{
		get{
			return lbSwitch != null ? lbSwitch.value : true;
		}
	}
	
	public bool GCVisible{
		get{
			return lbSwitch != null ? !lbSwitch.value : false;
		}
	}
	
	void Start(){
		if(!Game.CurrentGame.promoMode){
			Init();
		}
	}
	
	void Update(){
		// A null or destroyed Unity object converts to false, so the static atlas is taken from
		// this instance whenever it is missing.
		if(!Atlas)
		{
			Atlas = atlas;
		}
		if(visible != menuPanel.visible){
			if(menuPanel.visible){
				OnShow();
			}else{
				OnHide();
			}
			visible = menuPanel.visible;
		}
		
		//Check if we should refresh
		if(elapsedRefreshTime >= refreshRate){
			refresh();
		}
	}
	
	/// <summary>
	/// lastRefresh is reset before the requests go out, so Update waits another refreshRate seconds
	/// even if the replies are slow; Facebook scores are requested from FriendListReady rather than
	/// here.
	/// </summary>
	private void refresh(){
		if(Game.CurrentGame.promoMode){
			return;
		}
		Logger.Log("Leaderboard.Refresh");
		lastRefresh = DateTime.UtcNow;
		
		friendList.RequestAccounts();
		gcScores.RequestScores();
	}
	
	public float elapsedRefreshTime{
		get{
			return (float)(DateTime.UtcNow - lastRefresh).TotalSeconds;
		}
	}
	
	/// <summary>
	/// Handler for the switch; the switch stays disabled until a list is shown, and the choice is
	/// saved only when the method reaches the end.
	/// </summary>
	private void switchLeaderboard(bool value){
		if(Game.CurrentGame.promoMode){
			return;
		}
		
		lbSwitch.Disable();
		Logger.Log("Leaderboard.SwitchLeaderboard");
		
		if(FBVisible){
			UpdateList();//Show facebook list
			lbSwitch.Enable();
		}else if(GCVisible){
			// Game Center is unavailable, so the switch is pushed back to the Facebook side and
			// nothing is saved.
			if(account.gameCenterDisabled){
				lbSwitch.value = true;
				return;
			}
			status.HideFacebookLogin();
			if(GameCenterManager.IsAuthenticated){
				UpdateList();
				lbSwitch.Enable();
			}else{
				status.SetStatus(LBStatusIndicator.Status.LoggingIn);
				account.LoginGameCenter();
				//Must wait for login before switching
				return;
			}
		}
		
		pref.SetBool("ActiveLeaderboard", lbSwitch.value);
	}
	
	/// <summary>
	/// Reads the old profile in a fixed line order: a skipped line, the linked flag, an account id
	/// line only when linked, the Game Center flag, score, package code and creation ticks. A
	/// malformed line makes Parse throw.
	/// </summary>
	private void LoadOldProfile(){
		Logger.Log("Leaderboard.LoadOldProfile");
		
		string connFile = Folder + "connections";
		if(File.Exists(connFile)){
			File.Delete(connFile);
		}
		
		StreamReader reader = new StreamReader(File.Open(profileFile, FileMode.Open));
		
		reader.ReadLine();
		
		bool gameCenterLinked = bool.Parse(reader.ReadLine());
		
		if(gameCenterLinked)
		{
			long accId2 = long.Parse(reader.ReadLine());
		}
		pref.SetBool("GameCenterActive", bool.Parse(reader.ReadLine()));
		
		int score = int.Parse(reader.ReadLine());
		int packageCode = int.Parse(reader.ReadLine());
		DateTime creationDate = new DateTime(long.Parse(reader.ReadLine()), DateTimeKind.Utc);
		
		// Stores the weekly tournament start that was in effect three days before the profile was
		// created.
		pref.SetLong("TournamentStart", Tournament.TournamentStart(creationDate.AddDays(-3), Tournament.Type.Weekly).Ticks);
		
		reader.Close();
		
		// Marking the preferences valid and saving keeps Init from converting the old profile
		// again.
		pref.IsValid = true;
		pref.Save();
	}
	
	private void Init(){
		if(init){
			return;
		}
		
		if(Game.CurrentGame.promoMode){
			return;
		}
		
		init = true;
		
		Logger.Log("Leaderboard.Init");

		pref = new Preference(profileFile);

		// A file that exists but is not a valid preference file is treated as the old profile
		// format.
		if(!pref.IsValid && pref.Exists)
		{
			LoadOldProfile();
		}
		
		timer.leaderboard = this;
		
		account = new LBAccount(this);
		friendList = new LBFriendList();
		
		// Starting the clock now makes the first automatic refresh wait a full refreshRate.
		lastRefresh = DateTime.UtcNow;
		
		if(lbSwitch != null){
			lbSwitch.value = true;
			lbSwitch.ValueChanged = switchLeaderboard;
		}
		
		fbScores = new FBScoreList(this);
		gcScores = new GCScoreList(this);
		
		status.SetStatus(LBStatusIndicator.Status.LoadingLeaderboard);
		
		long start = pref.GetLong("TournamentStart", 0);
		
		// A stored start of 0 means none was recorded yet, so the current start is saved instead
		// of checking for an ended tournament.
		if(start > 0){
			var t = new Tournament((Tournament.Type)pref.GetByte("TournamentType", (byte)Tournament.currentType),
				new DateTime(start, DateTimeKind.Utc));
			if(t.IsEnded()){
				savedTournament = t;
			}
		}else{
			pref.SetLong("TournamentStart", Tournament.CurrentStarted().Ticks);
			pref.Save();
		}
	}
	
	private void OnShow(){
		Logger.Log("Leaderboard.OnShow");
		
		// A pending popup takes this show instead of the Facebook request check; lastRequestCheck
		// starts at its default, so the first show still checks.
		if(showTournamentEndPopup){
			showTournamentEndPopup = false;
			ShowTournamentEndPopup();
		}else if((DateTime.UtcNow - lastRequestCheck).TotalSeconds >= minRequestCheckTime){
			lastRequestCheck = DateTime.UtcNow;
			FacebookManager.CheckRequests(true);
		}
		
		//Check if we should refresh
		if(elapsedRefreshTime >= minRefreshTime){
			refresh();
		}
	}
	
	private void OnHide(){
		Logger.Log("Leaderboard.OnHide");
	}
	
	private void OnAppPause(){
		Logger.Log("Leaderboard.OnAppPause");
	}
	
	private void OnAppResume(){
		Logger.Log("Leaderboard.OnAppResume");
	}
	
	/// <summary>
	/// Online with a Facebook login fetches the friend list, which leads to FriendListReady;
	/// offline with a login shows NoConnection.
	/// </summary>
	public void LoginStatusChanged(){
		Logger.Log("Leaderboard.LoginStatusChanged");
		if(account.Online){
			Logger.Log("Online");
			if(FacebookManager.IsLoggedIn){
				friendList.RequestFriendList();
			}else{
				if(FBVisible){
					status.ShowFacebookLogin();
				}
			}
			
			if(!account.gameCenterDisabled && GameCenterManager.IsAuthenticated){
				gcScores.RequestScores();
			}
		}else{
			Logger.Log("Offline");
			
			if(FacebookManager.IsLoggedIn){
				status.SetStatus(LBStatusIndicator.Status.NoConnection);
			}else{
				if(FBVisible){
					status.ShowFacebookLogin();
				}
			}
		}
	}
	
	/// <summary>
	/// Friend ids are now known, so a held ended tournament can be reported.
	/// </summary>
	public void FriendListReady(){
		fbScores.RequestScores();
		
		if(savedTournament != null){
			TournamentEnded(savedTournament);
			savedTournament = null;
		}
	}
	
	/// <summary>
	/// The list is cleared first and items are added in player order, so a player index is also the
	/// item index; e.g. a local player third in the list gives localIndex 2, and the list centers
	/// on item 2.
	/// </summary>
	public void UpdateList(){
		status.SetStatus(LBStatusIndicator.Status.Connection);
		list.Clear();
		
		int localIndex = -1;
		
		if(!account.Online){
			status.SetStatus(LBStatusIndicator.Status.NoConnection);
			return;
		}
		
		if(FBVisible){
			if(FacebookManager.IsLoggedIn){
				
				for(int i = 0; i < fbScores.players.Count; i++){
					LBListItem item = list.AddItem();
					item.SetPlayer(fbScores.players[i]);
					
					if(fbScores.players[i].local){
						localIndex = i;
					}
				}
				
				list.AddInviteItem();
				
			}else{
				status.ShowFacebookLogin();
			}
		}else{
			for(int i = 0; i < gcScores.players.Count; i++){
				LBListItem item = list.AddItem();
				item.SetPlayer(gcScores.players[i]);
				
				// Count-1 is the item just added.
				list.HideChallengeButton(list.Count-1);//Hide challenge button on GC leaderboard
				
				if(gcScores.players[i].local){
					localIndex = i;
				}
			}
		}
		
		if(localIndex > -1){
			list.HideChallengeButton(localIndex);//Do not show challenge on local player
			
			list.CenterTo(localIndex);
		}
		
	}
	
	/// <summary>
	/// Only a higher score while online is uploaded and applied; when a rank-up popup is shown,
	/// RankUpPopupClosed waits for HideRankUpPopup, otherwise it fires here at once.
	/// </summary>
	public void UpdateScore(ScoreData score){
		if(Game.CurrentGame.promoMode)
			return;
		
		if(account.Online && score.score > localScore){
			localScore = score.score;
			
			uploadScore(score);
			
			RankUp rankUp = fbScores.UpdateLocalScore(score);
			gcScores.UpdateLocalScore(score);
			
			if(rankUp != null){
				RankUpPopup.RankUpData = rankUp;
				ShowRankUpPopup();
			}
			else if(RankUpPopupClosed != null)
				RankUpPopupClosed();
		}
		else if(RankUpPopupClosed != null)
			RankUpPopupClosed();
	}
	
	private void uploadScore(ScoreData score){
		if(!account.Online){
			return;
		}
		
		Logger.Log("Uploading score");
		
		// The message is the header, the SendScore code, a zero byte, the account id, score and
		// seed, the two check values, the account check, then the kart, wheels, hat, accessory and
		// power-up values.
		var sc = new ServerConnection(0);
		
		SetMessageGameBytes(sc);
		
		sc.Input.Write((byte)BaseMessageType.SendScore);
		sc.Input.Write((byte)0);
		
		sc.Input.Write(account.AccountId);
		
		sc.Input.Write(score.score);
		
		sc.Input.Write(score.seed);
		
		sc.Input.Write(score.scoreCheck);
		sc.Input.Write(score.seedCheck);
		
		sc.Input.Write(AntiCheat.AccountCheck(account.AccountId));
		
		sc.Input.Write(score.kart);
		sc.Input.Write(score.wheels);
		sc.Input.Write(score.hat);
		sc.Input.Write(score.accessory);
		sc.Input.Write(score.powerUps);
		
		sc.Send(uploadScoreResult);
	}
	
	/// <summary>
	/// A null stream means no connection; result byte 0 means the server accepted the score.
	/// </summary>
	private void uploadScoreResult(OutputStream r){
		if(r != null){
			byte result = r.ReadByte();
			if(result == 0){
				Logger.Log("Score reported");
			}
		}else{
			Logger.Log("No connection");
		}
	}

	/// <summary>
	/// The popup is parented under the Menu object at z -10; menu buttons are locked and
	/// HideTournamentEndPopup enables the switch again.
	/// </summary>
	private void ShowTournamentEndPopup(){
		Logger.Log("Showing TournamentEndPopup");
		//Disable switch to avoid refreshes
		if(lbSwitch != null){
			lbSwitch.Disable();
		}
		MenuHandler.Current.LockButtons();
		
		var popup = (Transform)Instantiate(tournamentEndPopup);
		popup.parent = GameObject.Find("Menu").transform;
		popup.localPosition = new Vector3(0,0,-10);
	}
	
	public void HideTournamentEndPopup(){
		if(lbSwitch != null){
			lbSwitch.Enable();
		}
	}
	
	private void ShowRankUpPopup(){
		Logger.Log("Showing RankUpPopup");
		MenuHandler.Current.LockButtons();
		
		var popup = (Transform)Instantiate(rankUpPopup);
		popup.parent = GameObject.Find("Menu").transform;
		popup.localPosition = new Vector3(0,0,-10);
	}
	
	public void HideRankUpPopup(){
		if(RankUpPopupClosed != null)
			RankUpPopupClosed();
	}
	
	private void LoginFacebook(){
		status.HideFacebookLogin();
		status.SetStatus(LBStatusIndicator.Status.LoggingIn);

		account.LoginFacebook();
	}
	
	public void TournamentEnded(Tournament tournament){
		// Saving the current start first keeps a later Init from reporting this tournament again.
		pref.SetLong("TournamentStart", Tournament.CurrentStarted().Ticks);
		pref.Save();
		
		if(account.Online && FacebookManager.IsLoggedIn){
			var sc = new ServerConnection(0);
			
			SetMessageGameBytes(sc);
			
			sc.Input.Write((byte)BaseMessageType.GetTopScores);
			sc.Input.Write((byte)0);
			
			sc.Input.Write((byte)Tournament.currentType);
			// AddYears(-1969) moves 1970-01-01 to tick zero, and there are 10000 ticks in a
			// millisecond, so the start is sent as milliseconds counted from 1970.
			sc.Input.Write((long)(tournament.GetStart().AddYears(-1969).Ticks/10000d));
			
			sc.Input.Write(account.AccountId);
			
			sc.Input.Write((byte)0x1);//Number of platforms in following lists
			
			sc.Input.Write((byte)0x0);//Facebook platform
			
			int count = friendList.playerList.Count;
			
			sc.Input.Write((short)count);//Number friends
			
			for(int i = 0; i < count; i ++)
			{
				sc.Input.Write(friendList.playerList[i].accountId);
			}
			
			sc.Send(topScoresReceived);
		}
		
		if(account.Online){
			refresh();
		}
	}
	
	/// <summary>
	/// Reply layout: a status byte, own score, rank and total, a byte count of friend entries, each
	/// a short index into friendList.playerList with an int score, then a byte count of Game Center
	/// entries.
	/// </summary>
	private void topScoresReceived(OutputStream r){
		if(r != null){
			var result = r.ReadByte();
			if(result == 0)
			{
				var scores = new List<LBPlayer>();
				int score = r.ReadInt();
				
				int rank = r.ReadInt();
				int totalRank = r.ReadInt();
				
				Logger.Log("Score:"+score+", Rank"+rank+":"+totalRank);
				
				byte count = r.ReadByte();
				
				for(int i = 0; i < count; i ++)
				{
					short index = r.ReadShort();

					int s = r.ReadInt();
					
					Logger.Log("Index:"+index+", Score:"+s);
					
					LBPlayer pl = new LBPlayer();

					// A negative index stands for the local Facebook user.
					if(index > -1){
						pl.id = new Id(Id.Type.FACEBOOK, friendList.playerList[index].id);
						pl.name = friendList.playerList[index].name;
					}else{
						pl.id = new Id(Id.Type.FACEBOOK, FacebookManager.localUser.id);
						pl.name = FacebookManager.localUser.name;
						pl.local = true;
					}

					pl.score = s;
					
					// Rank follows reply order, e.g. the third entry gets rank 3.
					pl.rank = scores.Count + 1;
					
					scores.Add(pl);
				}
				
				count = r.ReadByte();
				for(int i = 0; i < count; i ++)
				{
					// Game Center entries are read to move past them in the stream; they do not
					// enter the popup list.
					Id gcId = new Id(r, Id.Type.GAMECENTER);
					int s = r.ReadInt();
				}
				
				// Only ranks 1 to 3 get the popup, which waits for OnShow if the leaderboard is
				// hidden.
				if(rank > 0 && rank < 4){
					TournamentEndPopup.playerRank = rank;
					TournamentEndPopup.scoreList = scores;
					TournamentEndPopup.friends = true;
					if(IsVisible){
						ShowTournamentEndPopup();
					}else{
						showTournamentEndPopup = true;
					}
				}
			}
		}else{
			Logger.Log("No connection");
		}
	}
}
