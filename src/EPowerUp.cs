/// <summary>
/// Power-ups bought before a run. Shop slot i sells value i + 1, and the names are part of the
/// localisation keys.
/// </summary>
public enum EPowerUp {
    MAGNET = 1,
    DOUBLEGOLD,
    JETPACK,
    REDUCECOOLDOWN,
    PLUSHEALTH
}
