namespace Gameplay
{
	/// <summary>
	/// One bonus given by a BonusStuffGameplay object; a score bonus is multiplied by the run's
	/// score factor.
	/// </summary>
	[System.Serializable]
	public class BonusUnit
	{
		public BonusStuff bonusThing;
		public int bonusValue;
	}
}
