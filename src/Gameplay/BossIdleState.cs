/*
 * Wander state: each frame moves the boss by moveDirection; once it is within 0.1 of
 * localIdlePosition, it asks the controller for a new random target.
 */
using UnityEngine;

namespace Gameplay {
	public class BossIdleState : IBossState {
		BossController boss;

		[System.NonSerialized]public Vector3 idlePos;

		public BossIdleState(BossController bossController) {
			boss = bossController;
		}

		public void Update () {
			MoveOnIdle ();

			if (RangeToIdlePos() < 0.1f) {
				boss.SetNewIdlePosition ();
			}
		}

		public void ToIdleState () {
		}

		public void ToAccostState () {
		}

		public void ToBackwardState () {
		}

		private float RangeToIdlePos () {
			return Vector3.Distance (boss.localIdlePosition, boss.trans.localPosition);
		}

		public void SetNewIdlePos () {
		}
			
		/// <summary>
		/// moveDirection is the full offset, so each leg takes about 1 / idle seconds whatever its
		/// length; with idle 2, both a 1-unit and a 4-unit leg take about 0.5 s.
		/// </summary>
		private void MoveOnIdle () {
			boss.trans.Translate (boss.moveDirection * boss.moveSpeed.idle * Time.deltaTime);
		}

		public void GotHit () {
			boss.MakeHitClip ();

			boss.bossHealth.MinusHeal ();
		}
	}
}
