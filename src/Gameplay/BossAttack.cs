/*
 * Base for boss attacks: subclasses override MakeAttack as a coroutine that
 * BossController.GeneralAttack starts, and Awake caches the transform, the scene's BossController
 * and the Atk trigger hash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
	public class BossAttack : MonoBehaviour {
		public int atkNumber;

		/// <summary>
		/// x and y are the min and max seconds subclasses wait after an attack before clearing
		/// isAttacking.
		/// </summary>
		public Vector2 delayToTheNextAttack = new Vector2(1.5f, 3f);

		protected BossController bossController;
		protected Transform trans;

		protected int atkClip;

		protected Vector3 localPlayerPos;

		protected float currentSpeed;

		protected virtual void Awake () {
			// atkNumber 2 gives the hash of "Atk2", the same value as the controller's atk2Clip.
			atkClip = Animator.StringToHash ("Atk" + atkNumber);

			trans = this.transform;

			bossController = (BossController)FindObjectOfType (typeof(BossController));
		}

		public virtual IEnumerator MakeAttack () {
			yield return null;
		}
	}
}
