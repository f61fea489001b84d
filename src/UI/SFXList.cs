namespace UI
{
    /// <summary>
    /// Indexes into SoundManager.asSFXUI, the same list as SFXUI.
    /// </summary>
    public static class SFXList
    {
        public const int REFUSED = 0;
        public const int SUMMON = 1;
        public const int UPGRADE = 2;
    }
}
