namespace Gameplay
{
	/// <summary>
	/// One state of a boss; BossController runs the current state each frame and tells it when the
	/// boss is hit.
	/// </summary>
	public interface IBossState
	{
		void Update();
		void GotHit();
	}
}
