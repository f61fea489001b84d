namespace Gameplay
{
	/// <summary>
	/// One state of the hero's monster form; MonsterController forwards its frame and the player's
	/// input to the current state.
	/// </summary>
	public interface IMonsterState
	{
		void Update();
		void PointerDownJump();
		void PointerDownAttack();
		void PointerEndDrag();
		void FinishAnimationAttack();
	}
}
