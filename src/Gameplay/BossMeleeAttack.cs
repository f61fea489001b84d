/*
 * Melee attack: freezes the state machine in noneState, then moves the boss itself toward a point
 * offset from the player and fires the attack trigger on arrival. After delayToIdle it returns to
 * idle with a fresh wander target, then waits the cooldown before clearing isAttacking.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay {
	public class BossMeleeAttack : BossAttack {
		public Vector2 offsetMelee = new Vector2(-2f, 0f);

		public float delayToIdle = 2f;

		public float maxChaseDistance = 3f;

		protected override void Awake () {
			base.Awake ();
		}

		public override IEnumerator MakeAttack () {
			bossController.isAttacking = true;

			//Stop moving bt set State None
			bossController.currentState = bossController.noneState;

			// World positions minus the camera position give a camera-local target, e.g. player x
			// 10, offset -2, camera x 8 gives local x 0; z stays the boss's own.
			localPlayerPos = new Vector3 (bossController.playerTrans.position.x + offsetMelee.x - bossController.transCam.position.x,
			                              bossController.playerTrans.position.y + offsetMelee.y - bossController.transCam.position.y,
			                              trans.localPosition.z);
		
			// Exact comparison ends the loop because MoveTowards lands on the target exactly once
			// it is within one step.
			while (trans.localPosition != localPlayerPos) {
				trans.localPosition = Vector3.MoveTowards (trans.localPosition, localPlayerPos, bossController.moveSpeed.accost * Time.deltaTime);
				yield return null;

				// The target is refreshed only once the boss is more than maxChaseDistance from it
				// in x and y, and only the refreshed y is clamped to -2.5 to 1.5.
				if (Vector3.Magnitude(new Vector3 (trans.localPosition.x - localPlayerPos.x,
				                                        trans.localPosition.y - localPlayerPos.y, 0f)) > maxChaseDistance) {

					localPlayerPos = new Vector3 (bossController.playerTrans.position.x + offsetMelee.x - bossController.transCam.position.x,
					                              Mathf.Clamp(bossController.playerTrans.position.y + offsetMelee.y - bossController.transCam.position.y, -2.5f, 1.5f),
					                              trans.localPosition.z);
				}
			}

			bossController.anim.SetTrigger (atkClip);

			yield return new WaitForSeconds (delayToIdle);

			bossController.SetNewIdlePosition ();
			bossController.currentState = bossController.idleState;

			yield return new WaitForSeconds (Random.Range (delayToTheNextAttack.x, delayToTheNextAttack.y));

			bossController.isAttacking = false;
		}
	}
}
