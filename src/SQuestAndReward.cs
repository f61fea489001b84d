using System;

/// <summary>
/// One reward of a quest. Daily quests list gold first and stamina second.
/// </summary>
[Serializable]
public struct SQuestAndReward {
    public int rewardValue;
}
