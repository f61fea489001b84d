namespace UI
{
    /// <summary>
    /// Indexes into SoundManager.asSFXUI, the same list as SFXUI.
    /// </summary>
    public static class SoundString
    {
        public const int btnClick = 3;
    }
}
