namespace Gameplay
{
	/// <summary>
	/// Gameplay screens. Buttons pass these as ints and each screen stores its own, so the order
	/// must not change.
	/// </summary>
	public enum EGameplayCanvas
	{
		SAVEME,
		LOSE,
		PAUSE,
		RESULT
	}
}
