/*
 * The attack only fires the throw trigger and waits the cooldown; the spear flies when ThrowSpear
 * is called. ThrowSpear aims from throwPos at a ground point 0.6 left of the player and tilts the
 * spear along that line. A coroutine then moves it until it reaches groundY and plays dust,
 * vibration, camera shake and sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
	public class SpearThrower : BossAttack {
		public Transform transSpear;
		public Transform throwPos;

		public float speed;

		public float groundY = -2.9f;

		public ParticleSystem hitGroundFX;

		public AudioSource asHitGround;

		//Clip
		private int throwClip = Animator.StringToHash ("Throw");

		private Vector3 throwTarget;

		protected override void Awake () {
			base.Awake ();

			// Unparented so the spear and its impact effect keep world positions as the boss
			// moves.
			transSpear.parent = null;
			hitGroundFX.transform.parent = null;
		}

		public override IEnumerator MakeAttack () {
			bossController.isAttacking = true;

			bossController.anim.SetTrigger (throwClip);

			yield return new WaitForSeconds (Random.Range (delayToTheNextAttack.x, delayToTheNextAttack.y));

			bossController.isAttacking = false;
		}

		public void ThrowSpear () {
			// Disabled and its flight stopped first so a spear still in flight is reset before
			// being relaunched.
			transSpear.gameObject.SetActive (false);
			// MakeAttack is started on the BossController, so this stops only a spear flight
			// running on this component.
			StopAllCoroutines ();

			transSpear.position = throwPos.position;
			// The target sits on the ground line, 0.6 to the left of the player.
			throwTarget = new Vector3 (ComponentCacher.Instance.PlayerTrans.position.x - 0.6f, groundY, 0f);

			Vector3 throwLine = new Vector3 (throwTarget.x - transSpear.position.x, throwTarget.y - transSpear.position.y, 0f);

			// The x (pitch) angle of this look rotation is reused below as a negated z rotation,
			// tilting the spear in the XY plane to match the throw slope.
			transSpear.rotation = Quaternion.LookRotation (-throwLine);

			transSpear.eulerAngles = new Vector3 (0, 0, -transSpear.eulerAngles.x);

			transSpear.gameObject.SetActive (true);

			StartCoroutine (DoThrowSpearCoroutine ());
		}

		IEnumerator DoThrowSpearCoroutine () {
			// The loop ends once y reaches groundY; throwTarget lies on groundY, so MoveTowards
			// reaches it.
			while (transSpear.position.y > groundY) {
				transSpear.position = Vector3.MoveTowards (transSpear.position, throwTarget, speed * Time.deltaTime);
				yield return null;
			}

			hitGroundFX.transform.position = new Vector3 (transSpear.position.x, groundY, 0f);
			hitGroundFX.Play ();
			SoundManager.Instance.Vibrate ();
			ComponentCacher.Instance.CamFollow.ShakeOnHit ();

			// The impact sound plays only when sound is on; vibration and shake above do not check
			// it.
			if (SoundManager.Instance.soundOn) {
				asHitGround.Play ();
			}
		}
	}
}
