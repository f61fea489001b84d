/*
 * State object for a BossController that neither moves the boss nor changes state; a hit plays the
 * hit clip, then calls MinusHeal on the boss health.
 */
using UnityEngine;

namespace Gameplay {
	public class BossBackwardState : IBossState {
		BossController boss;

		public BossBackwardState (BossController bossController) {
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
			boss.MakeHitClip ();

			boss.bossHealth.MinusHeal ();
		}
	}
}
