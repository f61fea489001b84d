global using EDailyQuest = DailyQuest.EDailyQuest;

namespace DailyQuest
{
    /// <summary>
    /// Daily quest types, saved as ints in the daily quest save and asset. Reached everywhere as
    /// EDailyQuest through the alias above.
    /// </summary>
    public enum EDailyQuest {
        KILLADAY,
        KILLAGAME,
        RUNAGAME,
        KILLBOSS,
        USESAVEME,
        USEPOWERUP
    }
}
