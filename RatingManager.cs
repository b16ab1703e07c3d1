/*
 * Counts app events toward a rating popup and keeps the popup's state in a text file under the
 * persistent data path. Initialize subscribes to the native rating callbacks and then loads the
 * state; after loading, the start itself may count as an event. Each event lowers a counter, and
 * when it reaches zero the native popup is shown and today's date is stamped. The player's answer
 * (rate, postpone or cancel) comes back through those callbacks, which set the flags and rewrite
 * the file. The static wrappers forward to the single instance set in Initialize and do nothing
 * before then.
 */
using System.IO;
using System;
using UnityEngine;

[RequireComponent(typeof(PluginManager))]
public class RatingManager : UnityPlugin
{
    /// <summary>
    /// Set in Initialize; until then the static entry points at the bottom do nothing.
    /// </summary>
    private static RatingManager instance;

    public bool ResetBetweenVersions = false;
    public bool CountStartAsEvent = false;

    public String StateFile = "RatingState.txt";

    public String AppName = String.Empty;
    public String AppVersion = "1.0";
    public String RatingUrl = String.Empty;

    public int EventsUntilRating = 5;
    public int EventsUntilRatingAfterPostpone = 5;
    public int WaitingTimeAfterPostpone = 1;

    public bool CanShowOnLoad = true;

    /// <summary>
    /// Events left before the popup: read from the file, or EventsUntilRating when no file exists.
    /// </summary>
    private int eventsUntil;
    /// <summary>
    /// Date of the last popup as yyyyMMdd; the initial value makes timeFromRating report 360 days.
    /// </summary>
    private String timestamp = "00000000";
    private String ratedVersion = String.Empty;
    private bool disabled = false;
    private bool rated = false;

    private String stateFilePath
    {
        get
        {
            return Application.persistentDataPath + "/" + StateFile;
        }
    }

    private String getVersion()
    {
        return AppVersion;
    }

    private String getTime()
    {
        return DateTime.UtcNow.ToString("yyyyMMdd");
    }

    /// <summary>
    /// Approximates the days since the stamp with 30-day months and 360-day years, so it is not an
    /// exact calendar count. Example: a stamp of month 1, day 15 and today's date of month 2, day 3
    /// in the same year give 0*360 + 1*30 + (3-15) = 18.
    /// </summary>
    private int timeFromRating()
    {
        if ("00000000" == timestamp)
        {
            return 30 * 12;
        }
        int yearDiff = DateTime.UtcNow.Year - int.Parse(timestamp.Substring(0, 4));
        int monthDiff = DateTime.UtcNow.Month - int.Parse(timestamp.Substring(4, 2));
        int dayDiff = DateTime.UtcNow.Day - int.Parse(timestamp.Substring(6, 2));

        return (yearDiff * 30 * 12) + (monthDiff * 30) + dayDiff;
    }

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
        // A value that does not start with http is treated as a bare app id and appended to a
        // fixed store review address.
        if (!RatingUrl.StartsWith("http"))
        {
            RatingUrl = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + RatingUrl;
		}

        if(AppName == String.Empty || AppName == null)
        {
            AppName = String.Empty;
        }

        instance = this;

        // Subscribed before Load, because Load can already show the popup whose answer arrives
        // through these events.
        IOSManager.UserIsRatingApp += Rate;
        IOSManager.UserPostponedRating += Postpone;
        IOSManager.UserCancelledRating += Disable;
        IOSManager.RatingError += Error;

        Load();
    }

    private void Load()
    {
        if (File.Exists(stateFilePath))
        {
            // Line order is format version (skipped), disabled, rated, ratedVersion, timestamp,
            // eventsUntil, and it must match Save. A missing or malformed line makes Parse throw.
            StreamReader sr = new StreamReader(stateFilePath);
            sr.ReadLine();
            disabled = Boolean.Parse(sr.ReadLine());
            rated = Boolean.Parse(sr.ReadLine());
            ratedVersion = sr.ReadLine();
            timestamp = sr.ReadLine();
            eventsUntil = Int32.Parse(sr.ReadLine());
            sr.Close();
        }
        else
        {
            eventsUntil = EventsUntilRating;
        }

        // When the start counts as an event, the popup can appear only through doEvent, and
        // CanShowOnLoad is not consulted.
        if (CountStartAsEvent)
        {
            doEvent();
        }
        else if (CanShowOnLoad && check())
        {
            show();
        }
    }

    private void Save()
    {
        StreamWriter sw = new StreamWriter(stateFilePath);
        sw.WriteLine("1.0");
        sw.WriteLine(disabled);
        sw.WriteLine(rated);
        sw.WriteLine(ratedVersion);
        sw.WriteLine(timestamp);
        sw.WriteLine(eventsUntil);
        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// Disables future popups and saves before leaving the app for the review page, so the state is
    /// kept even if the app is closed there.
    /// </summary>
    private void Rate()
    {
        rated = true;
        ratedVersion = getVersion();
        disabled = true;

        Save();

        Application.OpenURL(RatingUrl);
    }

    private void Postpone()
    {
        rated = false;
        // Restarts the countdown. show already stamped the date, so canDoEvent also holds events
        // back until WaitingTimeAfterPostpone days have passed.
        eventsUntil = EventsUntilRatingAfterPostpone;

        Save();
    }

    private void Disable()
    {
        rated = false;
        disabled = true;

        Save();
    }

    private void Error(String error)
    {

    }

    private bool canDoEvent()
    {
        return timeFromRating() >= WaitingTimeAfterPostpone;
    }

    private bool canShowPopup()
    {
        return true;
    }

    private void doEvent()
    {
        PluginManager.Log("RatingManager.doEvent");

        // While disabled or inside the waiting period, the event is not counted and nothing is
        // saved.
        if (disabled || !canDoEvent())
        {
            return;
        }

        eventsUntil--;

        // At zero the popup is shown without saving. The counter stays at zero or below, so each
        // later event shows the popup again until an answer resets or disables it.
        if (eventsUntil <= 0)
        {
            if (canShowPopup())
            {
                show();
            }
            else
            {
                Save();
            }
        }
        else
        {
            Save();
        }
    }

    private void show()
    {
        PluginManager.Log("RatingManager.show");

        if (disabled)
        {
            return;
        }

        // The stamp is kept in memory only and reaches the file with the next Save, from an answer
        // or a counted event.
        timestamp = getTime();

        IOSManager.ShowRatingPopup(AppName);
    }

    private bool check()
    {
        PluginManager.Log("RatingManager.check");

        if (disabled)
        {
            return false;
        }

        return false;
    }

    public static void DoEvent()
    {
        if (null != instance)
        {
            instance.doEvent();
        }
    }

    public static void Show()
    {
        if (null != instance)
        {
            instance.show();
        }
    }

    public static bool Check()
    {
        return null != instance && instance.check();
    }
}
