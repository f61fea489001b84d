/*
 * Fires the attack trigger a random number of times, delayEachAttack seconds apart, without
 * touching the boss state, then waits the cooldown before clearing isAttacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
	public class BossRangeAttack : BossAttack {
		public int attackTimeMin = 1;
		public int attackTimeMax = 2;
		public float delayEachAttack = 1f;

		protected override void Awake () {
			base.Awake ();
		}

		public override IEnumerator MakeAttack () {
			bossController.isAttacking = true;

			// Integer Range excludes the max, hence the + 1: min 1 and max 2 give one or two
			// shots.
			int attackTime = Random.Range (attackTimeMin, attackTimeMax + 1);
			while (attackTime > 0) {
				bossController.anim.SetTrigger (atkClip);

				attackTime--;

				yield return new WaitForSeconds (delayEachAttack);
			}

			yield return new WaitForSeconds (Random.Range (delayToTheNextAttack.x, delayToTheNextAttack.y));

			bossController.isAttacking = false;
		}
	}
}
