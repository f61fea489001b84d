/*
 * First-jump state: it hands off to the fall state as soon as the body moves down, turns a second
 * jump press into the stronger second jump, and turns an attack into a jump attack.
 */
using UnityEngine;

namespace Gameplay
{
	public class StickmanJump1State : IStickmanState
	{
		StickmanController character;
		Rigidbody2D playerRigid;
		PlayerMovement playerMovement;
		Animator playerAnim;

		public StickmanJump1State(StickmanController characterController)
		{
			character = characterController;
			playerRigid = character.rigid2D;
			playerMovement = character.playerMovement;
			playerAnim = character.anim;
		}

		public void Update()
		{
			// Any downward velocity leaves for the fall state, which then handles the landing.
			if (playerRigid.velocity.y < 0)
			{
				ToFallState();
			}
			else if (playerMovement.isGrounded)
			{
				if (playerRigid.velocity.y < 0)
				{
					ToRunState();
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

		public void ToJump2State()
		{
			playerAnim.SetTrigger(character.jump2Clip);
			character.CurrentState = character.jump2State;
			SoundManager.Instance.MakeSFXPlayerSound(2);
		}

		/// <summary>
		/// The second jump uses jumpForce2 rather than jumpForce; jumped1 is already true from the
		/// transition that entered this state.
		/// </summary>
		public void PointerDownJump()
		{
			playerRigid.isKinematic = true;
			playerRigid.isKinematic = false;
			character.rigid2D.AddForce(playerMovement.jumpForce2);
			character.jumped2 = true;
			ToJump2State();
		}

		public void PointerDownSkill(int skill)
		{
			character.UseSkill(skill);
		}

		public void PointerDownAttack()
		{
			playerAnim.ResetTrigger(character.fallClip);
			character.ToJumpAttackState(); // jump + attack
		}

		public void PointerEndDrag()
		{
			// In this state a finished swipe triggers the flash coroutine.
			character.MakeFlash();
		}

		public void FinishAttackAnimation()
		{
		}
	}
}
