using System;
using System.Collections.Generic;

/// <summary>
/// One step of a main quest: the statistic to reach and what claiming it pays.
/// </summary>
[Serializable]
public class MainQuestTargetAndReward {
    public int target;
    public List<SQuestAndReward> listReward = new List<SQuestAndReward>();
}
