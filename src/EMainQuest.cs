/// <summary>
/// Main quest types. The values index the quest lists and are saved as ints, so the order must
/// not change.
/// </summary>
public enum EMainQuest {
    DISTANCEAGAME,
    TOTALDISTANCE,
    KILLAGAME,
    TOTALKILL,
    UNLOCKCHARACTER,
    UNLOCKPET,
    UPGRADEPETMAX,
    KILLBOSS
}
