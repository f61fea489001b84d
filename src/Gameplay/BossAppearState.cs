/*
 * Entry state that Appear sets: each frame it slides the boss left at appear speed until local x
 * drops below 5, then switches to idle with a new wander target and fires the appear trigger.
 */
using UnityEngine;

namespace Gameplay {
	public class BossAppearState : IBossState {
		BossController boss;

		public BossAppearState (BossController bossController) {
			boss = bossController;
		}

		public void Update () {
			MoveOnAppear ();
		}

		public void ToIdleState () {
			boss.currentState = boss.idleState;

			boss.SetNewIdlePosition ();
		}

		public void ToAccostState () {
			
		}

		public void ToBackwardState () {
			
		}

		private void MoveOnAppear () {
			boss.trans.Translate (Vector3.left * boss.moveSpeed.appear * Time.deltaTime);

			if (boss.trans.localPosition.x < 5) {
				ToIdleState ();

				boss.anim.SetTrigger (boss.appearClip);
			}
		}

		public void GotHit () {
		}
	}
}
