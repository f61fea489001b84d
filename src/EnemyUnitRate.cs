using System;

/// <summary>
/// Chance of one enemy kind in a sub-stage; the rates of a sub-stage are percentages that add up
/// against a roll of 1 to 100.
/// </summary>
[Serializable]
public class EnemyUnitRate {
    public int enemyID;
    public int enemyRate;
}
