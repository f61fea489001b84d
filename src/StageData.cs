/*
 * Stage settings asset: a list of SubStage entries, a speedUp factor defaulting to 1 and a list of
 * boss IDs that starts empty rather than null. Each SubStage holds its length, enemy and trap
 * ranges, javelin trigger ranges and integer rates for item kinds, with the defaults shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageData : ScriptableObject
{
    public List<SubStage> listSubStage;
    public float speedUp = 1;
    public List<int> listBossID = new List<int>();
}
[System.Serializable]
public class SubStage
{
    public int lengthOfSubStage;
    public RangeValue enemyRange;
    public List<EnemyUnitRate> enemy;
    public List<RangeValue> listJavelinTrigger;
    public RangeValue swordTrapRange = new RangeValue(0, 1);

    public int magnetRate = 5;
    public int plusHealthRate = 5;
    public int staminaRate = 1;
    public int dualGoldRate = 5;
    public int packGoldRate = 5;
    public int headStoneRate = 1;
    public int dogBoneRate = 1;
    public int hotdogRate = 1;
    public int fireTailRate = 1;
    public int iceStoneRate = 1;
    public int goldRate = 5;


}
[System.Serializable]
public struct RangeValue
{
    public int fromValue;
    public int toValue;
    public RangeValue(int from, int to)
    {
        fromValue = from;
        toValue = to;
    }
}
