/*
 * Asset that holds the list of daily login reward entries, creatable from the Assets menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class DailyLoginReward : ScriptableObject {

	public List<SDailyLoginRewardUnit> listReward;



}
