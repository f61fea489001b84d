/*
 * Meteor attack: after the summon trigger, starts one fall coroutine per meteor in listMeteor, 0.2
 * to 0.5 s apart, then waits the cooldown. Each index in listMeteor pairs with the same index in
 * listGroundFx and listExploseFx, so those lists need at least as many entries. Awake unparents
 * meteors and effects so they move in world space, apart from the boss. Impact and explosion
 * sounds share one small pool of AudioSources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
	public class MeteorInvoker : BossAttack {

		public float meteorSpeed;

		public float groundY = -2.9f;

		public List<Transform> listMeteor;
		public List<ParticleSystem> listGroundFx;
		public List<ParticleSystem> listExploseFx;
		public List<AudioSource> listExplosionSound;

		private Transform cameraTrans;
		private CamFollow camFollow;

		//Clip
		private int invokeClip = Animator.StringToHash("Meteor");

		protected override void Awake () {
			base.Awake ();

			cameraTrans = ComponentCacher.Instance.CameraTrans;
			camFollow = ComponentCacher.Instance.CamFollow;

			// Unparented so the positions set later are plain world positions, unaffected by the
			// boss's movement.
			for (int a = 0; a < listMeteor.Count; a++) {
				listMeteor [a].parent = null;
			}

			for (int a = 0; a < listGroundFx.Count; a++) {
				listGroundFx [a].transform.parent = null;
			}

			for (int a = 0; a < listExploseFx.Count; a++) {
				listExploseFx [a].transform.parent = null;
			}

		}

		public override IEnumerator MakeAttack () {
			bossController.isAttacking = true;

			bossController.anim.SetTrigger (invokeClip);

			yield return new WaitForSeconds (1.0f);

			int i = 0;
			while (i < listMeteor.Count) {
				StartCoroutine (DoFallMeteor (i));
				yield return new WaitForSeconds (Random.Range (0.2f, 0.5f));
				i++;
			}

			yield return new WaitForSeconds (Random.Range (delayToTheNextAttack.x, delayToTheNextAttack.y));

			bossController.isAttacking = false;
		}

		private IEnumerator DoFallMeteor (int meteorID) {
			// Spawns 5 above the camera and 5 to 30 to its right; with the camera at (0, 0) this
			// could be (12, 5, 0).
			Vector3 beginPoint = new Vector3 (Random.Range (cameraTrans.position.x +5, cameraTrans.position.x +30), cameraTrans.position.y +5, 0f);
		
			// Falls 10 units left down to groundY, e.g. from (12, 5) to (2, -2.9).
			Vector3 endPoint = new Vector3 (beginPoint.x - 10f, groundY, 0f);

			listMeteor [meteorID].position = beginPoint;

			listMeteor [meteorID].gameObject.SetActive (true);

			// Each meteor gets 1 to 3 extra speed.
			float tempSpeed = meteorSpeed + Random.Range (1f, 3f);

			// The loop ends when y reaches groundY, where MoveTowards stops exactly on endPoint.
			while (listMeteor [meteorID].position.y > groundY) {
				listMeteor [meteorID].position = Vector3.MoveTowards (listMeteor [meteorID].position, endPoint, tempSpeed * Time.deltaTime);
				yield return null;
			}

			// A meteor deactivated during its fall skips all impact effects.
			if (listMeteor [meteorID].gameObject.activeSelf) {
				// Ground effects, shake, vibration and sound fire only when the meteor lands no
				// more than 8 units left of the camera.
				if (listMeteor [meteorID].position.x > cameraTrans.position.x - 8f) {
					listGroundFx [meteorID].transform.position = listMeteor [meteorID].position;
					listGroundFx [meteorID].Play ();
					camFollow.ShakeOnHit ();
					SoundManager.Instance.Vibrate ();
					MakeMeteorExplosionSound ();
				}
			}

			listMeteor [meteorID].gameObject.SetActive (false);
		}

		/// <summary>
		/// Plays the explosion effect with the same index at the meteor's current position, plus a
		/// pooled sound.
		/// </summary>
		public void PresentExploseFX (int meteorID) {
			listExploseFx [meteorID].transform.position = listMeteor [meteorID].position;
			listExploseFx [meteorID].Play ();

			MakeMeteorExplosionSound ();
		}

		public void MakeMeteorExplosionSound () {
			if (!SoundManager.Instance.soundOn) {
				return;
			}

			// Uses the first AudioSource not already playing; if all are busy, the sound is
			// dropped.
			for (int a = 0; a < listExplosionSound.Count; a++) {
				if (!listExplosionSound [a].isPlaying) {
					listExplosionSound [a].Play ();
					return;
				}
			}
		}
	}
}
