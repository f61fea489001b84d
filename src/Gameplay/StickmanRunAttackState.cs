/*
 * Ground-attack state: further attacks repeat the ground attack, a jump press starts the first
 * jump, and the animator's finish event decides between run and fall.
 */
using UnityEngine;

namespace Gameplay
{
	public class StickmanRunAttackState : IStickmanState
	{
		StickmanController character;
		Rigidbody2D playerRigid;
		PlayerMovement playerMovement;
		Animator playerAnim;

		public StickmanRunAttackState(StickmanController characterController)
		{
			character = characterController;
			playerRigid = character.rigid2D;
			playerMovement = character.playerMovement;
			playerAnim = character.anim;
		}

		public void Update()
		{
		}

		public void PointerDownSkill(int skill)
		{
			character.UseSkill(skill);
		}

		public void PointerDownJump()
		{
			// Unlike RunState, which zeroes velocity, this toggles isKinematic before adding the
			// jump force.
			playerRigid.isKinematic = true;
			playerRigid.isKinematic = false;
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
			// Leaving the ground this way counts as the first jump, so the fall state allows one
			// more.
			character.jumped1 = true;
			character.jumped2 = false;
			playerAnim.SetTrigger(character.fallClip);
			character.CurrentState = character.fallState;
		}

		public void PointerDownAttack()
		{
			character.Attack();
		}

		public void PointerEndDrag()
		{
		}

		public void ToRunState()
		{
			character.CurrentState = character.runState;
			playerAnim.SetTrigger(character.runClip);
		}

		/// <summary>
		/// Grounded goes to run, airborne and falling goes to fall, and airborne while rising stays
		/// in this state.
		/// </summary>
		public void FinishAttackAnimation()
		{
			if (playerMovement.isGrounded)
			{
				ToRunState();
			}
			else if(playerRigid.velocity.y < 0)
			{
				ToFallState();
			}
		}
	}
}
