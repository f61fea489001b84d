namespace Gameplay
{
	/// <summary>
	/// One state of the pet; CompanionController runs the current state each frame.
	/// </summary>
	public interface ICompanionState
	{
		void Update();
	}
}
