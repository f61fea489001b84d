namespace Gameplay
{
	/// <summary>
	/// One state of the hero; StickmanController forwards its frame and the player's input to the
	/// current state.
	/// </summary>
	public interface IStickmanState
	{
		void Update();
		void PointerDownJump();
		void PointerDownAttack();
		void PointerDownSkill(int skill);
		void PointerEndDrag();
		void FinishAttackAnimation();
		void ToRunState();
	}
}
