/*
 * Falling state: each frame it waits for ground contact without upward velocity to go back to
 * running, allows one air jump while the second jump is unused, and turns an attack press into a
 * jump attack.
 */
using UnityEngine;
namespace Gameplay
{
	public class StickmanFallState : IStickmanState
	{
		StickmanController character;
		Rigidbody2D playerRigid;
		PlayerMovement playerMovement;
		Animator playerAnim;

		public StickmanFallState(StickmanController characterController)
		{
			character = characterController;
			playerRigid = character.rigid2D;
			playerMovement = character.playerMovement;
			playerAnim = character.anim;
		}

		public void Update()
		{
			if (playerMovement.isGrounded)
			{
				// Requiring non-upward velocity keeps a body that is just leaving the ground from
				// counting as landed.
				if (playerRigid.velocity.y <= 0)
				{
					ToRunState();
				}
			}
		}

		public void PointerDownSkill(int skill)
		{
			character.UseSkill(skill);
		}

		public void ToRunState()
		{
			playerAnim.SetTrigger(character.runClip);
			character.CurrentState = character.runState;
			character.jumped1 = false;
			character.jumped2 = false;
		}

		public void PointerDownJump()
		{
			// Only one air jump is allowed here, since ToJump2State marks both jumps used.
			if (!character.jumped2)
			{
				playerRigid.isKinematic = true;
				playerRigid.isKinematic = false;
				playerRigid.AddForce(playerMovement.jumpForce);
				ToJump2State();
			}
		}

		public void ToJump2State()
		{
			character.jumped1 = true;
			character.jumped2 = true;
			playerAnim.SetTrigger(character.jump2Clip);
			character.CurrentState = character.jump2State;
			SoundManager.Instance.MakeSFXPlayerSound(2);
		}

		public void PointerDownAttack()
		{
			// Clears the pending fall trigger so it does not fire over the attack animation.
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
