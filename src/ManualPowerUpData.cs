using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset with the price and value of each power-up; entry i belongs to EPowerUp value i + 1.
/// </summary>
public class ManualPowerUpData : ScriptableObject {
    public List<PowerUpUnit> listPowerUp = new List<PowerUpUnit>();

    /// <summary>
    /// The meaning depends on the power-up: seconds for magnet and double gold, a target x
    /// position for the jetpack, health points for plus health, a fraction for reduce cooldown.
    /// </summary>
    public float GetPowerUpValue(EPowerUp ePowerUp)
    {
        return listPowerUp[(int)ePowerUp - 1].powerUpValue;
    }
}

[Serializable]
public class PowerUpUnit {
    /// <summary>
    /// Stamina cost.
    /// </summary>
    public int price;
    public float powerUpValue;
}
