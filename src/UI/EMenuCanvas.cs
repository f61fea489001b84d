namespace UI
{
    /// <summary>
    /// Menu screens. Buttons pass these as ints and 0 is the main menu; the names are sent to
    /// analytics. NONE matches no screen, so requesting it hides them all.
    /// </summary>
    public enum EMenuCanvas
    {
        MAINMENU,
        HERO,
        PET,
        PETDETAIL,
        POWERUP,
        QUEST,
        SETTING,
        SHOP,
        NONE
    }
}
