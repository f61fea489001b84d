/*
 * Serializable wrapper around the list of main quest statuses.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MainQuestData {
    public List<SMainQuestStatus> listMainQuestStatus;
}
