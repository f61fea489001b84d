using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing every daily quest the day's list is built from.
/// </summary>
public class ManualDailyQuest : ScriptableObject {
    public List<DailyQuestUnit> listDailyQuest = new List<DailyQuestUnit>();
}
