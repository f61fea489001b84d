namespace UI
{
    /// <summary>
    /// Indexes into SoundManager.asSFXUI, the one menu sound list: 0 refused, 1 unlock or buy,
    /// 2 upgrade, 3 button click, 4 score counting.
    /// </summary>
    public static class SFXUI
    {
        public const int NOT_AVAILABLE = 0;
        public const int BUY_ITEM = 1;
        public const int MENU_SELECT = 3;
    }
}
