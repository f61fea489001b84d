/*
 * Serializable record of the power-ups the player has bought, starting as an empty list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BoughtPowerUpData {
    public List<EPowerUp> listBoughtPowerUp;

    public BoughtPowerUpData() {
        this.listBoughtPowerUp = new List<EPowerUp>();
    }
}
