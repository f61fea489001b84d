/*
 * Running state: it moves to fall when the body drops while off the ground, turns a jump press
 * into the first jump, an attack into a run attack, and a finished swipe into a flash.
 */
using UnityEngine;

namespace Gameplay
{
	public class StickmanRunState : IStickmanState
	{
		StickmanController character;
		Rigidbody2D playerRigid;
		PlayerMovement playerMovement;
		Animator playerAnim;

		public StickmanRunState(StickmanController characterController)
		{
			character = characterController;
			playerRigid = character.rigid2D;
			playerMovement = character.playerMovement;
			playerAnim = character.anim;
		}

		public void Update()
		{
			// Both conditions are needed, so downward velocity while still grounded does not count
			// as falling.
			if (playerRigid.velocity.y < 0 && !playerMovement.isGrounded)
			{
				ToFallState();
			}
		}

		public void PointerDownSkill(int skill)
		{
			character.UseSkill(skill);
		}

		public void PointerDownJump()
		{
			// Zeroing velocity first gives the same jump height whatever the current vertical
			// speed.
			playerRigid.velocity = Vector2.zero;
			playerRigid.AddForce(character.playerMovement.jumpForce);
			character.jumped1 = true;
			ToJump1State();
		}

		public void ToJump1State()
		{
			playerAnim.SetTrigger(character.jump1Clip);
			character.CurrentState = character.jump1State;
			SoundManager.Instance.MakeSFXPlayerSound(2);
		}

		public void ToFallState()
		{
			// Running off an edge counts as the first jump, leaving one air jump in the fall
			// state.
			character.jumped1 = true;
			character.jumped2 = false;
			playerAnim.SetTrigger(character.fallClip);
			character.CurrentState = character.fallState;
		}

		public void PointerDownAttack()
		{
			character.ToRunAttackState();
		}

		public void PointerEndDrag()
		{
			character.MakeFlash();
		}


		public void ToRunState()
		{
		}

		public void FinishAttackAnimation()
		{
		}
	}
}
