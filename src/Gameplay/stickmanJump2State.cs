/*
 * Second-jump state: no further jump is allowed; it goes to run when grounded and falling, to fall
 * when airborne and falling, and turns an attack into a jump attack.
 */
using UnityEngine;
namespace Gameplay
{
	public class StickmanJump2State : IStickmanState
	{
		StickmanController character;
		Rigidbody2D playerRigid;
		PlayerMovement playerMovement;
		Animator playerAnim;

		public StickmanJump2State(StickmanController characterController)
		{
			character = characterController;
			playerRigid = character.rigid2D;
			playerMovement = character.playerMovement;
			playerAnim = character.anim;
		}

		public void Update()
		{
			// While the body is still rising, neither branch changes state.
			if (playerMovement.isGrounded == true)
			{
				if (playerRigid.velocity.y < 0)
				{
					ToRunState();
				}
			}
			else
			{
				if (playerRigid.velocity.y < 0)
				{
					ToFallState();
				}
			}
		}

		public void ToRunState()
		{
			playerAnim.SetTrigger(character.runClip);
			character.CurrentState = character.runState;
			character.jumped1 = false;
			character.jumped2 = false;
		}

		public void ToFallState()
		{
			playerAnim.SetTrigger(character.fallClip);
			character.CurrentState = character.fallState;
		}


		/// <summary>
		/// Empty on purpose in effect: both jumps are spent, so there is no third jump.
		/// </summary>
		public void PointerDownJump()
		{
		}

		public void PointerDownSkill(int skill)
		{
			character.UseSkill(skill);
		}

		public void PointerDownAttack()
		{
			// Clears the pending fall trigger so it does not override the jump-attack animation.
			playerAnim.ResetTrigger(character.fallClip);
			character.ToJumpAttackState();
		}

		public void PointerEndDrag()
		{
		}

		public void FinishAttackAnimation()
		{

		}
	}
}
