using System;

/// <summary>
/// Saved state of one hero. A new save takes the stats from the hero's CharacterInitialization
/// asset; skill levels are 1-based and start at 1 for the base attack and the three skills.
/// </summary>
[Serializable]
public class CharacterData {
    private bool available;
    private int[] levelSkill;
    private int health;
    private float goldBonus;
    private float scoreBonus;

    public CharacterData(bool initAvailable, int initHealth, float initGoldBonus, float initScoreBonus) {
        this.available = initAvailable;
        this.levelSkill = new int[] { 1, 1, 1, 1 };
        this.health = initHealth;
        this.goldBonus = initGoldBonus;
        this.scoreBonus = initScoreBonus;
    }

    public bool Available {
        get { return this.available; }
        set { this.available = value; }
    }

    public int[] LevelSkill {
        get { return this.levelSkill; }
    }

    public int Health {
        get { return this.health; }
    }

    public float GoldBonus {
        get { return this.goldBonus; }
    }

    public float ScoreBonus {
        get { return this.scoreBonus; }
    }
}
