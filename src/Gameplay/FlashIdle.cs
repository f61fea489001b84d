/*
 * Teleport: stops the state machine, disables the collider and fades out, then hides the boss far
 * below for disappearTime. It reappears at a random point in the idle area and fades in. After
 * that it restores the collider and idle wandering, then waits the cooldown.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay {
	public class FlashIdle : BossAttack {
		public BoxCollider2D box2D;

		public float fadeTime = 0.1f;
		public float disappearTime = 0.5f;

		//Clip
		private int fadeInClip = Animator.StringToHash("Fade In");
		private int fadeOutClip = Animator.StringToHash("Fade Out");

		protected override void Awake () {
			base.Awake ();

		}

		public override IEnumerator MakeAttack () {
			bossController.isAttacking = true;//On Attack

			//Stop moving
			bossController.currentState = bossController.noneState;

			//Disable Boss
			box2D.enabled = false;

			//Animation
			bossController.anim.SetTrigger (fadeOutClip);

			yield return new WaitForSeconds (fadeTime);

			//Hide boss
			trans.localPosition = new Vector3 (0f, -30f, 10);
			yield return new WaitForSeconds (disappearTime);

			//Change Position and make boss appear
			trans.localPosition = new Vector3 (Random.Range (bossController.idleXArea.x, bossController.idleXArea.y),
			                                   Random.Range (bossController.idleYArea.x, bossController.idleYArea.y), 10f);//Change Position		
		
			bossController.anim.SetTrigger (fadeInClip);//Make it Appear

			yield return new WaitForSeconds (fadeTime);

			box2D.enabled = true;

			// A fresh target is needed because moveDirection is an offset from the old position
			// and would be wrong from the new spot.
			bossController.SetNewIdlePosition ();
			bossController.currentState = bossController.idleState;

			yield return new WaitForSeconds (Random.Range (delayToTheNextAttack.x, delayToTheNextAttack.y));

			bossController.isAttacking = false;//Off Attack
		}
	}
}
