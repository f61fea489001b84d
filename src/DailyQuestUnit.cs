using System;
using System.Collections.Generic;

/// <summary>
/// One daily quest. A class, so the daily list holds the same objects as the asset and
/// List.Contains compares them by reference; it is also written into the binary save.
/// </summary>
[Serializable]
public class DailyQuestUnit {
    public EDailyQuest eDailyQuest;
    public int dailyQuestTarget;
    public List<SQuestAndReward> listReward = new List<SQuestAndReward>();
}
