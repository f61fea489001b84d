/*
 * Final state: no movement, transitions or hit handling. MoveOnDie steps the boss toward local (5,
 * 0, z), at most accost speed times frame time per call.
 */
using UnityEngine;

namespace Gameplay {
	public class BossDieState : IBossState {
		BossController boss;

		public BossDieState(BossController bossController) {
			boss = bossController;
		}

		public void Update () {
		}

		public void ToAccostState () {

		}

		public void ToBackwardState () {

		}

		public void ToIdleState () {

		}

		public void GotHit () {
		}

		public void MoveOnDie () {
			boss.trans.localPosition = Vector3.MoveTowards (boss.trans.localPosition, new Vector3 (5, 0, boss.trans.localPosition.z), boss.moveSpeed.accost * Time.deltaTime);
		}
	}
}
