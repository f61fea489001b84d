using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing every main quest in EMainQuest order, each with its targets and rewards.
/// </summary>
public class ManualMainQuest : ScriptableObject {
    public List<MainQuestUnit> listMainQuest = new List<MainQuestUnit>();
}

[Serializable]
public class MainQuestUnit {
    public EMainQuest eMainQuest;
    /// <summary>
    /// Localisation key prefix; the name shown is the string "{questName} word".
    /// </summary>
    public string questName;
    public List<MainQuestTargetAndReward> listQuestTargetAndReward = new List<MainQuestTargetAndReward>();
}
