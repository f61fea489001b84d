namespace UI
{
    /// <summary>
    /// Summon materials, in the order of the pets they summon (pets 1 to 5).
    /// </summary>
    public enum EPetMaterial
    {
        HEADSTONE,
        DOGBONE,
        HOTDOG,
        FIRETAIL,
        ICESTONE
    }
}
