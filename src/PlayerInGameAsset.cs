/*
 * Serializable store of the player's gold, stamina, ad setting and material counts. The material
 * fields are optional, and a deserialization callback zeroes them first, so data lacking them
 * loads with 0. Gold and stamina change through their setters or the Modify methods, which add
 * signed amounts without limits. Offline stamina refills stop at 10.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class PlayerInGameAsset {
    private int gold;
    private int stamina;
    private bool removeAds;
    [OptionalField] private int headstoneMaterial;
    [OptionalField] private int dogBoneMaterial;
    [OptionalField] private int hotdogMaterial;
    [OptionalField] private int iceStoneMaterial;
    [OptionalField] private int fireTailMaterial;

    public PlayerInGameAsset(int initGold, int initStamina, bool initRemoveAds) {
        this.gold = initGold;
        this.stamina = initStamina;
        this.removeAds = initRemoveAds;
        this.headstoneMaterial = 0;
        this.dogBoneMaterial = 0;
        this.hotdogMaterial = 0;
        this.fireTailMaterial = 0;
        this.iceStoneMaterial = 0;
    }

    public int Gold {
        get { return this.gold; }
        set { this.gold = value; }
    }

    public int Stamina {
        get { return this.stamina; }
        set { this.stamina = value; }
    }

    public bool RemoveAds {
        get { return this.removeAds; }
    }

    public int IceStoneMaterial {
        get { return this.iceStoneMaterial; }
        set { this.iceStoneMaterial = value; }
    }

    public int FireTailMaterial {
        get { return this.fireTailMaterial; }
        set { this.fireTailMaterial = value; }
    }

    public int DogBoneMaterial {
        get { return this.dogBoneMaterial; }
        set { this.dogBoneMaterial = value; }
    }

    public int HeadstoneMaterial {
        get { return this.headstoneMaterial; }
        set { this.headstoneMaterial = value; }
    }

    public int HotdogMaterial {
        get { return this.hotdogMaterial; }
        set { this.hotdogMaterial = value; }
    }

    /// <summary>
    /// Adds a signed amount. Negative values spend gold, and nothing here stops the total from
    /// going below zero.
    /// </summary>
    public void ModifyGold(int modifyValue) {
        this.gold += modifyValue;
    }


    public void ModifyStamina(int value) {
        this.stamina += value;
    }

    /// <summary>
    /// Refills only below 10 and caps the result at 10. Stamina 7 with value 5 gives 12, which is
    /// clamped to 10; stamina of 10 or more is left unchanged.
    /// </summary>
    public void GetOfflineStamina(int value) {
        if (this.stamina >= 10)
        {
            return;
        }
        this.stamina += value;
        if (this.stamina >= 10) {
            this.stamina = 10;
        }

        if (this.stamina < 0) {
            this.stamina = 10;
        }
    }

    public void RemoveAdsFromApp() {
        this.removeAds = false;
    }

    /// <summary>
    /// Runs before the stored values are written in, so materials present in the data overwrite
    /// these zeros and missing ones stay 0.
    /// </summary>
    [OnDeserializing]
    private void SetDefaultMaterialValue(StreamingContext sc) {
        this.fireTailMaterial = 0;
        this.dogBoneMaterial = 0;
        this.iceStoneMaterial = 0;
        this.hotdogMaterial = 0;
        this.headstoneMaterial = 0;
    }
}
