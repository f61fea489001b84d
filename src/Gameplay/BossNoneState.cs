/*
 * Holding state used while an attack moves the boss itself: nothing moves per frame, but hits
 * still call MinusHeal and play the hit clip.
 */
using UnityEngine;

namespace Gameplay {
	public class BossNoneState : IBossState {
		BossController boss;

		public BossNoneState(BossController bossController) {
			boss = bossController;
		}

		public void Update () {

		}

		public void ToIdleState () {

		}

		public void ToAccostState () {

		}

		public void ToBackwardState () {

		}

		public void GotHit () {
			boss.bossHealth.MinusHeal ();

			boss.MakeHitClip ();
		}
	}
}
