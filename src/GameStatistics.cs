/*
 * Serializable store of player counters used for login tracking, scores and quest progress. Each
 * value is a private field behind a plain get/set property, and GetData maps a main quest kind to
 * the counter that measures it. Fields marked OptionalField may be absent from serialized data
 * without making deserialization fail; they then keep their default values.
 */
using System;
using System.Runtime.Serialization;


[Serializable]
public class GameStatistics {
    private DateTime lastLogin;
    /// <summary>
    /// If absent from the serialized data, serverTimeStamp stays default(DateTime) and
    /// currentLoginReward stays 0.
    /// </summary>
    [OptionalField] private DateTime serverTimeStamp;
    [OptionalField] private int currentLoginReward;
    /// <summary>
    /// Starts at 1 in new instances, so a fresh player counts one unlocked character.
    /// </summary>
    private int characterUnlocked = 1;
    private int highScore;
    private int theLastScore;
    private int highStage;

    /// <summary>
    /// Per-run counters such as enemyKilledAGame and distanceRunAGame sit beside lifetime totals,
    /// and GetData exposes both kinds to main quests.
    /// </summary>
    private int enemyKilledAGame;
    private int totalEnemyKilled;
    private int bossKilled;
    private int distanceRunAGame;
    private int totalDistanceRun;
    private int saveMeUsed;
    private int powerUpUsed;
    private int petMaxUpgraded;
    private int characterMaxUpgraded;
    private int petUnlocked;

    /// <summary>
    /// Optional, so serialized data lacking this field still loads, leaving it at 0.
    /// </summary>
    [OptionalField] private int mainMenuReturnCounter;

    public int EnemyKilledAGame {
        get { return this.enemyKilledAGame; }
        set { this.enemyKilledAGame = value; }
    }

    public int TotalEnemyKilled {
        get { return this.totalEnemyKilled; }
        set { this.totalEnemyKilled = value; }
    }

    public int BossKilled {
        get { return this.bossKilled; }
        set { this.bossKilled = value; }
    }

    public int DistanceRunAGame {
        get { return this.distanceRunAGame; }
        set { this.distanceRunAGame = value; }
    }

    public int TotalDistanceRun {
        get { return this.totalDistanceRun; }
        set { this.totalDistanceRun = value; }
    }

    public int SaveMeUsed {
        get { return this.saveMeUsed; }
        set { this.saveMeUsed = value; }
    }

    public int PowerUpUsed {
        get { return this.powerUpUsed; }
        set { this.powerUpUsed = value; }
    }

    public int PetMaxUpgraded {
        get { return this.petMaxUpgraded; }
        set { this.petMaxUpgraded = value; }
    }

    public int CharacterMaxUpgraded {
        get { return this.characterMaxUpgraded; }
        set { this.characterMaxUpgraded = value; }
    }

    public int PetUnlocked {
        get { return this.petUnlocked; }
        set { this.petUnlocked = value; }
    }


    public int HighScore {
        get { return this.highScore; }
        set { this.highScore = value; }
    }

    public int CharacterUnlocked {
        get { return this.characterUnlocked; }
        set { this.characterUnlocked = value; }
    }

    public DateTime LastLogin {
        get { return this.lastLogin; }
        set { this.lastLogin = value; }
    }

    public int TheLastScore {
        get { return this.theLastScore; }
        set { this.theLastScore = value; }
    }

    public int HighStage {
        get { return this.highStage; }
        set { this.highStage = value; }
    }

    public int MainMenuReturnCounter {
        get { return this.mainMenuReturnCounter; }
        set { this.mainMenuReturnCounter = value; }
    }

    public DateTime ServerTimeStamp {
        get { return this.serverTimeStamp; }
        set { this.serverTimeStamp = value; }
    }

    public int CurrentLoginReward {
        get { return this.currentLoginReward; }
        set { this.currentLoginReward = value; }
    }


    /// <summary>
    /// Returns the counter that matches a main quest kind; for example, KILLBOSS reads BossKilled.
    /// Any kind not listed returns 0, so those quests read no progress from these statistics.
    /// </summary>
    public int GetData(EMainQuest eMainQuest)
    {
        switch (eMainQuest) {
            case EMainQuest.DISTANCEAGAME:
                return DistanceRunAGame;
            case EMainQuest.TOTALDISTANCE:
                return TotalDistanceRun;
            case EMainQuest.KILLAGAME:
                return EnemyKilledAGame;
            case EMainQuest.TOTALKILL:
                return TotalEnemyKilled;
            case EMainQuest.UNLOCKCHARACTER:
                return CharacterUnlocked;
            case EMainQuest.UNLOCKPET:
                return PetUnlocked;
            case EMainQuest.UPGRADEPETMAX:
                return PetMaxUpgraded;
            case EMainQuest.KILLBOSS:
                return BossKilled;
            default:
                return 0;
        }
    }
}
