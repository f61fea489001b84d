/*
 * Serializable value type pairing a main quest kind with the index of its current target.
 */
using System;

[Serializable]
public struct SMainQuestStatus {
    public EMainQuest eMainQuest;
    private int currentTargetIndex;

    public int CurrentTargetIndex {
        get { return this.currentTargetIndex; }
        set { this.currentTargetIndex = value; }
    }
}
