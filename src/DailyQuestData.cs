/*
 * Serializable holder for the current daily quest's ID and its progress counter, both zero on
 * construction, alongside the list of daily quest units.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DailyQuestData {
    private int currentDailyQuestID;
    private int currentProgress;
    public List<DailyQuestUnit> listDailyQuest;

    /// <summary>
    /// Sets only the two counters; listDailyQuest is not assigned here.
    /// </summary>
    public DailyQuestData() {
        this.currentDailyQuestID = 0;
        this.currentProgress = 0;
    }

    public int CurrentDailyQuestID {
        get {
            return this.currentDailyQuestID;
        }
        set {
            this.currentDailyQuestID = value;
        }
    }

    public int CurrentProgress {
        get {
            return this.currentProgress;
        }
        set {
            this.currentProgress = value;
        }
    }
}
