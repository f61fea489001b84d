/// <summary>
/// Kind of run, stored as an int in the Gameplay Constructor asset. CLASSIC is the main menu's
/// name for a normal run, so it is the same value as NORMAL.
/// </summary>
public enum GameMode {
    NORMAL,
    HARD,
    TRYCHARACTER,
    TEST,
    CLASSIC = NORMAL
}
