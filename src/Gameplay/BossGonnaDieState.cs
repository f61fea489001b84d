/*
 * Pre-death state: each frame moves the boss toward local (3, 0, z) at accost speed. Hits call
 * HitBySwipe and play the hit clip instead of MinusHeal.
 */
using UnityEngine;

namespace Gameplay {
	public class BossGonnaDieState : IBossState {
		BossController boss;

		public BossGonnaDieState (BossController bossController) {
			boss = bossController;
		}

		public void Update () {
			MoveOnGonnaDie ();
		}

		public void ToIdleState () {
		}

		public void ToAccostState () {
		}

		public void ToBackwardState () {

		}

		public void GotHit () {
			boss.bossHealth.HitBySwipe ();
			boss.MakeHitClip ();
		}

		public void MoveOnGonnaDie () {
			boss.trans.localPosition = Vector3.MoveTowards (boss.trans.localPosition, new Vector3 (3, 0, boss.trans.localPosition.z), boss.moveSpeed.accost * Time.deltaTime);

			// Exact equality works because MoveTowards lands exactly on the target. DeplayExplose
			// disables the controller on its first step, so this runs once.
			if (boss.trans.localPosition.x == 3) {
				boss.StartCoroutine (boss.DeplayExplose ());
			}
		}
	}
}
