namespace Gameplay
{
	/// <summary>
	/// Marks a power-up that acts as a skill of its own, with no button.
	/// </summary>
	public interface IActivePowerUpSkill
	{
	}
}
