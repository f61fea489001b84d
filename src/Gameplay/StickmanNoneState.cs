/*
 * Idle state that ignores every update, input and animation callback; the controller holds it
 * before START and while finishing the boss.
 */
using UnityEngine;

namespace Gameplay
{
	public class StickmanNoneState : IStickmanState
	{

		public StickmanNoneState(StickmanController stickmanController)
		{

		}
		public void Update()
		{
		}

		public void PointerDownAttack()
		{
		}

		public void PointerDownJump()
		{
		}

		public void PointerDownSkill(int skill)
		{
		}

		public void PointerEndDrag()
		{
		}
		public void ToRunState()
		{
		}

        public void FinishAttackAnimation()
        {
            
        }
    }
}
