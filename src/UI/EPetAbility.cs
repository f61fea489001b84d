namespace UI
{
    /// <summary>
    /// What a pet ability gives; stored as an int in the pet data assets.
    /// </summary>
    public enum EPetAbility
    {
        BONUS_GOLD,
        BONUS_SCORE,
        BONUS_HEALTH,
        REDUCECOOLDOWN,
        INCREASEDURATION,
        FIREATTACK,
        ICEATTACK,
        MAGNET
    }
}
