/*
 * Death state: it ignores all input and, once the body is on the ground, stops movement and opens
 * the SAVEME canvas.
 */
using UnityEngine;

namespace Gameplay
{
	public class StickmanDieState : IStickmanState
	{
		StickmanController character;

		public StickmanDieState(StickmanController stickmanController)
		{
			character = stickmanController;
		}
		public void Update()
		{
			
			// Checked every frame until the body first reports ground.
			if (character.playerMovement.isGrounded)
			{
				HitGroundOnDie();
			}
		}

		public void OnTriggerEnter2D(Collider2D col)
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

		void HitGroundOnDie()
		{
			character.playerMovement.enabled = false;
			// Clearing the flag after disabling movement makes the next Update's ground check
			// fail, so the canvas is not opened again.
			character.playerMovement.isGrounded = false;
			character.canvasController.InvokeSpecifyCanvas(EGameplayCanvas.SAVEME);
		}

		public void ToRunState()
		{
		
		}

        public void FinishAttackAnimation()
        {

        }
    }
}
