namespace Gameplay
{
	/// <summary>
	/// Kind of bonus a BonusUnit gives.
	/// </summary>
	public enum BonusStuff
	{
		BONUS
	}
}
