using UnityEngine;
using System.Collections;

namespace Gameplay {
	/// <summary>
	/// Raises a timed shield after hitToActiveShield hits that land within one second of each
	/// other.
	/// </summary>
	public class MagicShield : MonoBehaviour {
		public BossController bossController;

		[SerializeField]private int hitCounter;
		private float timeCounter;

		[SerializeField]private int hitToActiveShield = 5;
		[SerializeField]private float shieldDuration = 3f;

		private bool isActivatingShield;

		public Animator shield;

		//Clip
		private int shieldCloseClip = Animator.StringToHash("Shield Close");

		/// <summary>
		/// Runs only while a hit streak is open; a second without a new hit resets the streak and
		/// turns itself off.
		/// </summary>
		private void Update () {
			timeCounter += Time.deltaTime;

			//If the boss is safe after attacked multiple times, reset hit counter
			if (timeCounter > 1) {
				hitCounter = 0;
				this.enabled = false;
			}
		}

		public void BeHit () {
			hitCounter++;

			if (hitCounter >= hitToActiveShield) {
				// Extra hits while the shield is up neither restart it nor count.
				if(!isActivatingShield) {
					isActivatingShield = true;
					StartCoroutine (DoActivateCoroutine ());
					hitCounter = 0;
					this.enabled = false;
				}
			}
			else {
				timeCounter = 0;
				this.enabled = true;
			}
		}

		IEnumerator DoActivateCoroutine () {
			shield.gameObject.SetActive (true);

			//Boss can be hit no more because of shield
			bossController.SetBossCanBeHit(false);

			// Shield stays up for 2 seconds plus shieldDuration, 5 seconds with the default.
			yield return new WaitForSeconds (2);

			yield return new WaitForSeconds (shieldDuration);

			isActivatingShield = false;

			shield.SetTrigger (shieldCloseClip);

			//Boss can be damaged by Playeer hit
			bossController.SetBossCanBeHit(true);
		}
	}
}
