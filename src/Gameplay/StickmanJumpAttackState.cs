/*
 * Jump-attack state: it stays put until the animator reports the attack finished, then goes to run
 * or fall. Jump presses use whichever jump is still unused, and further attacks repeat the air
 * attack.
 */
using UnityEngine;

namespace Gameplay
{
	public class StickmanJumpAttackState : IStickmanState
	{
		StickmanController character;
		Rigidbody2D playerRigid;
		PlayerMovement playerMovement;
		Animator playerAnim;
		

		public StickmanJumpAttackState(StickmanController characterController)
		{
			character = characterController;
			playerRigid = character.rigid2D;
			playerMovement = character.playerMovement;
			playerAnim = character.anim;
		}
		/// <summary>
		/// Empty: leaving this state depends only on FinishAttackAnimation from the animator event.
		/// </summary>
		public void Update()
		{

		}

		public void PointerDownSkill(int skill)
		{
			character.UseSkill(skill);
		}

		public void PointerDownJump()
		{
			// Uses the first jump if it is unused, otherwise the second; with both spent the press
			// does nothing.
			if (!character.jumped1)
			{
				playerRigid.isKinematic = true;
				playerRigid.isKinematic = false;
				playerRigid.AddForce(character.playerMovement.jumpForce);
				ToJump1State();
			}
			else if (!character.jumped2)
			{
				playerRigid.isKinematic = true;
				playerRigid.isKinematic = false;
				playerRigid.AddForce(character.playerMovement.jumpForce);
				ToJump2State();
			}
		}

		public void ToJump1State()
		{
			character.jumped1 = true;
			character.jumped2 = false;
			playerAnim.SetTrigger(character.jump1Clip);
			character.CurrentState = character.jump1State;
			SoundManager.Instance.MakeSFXPlayerSound(2);
		}

		public void ToJump2State()
		{
			character.jumped1 = true;
			character.jumped2 = true;
			playerAnim.SetTrigger(character.jump2Clip);
			character.CurrentState = character.jump2State;
			SoundManager.Instance.MakeSFXPlayerSound(2);
		}

		public void ToFallState()
		{
			playerAnim.SetTrigger(character.fallClip);
			character.CurrentState = character.fallState;
		}

		public void PointerDownAttack()
		{
			// Repeats the air attack without changing state.
			character.AirAttack();
		}

		public void PointerEndDrag()
		{
		}

		public void ToRunState()
		{
			character.jumped1 = false;
			character.jumped2 = false;
			playerAnim.SetTrigger(character.runClip);
			character.CurrentState = character.runState;
		}

		/// <summary>
		/// Grounded and not rising goes to run; anything else goes to fall, including a grounded
		/// body that is still moving up.
		/// </summary>
		public void FinishAttackAnimation()
		{
			if (playerMovement.isGrounded)
			{
				if (playerRigid.velocity.y <= 0)
				{
					ToRunState();
					return;
				}
			}
			ToFallState();
		}
	}
}
