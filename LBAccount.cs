/*
 * Signs the player in to Facebook and, when enabled, Game Center, then logs in to the game server
 * with whichever ids were obtained and turns the reply into an account id. Each sign-in callback
 * clears its own waiting flag and calls serverLogin, which only goes ahead once no flag is set, so
 * one request carries both ids. Server conflicts go to a Conflict object that asks the player
 * through a popup and posts a resolution. Candidate values collect in the new* fields, and
 * checkState copies them into the current fields, telling the leaderboard only when something
 * changed.
 */
using System;
using LitJson;

public class LBAccount
{
    Leaderboard leaderboard;

    /// <summary>
    /// Each flag is set while a sign-in or the server request is outstanding. Waiting is true while
    /// any of them is set, which holds serverLogin back.
    /// </summary>
    bool waitingFacebook;
    bool waitingGameCenter;
    bool waitingServer;
    /// <summary>
    /// Set when a sign-in finishes while the server request is outstanding, so the login is sent
    /// again once the reply is handled.
    /// </summary>
    bool loginAgain;

    enum LoginResult
    {
        Normal,
        Update,
        New,
        AccountConflict,
        IdConflict,
        LoginError
    }

    enum MessageType
    {
        None,
        EditHC = 10
    }

    public bool gameCenterDisabled;

    /// <summary>
    /// Candidate login state built up by the callbacks and the server reply. checkState compares it
    /// with the committed fields below and adopts it.
    /// </summary>
    string newFacebookId;
    string newGameCenterId;
    bool newAccountIdSet;
    long newAccountId;

    /// <summary>
    /// Committed login state, which Online and AccountId report.
    /// </summary>
    string facebookId;
    string gameCenterId;
    bool accountIdSet;
    long accountId;

    /// <summary>
    /// Forces the next checkState to notify the leaderboard even when nothing differs. It starts
    /// true, so the first check always reports.
    /// </summary>
    bool changeState = true;

    public LBAccount (Leaderboard leaderboard_)
    {
        leaderboard = leaderboard_;
        FacebookManager.LoginResult += facebookLoginResult;
        GameCenterManager.LoginResult += gameCenterLoginResult;
        waitingFacebook = true;
        // Passes false here, while LoginFacebook passes true. The callback fires either way and
        // clears waitingFacebook.
        FacebookManager.Login(false);
        // Game Center is only tried at start-up when it is available and an earlier successful
        // sign-in stored the GameCenterActive preference.
        if (GameCenterManager.Active && leaderboard.pref.GetBool("GameCenterActive", false))
        {
            waitingGameCenter = true;
            GameCenterManager.Login();
        }
    }

    public bool Waiting
    {
        get
        {
            return waitingFacebook || waitingGameCenter || waitingServer;
        }
    }

    public bool Online
    {
        get
        {
            return accountIdSet;
        }
    }

    public long AccountId
    {
        get
        {
            return accountId;
        }
    }

    /// <summary>
    /// Does not set waitingGameCenter, so when the callback arrives serverLogin runs at once if
    /// nothing else is pending.
    /// </summary>
    public void LoginGameCenter ()
    {
        if(gameCenterDisabled)
        {
            return;
        }
        GameCenterManager.Login();
    }

    /// <summary>
    /// When already signed in, this only forces a state report through checkState, with no new
    /// server round. Otherwise it starts a login with true, whose callback leads to serverLogin,
    /// and changeState makes the later check report even if the ids come back unchanged.
    /// </summary>
    public void LoginFacebook ()
    {
        if (FacebookManager.IsLoggedIn)
        {
            changeState = true;
            checkState();
        }
        else
        {
            changeState = true;
            FacebookManager.Login(true);
        }
    }

    /// <summary>
    /// Holds the server's account records for one conflict. The first set is always filled; the
    /// second is filled only for an account conflict, which accountId2Set flags.
    /// </summary>
    class Conflict
    {
        LBAccount account;
        public long accountId;
        public string facebookId;
        public string gameCenterId;

        public bool accountId2Set;
        public long accountId2;
        public string facebookId2;
        public string gameCenterId2;

        public Conflict (LBAccount account_)
        {
            account = account_;
        }

        public void Ask()
        {
            // Button 0 is No and button 1 is Yes, matching the cases in popupResult.
            IOSManager.ShowPopup("Is Game Center account " + GameCenterManager.Name + " yours?", null, popupResult, "No", "Yes");
        }

        void popupResult(int button)
        {
            switch (button)
            {
                // No: Game Center stays off for this LBAccount, the first record's Facebook id and
                // account id are adopted, and the Game Center id is dropped.
                case 0:
                    Logger.Log("Disabling GameCenter");
                    account.gameCenterDisabled = true;
                    account.newFacebookId = facebookId;
                    account.newGameCenterId = null;
                    account.newAccountIdSet = true;
                    account.newAccountId = accountId;
                    account.checkState();
                    break;
                case 1:
                    Resolve();
                    break;
            }
        }

        public void Resolve()
        {
            Logger.Log("Resolving conflict");
            // Two accounts: when the signed-in Game Center id belongs to the second record, that
            // record's ids move into the first slot. Both account ids are then sent with the first
            // slot's Facebook and Game Center ids.
            if (accountId2Set)
            {
                if (GameCenterManager.Id == gameCenterId2)
                {
                    long tmp = accountId;
                    accountId = accountId2;
                    accountId2 = tmp;
                    string tmp2 = facebookId;
                    facebookId = facebookId2;
                    facebookId2 = tmp2;
                    tmp2 = gameCenterId;
                    gameCenterId = gameCenterId2;
                    gameCenterId2 = tmp2;
                }
                ServerConnection sc = new ServerConnection();
                Leaderboard.SetMessageGameBytes(sc);
                sc.Input.Write((byte)Leaderboard.BaseMessageType.Merge);
                sc.Input.Write(accountId);
                sc.Input.Write(accountId2);
                new Id(Id.Type.FACEBOOK, facebookId).write(sc.Input);
                new Id(Id.Type.GAMECENTER, gameCenterId).write(sc.Input);
                sc.Send(resolveResult);
            }
            else
            {
                ServerConnection sc = new ServerConnection();
                Leaderboard.SetMessageGameBytes(sc);
                sc.Input.Write((byte)Leaderboard.BaseMessageType.Replace);
                sc.Input.Write(accountId);
                // One account whose stored id differs from the signed-in one. If its Game Center
                // id matches, the Facebook id is the one in conflict, so the stored and current
                // Facebook ids are sent; otherwise the stored and current Game Center ids are
                // sent.
                if (GameCenterManager.Id == gameCenterId)
                {
                    sc.Input.Write((byte)Id.Type.FACEBOOK);
                    new Id(Id.Type.FACEBOOK, facebookId).write(sc.Input);
                    new Id(Id.Type.FACEBOOK, FacebookManager.localUser.id).write(sc.Input);
                }
                else
                {
                    sc.Input.Write((byte)Id.Type.GAMECENTER);
                    new Id(Id.Type.GAMECENTER, gameCenterId).write(sc.Input);
                    new Id(Id.Type.GAMECENTER, GameCenterManager.Id).write(sc.Input);
                }
                sc.Send(resolveResult);
            }
            // Local state is taken over right away, without waiting for the reply. resolveResult
            // only logs, so a failed resolve still leaves the client on this account.
            account.newFacebookId = facebookId;
            account.newGameCenterId = gameCenterId;
            account.newAccountIdSet = true;
            account.newAccountId = accountId;
            account.checkState();
        }

        void resolveResult (OutputStream r)
        {
            if (r != null)
            {
                byte result = r.ReadByte();
                if (result == 0)
                {
                    Logger.Log("Resolved");
                }
                else
                {
                    Logger.Log("Resolve failed");
                }
            }
            else
            {
                Logger.Log("No connection");
            }
        }
    }

    void facebookLoginResult (bool success)
    {
        Logger.Log("Facebook Login:" + success);
        // A failed sign-in clears the candidate Facebook id, so the following server login runs
        // with Game Center alone or not at all.
        if (success)
        {
            newFacebookId = FacebookManager.localUser.id;
        }
        else
        {
            newFacebookId = null;
        }
        waitingFacebook = false;
        serverLogin();
    }

    void gameCenterLoginResult (bool success)
    {
        Logger.Log("GameCenter Login:" + success);
        // The disabled flag wins over a successful sign-in, so after a No in the conflict popup
        // the Game Center id is not sent again.
        if (gameCenterDisabled)
        {
            Logger.Log("GameCenter is disabled");
            newGameCenterId = null;
        }
        else if (success)
        {
            newGameCenterId = GameCenterManager.Id;
            leaderboard.lbSwitch.Enable();
            // Stored so that the next constructor call signs in to Game Center automatically.
            leaderboard.pref.SetBool("GameCenterActive", true);
        }
        else
        {
            newGameCenterId = null;
            if (leaderboard.GCVisible)
            {
                leaderboard.lbSwitch.Enable();
                leaderboard.lbSwitch.value = true;
            }
        }
        waitingGameCenter = false;
        serverLogin();
    }

    void serverLogin ()
    {
        // Returns while another sign-in or a server request is pending. The last callback to
        // finish performs the login; one that finishes during the server request is sent after it.
        if (Waiting)
        {
            Logger.Log("Waiting...");
            if (waitingServer)
            {
                loginAgain = true;
            }
            return;
        }
        // Cleared before the request, so a failed or rejected login leaves the player offline when
        // checkState runs.
        newAccountIdSet = false;
        newAccountId = 0;
        // With no id there is nothing to send, and checkState commits the offline state.
        if (newFacebookId == null && newGameCenterId == null)
        {
            Logger.Log("No facebook or game center");
            checkState();
            return;
        }
        waitingServer = true;
        ServerConnection sc = new ServerConnection();
        Leaderboard.SetMessageGameBytes(sc);
        // The fields are written in this fixed order, and the server reads them in sequence.
        sc.Input.Write((byte)Leaderboard.BaseMessageType.Login);
        sc.Input.Write((byte)0);
        new Id(Id.Type.FACEBOOK, newFacebookId).write(sc.Input);
        new Id(Id.Type.GAMECENTER, newGameCenterId).write(sc.Input);
        sc.Input.Write((byte)DeviceInfo.CurrentDevice);
        sc.Input.Write(PlayerData.current.hardCurrency);
        sc.Input.Write(PlayerData.current.softCurrency);
        sc.Input.Write((short)PlayerData.current.Level);
        sc.Send(serverLoginResult);
    }

    void serverLoginResult (OutputStream r)
    {
        Logger.Log("Server Login:" + (r != null));
        if (r != null)
        {
            // The reply starts with a result byte. The fields after it depend on the case and must
            // be read in exactly this order, because the stream has no markers.
            LoginResult result = (LoginResult)r.ReadByte();
            Logger.Log("Login result:" + result);
            Conflict conflict = null;
            switch (result)
            {
                case LoginResult.Normal:
                case LoginResult.Update:
                case LoginResult.New:
                    newAccountId = r.ReadLong();
                    newAccountIdSet = true;
                    leaderboard.timer.ReadCurrent(r);
                    handleMessages(r);
                    checkState();
                    break;
                case LoginResult.AccountConflict:
                    // Ask only shows the popup and returns. The timer and messages that follow the
                    // records are therefore still read from this reply now, and the popup settles
                    // the account state later.
                    conflict = new Conflict(this);
                    conflict.accountId = r.ReadLong();
                    conflict.facebookId = new Id(r, Id.Type.FACEBOOK).id;
                    conflict.gameCenterId = new Id(r, Id.Type.GAMECENTER).id;
                    conflict.accountId2Set = true;
                    conflict.accountId2 = r.ReadLong();
                    conflict.facebookId2 = new Id(r, Id.Type.FACEBOOK).id;
                    conflict.gameCenterId2 = new Id(r, Id.Type.GAMECENTER).id;
                    conflict.Ask();
                    leaderboard.timer.ReadCurrent(r);
                    handleMessages(r);
                    break;
                case LoginResult.IdConflict:
                    conflict = new Conflict(this);
                    conflict.accountId = r.ReadLong();
                    conflict.facebookId = new Id(r, Id.Type.FACEBOOK).id;
                    conflict.gameCenterId = new Id(r, Id.Type.GAMECENTER).id;
                    conflict.Ask();
                    leaderboard.timer.ReadCurrent(r);
                    handleMessages(r);
                    break;
                // LoginError or an unknown byte: newAccountIdSet was cleared in serverLogin, so
                // checkState reports the player offline.
                default:
                    checkState();
                    break;
            }
        }
        else
        {
            Logger.Log("No connection");
            checkState();
        }
        // Cleared only after the reply is handled, so Waiting is still true while checkState and
        // LoginStatusChanged run inside this call.
        waitingServer = false;
        if (loginAgain)
        {
            loginAgain = false;
            serverLogin();
        }
    }

    void checkState ()
    {
        // Any difference in the ids or the account, or a pending forced report, copies the
        // candidate state over and calls LoginStatusChanged once. Repeated calls with nothing new
        // do nothing.
        if (changeState || facebookId != newFacebookId || gameCenterId != newGameCenterId || accountIdSet != newAccountIdSet || accountId != newAccountId)
        {
            changeState = false;
            facebookId = newFacebookId;
            gameCenterId = newGameCenterId;
            accountIdSet = newAccountIdSet;
            accountId = newAccountId;
            leaderboard.LoginStatusChanged();
        }
    }

    /// <summary>
    /// Reads a chain of messages: a type byte, its data, then the next type byte, until a None byte
    /// ends the chain. For example, the bytes 10, an int of 5, then 0 add 5 hard currency and stop.
    /// </summary>
    void handleMessages(OutputStream r)
    {
        MessageType type = (MessageType)r.ReadByte();
        Logger.Log("Message:" + type);
        if (type == MessageType.None)
        {
            return;
        }
        switch (type)
        {
            case MessageType.EditHC:
                int amount = r.ReadInt();
                PlayerData.AddHC(amount);
                break;
        }
        handleMessages(r);
    }
}
