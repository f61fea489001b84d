namespace Gameplay
{
	/// <summary>
	/// Items picked up in a run, and the kinds of timed effect shown by DurationSkillManager
	/// (CHARACTERSKILL is the hero's own skill). Stored as ints on items and timer slots.
	/// </summary>
	public enum EGameplayItem
	{
		GOLD,
		DUALSCORE,
		DUALGOLD,
		STAMINA,
		MAGNET,
		PLUSHEALTH,
		FIRETAIL,
		ICESTONE,
		HEADSTONE,
		DOGBONE,
		HOTDOG,
		PACKGOLD,
		CHARACTERSKILL
	}
}
