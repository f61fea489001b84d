/*
 * Shout attack: after the shout trigger and 2 s, shows the tune effect and fires four tune bullets
 * 1.5 s apart, then hides it and waits the cooldown. MakePlayerSilent raises the static
 * silentShout event and runs a timed coroutine that shows the silence effect and flags skill 4 as
 * in use on PlayerInput. DoStopSilentCoroutine hides both effects, clears that flag and stops the
 * timer at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
	public class SilentShout : BossAttack {
		public delegate void Silent (float duration);

		/// <summary>
		/// Static, so subscribers need no reference to this component; it is raised only from
		/// MakePlayerSilent, with silentDuration.
		/// </summary>
		public static event Silent silentShout;

		public GameObject silentEffect;
		public GameObject tuneEffect;

		public float tuneBulletSpeed;
		public float silentDuration;

		public List<Transform> transTuneBullet;

		//Component
		private PlayerInput playerInput;

		/// <summary>
		/// Holds the running silence coroutine so a repeat call can stop it before starting a new
		/// one.
		/// </summary>
		private IEnumerator silentCoroutine;

		//Clip
		private int shoutClip = Animator.StringToHash ("Shout");

		protected override void Awake () {
			base.Awake ();
			// The silence effect is parented to the player at local (0.5, 1.5, 0), so it follows
			// them.
			silentEffect.transform.parent = ComponentCacher.Instance.PlayerTrans;
			silentEffect.transform.localPosition = new Vector3 (0.5f, 1.5f, 0f);

			for (int a = 0; a < transTuneBullet.Count; a++) {
				// Bullets are parented to the camera, so FireATune moves them in camera-local
				// space.
				transTuneBullet [a].parent = ComponentCacher.Instance.CameraTrans;
			}

			playerInput = ComponentCacher.Instance.PlayerInput;
		}

		public override IEnumerator MakeAttack () {
			bossController.isAttacking = true;

			//Scream Animation
			bossController.anim.SetTrigger (shoutClip);

			yield return new WaitForSeconds (2);

			tuneEffect.SetActive (true);//Shout Tune

			for (int a = 0; a < 4; a++) {
				// The modulo reuses bullets round-robin: with two bullets the four shots use 0, 1,
				// 0, 1, which restarts a bullet from the tune effect.
				StartCoroutine (FireATune (a % transTuneBullet.Count));
				yield return new WaitForSeconds (1.5f);
			}

			tuneEffect.SetActive (false);

			yield return new WaitForSeconds (Random.Range (delayToTheNextAttack.x, delayToTheNextAttack.y));

			bossController.isAttacking = false;
		}

		public void MakePlayerSilent () {
			if (silentShout != null) {
				silentShout (silentDuration);
			} 

			// Stopping first means a second silence restarts the full silentDuration instead of
			// stacking timers.
			if (silentCoroutine != null) {
				StopCoroutine (silentCoroutine);
			}
			silentCoroutine = PresentSilentEffect ();
			StartCoroutine (silentCoroutine);
		}

		IEnumerator PresentSilentEffect () {
			silentEffect.SetActive (true);
			yield return null;

			playerInput.IsSkillInUse (true, 4);
			yield return new WaitForSeconds (silentDuration);

			silentEffect.SetActive (false);
			playerInput.IsSkillInUse (false, 4);
		}

		private IEnumerator FireATune (int tuneID) {
			// Starts at the tune effect's world position, then moves toward camera-local x -11 at
			// a random y from -6 to 1.5.
			transTuneBullet [tuneID].position = tuneEffect.transform.position;

			transTuneBullet [tuneID].gameObject.SetActive (true);

			Vector3 direction = new Vector3 (-11f, Random.Range (-6f, 1.5f), transTuneBullet [tuneID].localPosition.z);

			// The loop ends once local x reaches -11, where MoveTowards lands exactly on the
			// target.
			while (transTuneBullet [tuneID].localPosition.x > -11f) {
				transTuneBullet [tuneID].localPosition = Vector3.MoveTowards (transTuneBullet [tuneID].localPosition, direction, tuneBulletSpeed * Time.deltaTime);
				yield return null;
			}

			transTuneBullet [tuneID].gameObject.SetActive (false);
		}

		public void DoStopSilentCoroutine () {
			tuneEffect.SetActive (false);
			silentEffect.SetActive (false);
			playerInput.IsSkillInUse (false, 4);
			if (silentCoroutine != null) {
				StopCoroutine (silentCoroutine);
			}

		}
	}
}
