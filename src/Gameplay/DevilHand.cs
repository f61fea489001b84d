/*
 * Plays the summon trigger, activates devilHand one second later, then waits the cooldown before
 * clearing isAttacking.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay {
	public class DevilHand : BossAttack {
		public GameObject devilHand;

		//Clip
		private int devilHandInvokeClip = Animator.StringToHash ("Devil Hand");

		protected override void Awake () {
			base.Awake ();
			// Parented to the camera at local (-3.5, -2.7, 10), so it moves with the camera at a
			// fixed offset.
			devilHand.transform.parent = ComponentCacher.Instance.CameraTrans;
			devilHand.transform.localPosition = new Vector3 (-3.5f, -2.7f, 10f);
		}

		public override IEnumerator MakeAttack () {
			bossController.isAttacking = true;

			bossController.anim.SetTrigger (devilHandInvokeClip);

			yield return new WaitForSeconds (1.0f);

			devilHand.SetActive (true);

			yield return new WaitForSeconds (Random.Range (delayToTheNextAttack.x, delayToTheNextAttack.y));

			bossController.isAttacking = false;
		}
	}
}
