/*
 * Computes the time windows of repeating tournaments in UTC and holds one window as a Tournament
 * instance. TournamentStart aligns a time back to the start of its weekly, daily, hourly,
 * 15-minute or 5-minute period. TournamentEnd adds the period length minus one millisecond. The
 * instance constructors store a type and a start and derive the end the same way, while the static
 * Current* helpers apply currentType to the current UTC time.
 */
using System;

public class Tournament
{
    public enum Type
    {
        None,
        Weekly,
        Daily,
        Hourly,
        Min15,
        Min5,
    }


    public static Type currentType = Type.Weekly;

    public static DateTime CurrentStarted()
    {
        return TournamentStart(DateTime.UtcNow, currentType);
    }
    public static DateTime CurrentEnds()
    {
        return TournamentEnd(DateTime.UtcNow, currentType);
    }
    public static TimeSpan CurrentTimeLeft()
    {
        return TournamentTimeLeft(DateTime.UtcNow, currentType);
    }

    const int dayShift = 1;     // сдвиг в рабочих днях
    const int hourShift = 17;   // сдвиг по времени

    public static DateTime TournamentStart(DateTime time, Type type)
    {
        DateTime starts = time;
        switch (type)
        {
            case Type.Weekly:
                // Weekly goes back to Sunday midnight, then forward to Monday 17:00; e.g. for
                // Monday 10:00 that lands later than the input, so a week is subtracted, giving
                // the previous Monday 17:00.
                starts = starts.AddDays(-(int)time.DayOfWeek);
                starts = starts.Subtract(time.TimeOfDay);
                starts = starts.AddDays(dayShift).AddHours(hourShift);
                if (starts > time) starts = starts.AddDays(-7);
                break;
            case Type.Daily:
                starts = starts.Subtract(time.TimeOfDay);
                starts = starts.AddHours(hourShift);
                // Daily windows start at 17:00; before that hour the window began the previous
                // day.
                if (starts > time) starts = starts.AddDays(-1);
                break;
            case Type.Hourly:
                starts = starts.AddMinutes(-time.Minute).AddSeconds(-time.Second).AddMilliseconds(-time.Millisecond);
                break;
            case Type.Min15:
                starts = starts.AddMinutes(-time.Minute).AddSeconds(-time.Second).AddMilliseconds(-time.Millisecond);
                // Minutes are rounded down to a multiple of 15, e.g. 10:37:12 becomes 10:30:00.
                starts = starts.AddMinutes((int)((float)time.Minute / 15) * 15);
                break;
            case Type.Min5:
                starts = starts.AddMinutes(-time.Minute).AddSeconds(-time.Second).AddMilliseconds(-time.Millisecond);
                starts = starts.AddMinutes((int)((float)time.Minute / 5) * 5);
                break;
        }
        // Type.None matches no case and returns the input unchanged.
        return starts;
    }
    public static DateTime TournamentEnd(DateTime time, Type type)
    {
        time = TournamentStart(time, type);
        switch (type)
        {
            case Type.Weekly:
                time = time.AddDays(7);
                break;
            case Type.Daily:
                time = time.AddDays(1);
                break;
            case Type.Hourly:
                time = time.AddHours(1);
                break;
            case Type.Min15:
                time = time.AddMinutes(15);
                break;
            case Type.Min5:
                time = time.AddMinutes(5);
                break;
        }
        // One millisecond is taken off so the end is inclusive and does not meet the next start;
        // for None the result is one millisecond before the input.
        return time.AddMilliseconds(-1);
    }
    public static TimeSpan TournamentTimeLeft(DateTime time, Type type)
    {
        return TournamentEnd(time, type) - time;
    }


    Type type;
    DateTime start;
    DateTime end; // inclusive
    public Tournament()
    {


        this.type = currentType;
        start = CurrentStarted();
        // Passing the already aligned start through TournamentEnd keeps it as is, since an aligned
        // time is its own period start.
        end = TournamentEnd(start, type);
    }
    public Tournament(OutputStream r)
    {
        type = (Type)r.ReadByte();
        // Start is read as raw DateTime ticks, and the end is recomputed from it rather than read.
        start = new DateTime(r.ReadLong());
        end = TournamentEnd(start, type);
    }
    public Tournament(Type type_, DateTime start_)
    {
        type = type_;
        start = start_;
        end = TournamentEnd(start, type);
    }
    public DateTime GetStart() { return start; }
    public DateTime GetEnd() { return end; }
    public TimeSpan GetTimeLeft() { return GetEnd() - DateTime.UtcNow; }
    public bool IsEnded() { return DateTime.UtcNow > GetEnd(); }
}
