using System;

/// <summary>
/// One day's entry of the daily login reward asset.
/// </summary>
[Serializable]
public struct SDailyLoginRewardUnit {
}
