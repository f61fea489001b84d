/*
 * Turns the character's normal attacks into fired blades for a timed period. Activation disables
 * weaponBox2D, adds fireBladeEvent to animModelStickEvent's makeDamageEvents and overrides the
 * base attack cooldown. Each FireBlade then launches an idle blade from the pool matching
 * StickmanController.BladeNumber and moves it right until it is 10 units past the camera.
 * DeactiveSkill, SuddenInterruptSkill and SilentShoutCallback undo the swap and call GetSkillData
 * on the base attack.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay
{
	public class WindBladeSkill : CharacterSkill
	{
		[SerializeField, Header("Override Attack Cooldown")]private float overrideBaseAttackCooldown = 0.2f;

		public float bladeSpeed;

		private Transform transformStickman;
		public BoxCollider2D weaponBox2D;
		public AnimationEventTrigger animModelStickEvent;

		private Transform transCam;

		[SerializeField]
		private List<Transform> blade1Pool;
		[SerializeField]
		private List<Transform> blade2Pool;

		public UnityEvent fireBladeEvent;

		protected override void Awake()
		{
			base.Awake();

			// Reads stickmanController, so it must be non-null once base.Awake has returned.
			this.GetComponents();

			this.AddListenerToSkillEvent (this.ActiveWindBlade);
			this.fireBladeEvent.AddListener (this.FireBlade);

			this.GenerateBullet ();

			GameStateManager.gameStateChanged += this.GameStateCallback;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= this.GameStateCallback;
		}

		private void GetComponents()
		{
			this.transformStickman = this.stickmanController.transform;
			// The main camera is cached once here, and HorizontalMoveBlade measures against it.
			this.transCam = Camera.main.transform;
		}



		private void GenerateBullet()
		{
			for (int i = 0; i < this.blade1Pool.Count; i++) {
				// Detached so launched blades travel in world space instead of following the
				// character.
				this.blade1Pool [i].parent = null;
			}

			for (int i = 0; i < this.blade2Pool.Count; i++) {
				this.blade2Pool [i].parent = null;
			}
		}




		private void ActiveWindBlade()
		{
			if (this.CheckForValidToUseSkill ()) {
				this.WindBladeCoroutine ();
				this.playerInput.IsSkillInUse (true, this.skillNumber);
			}
		}
			
		private void WindBladeCoroutine()
		{
			this.InactiveNornalAttackEvent ();
			ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown (this.overrideBaseAttackCooldown);

			this.durationSkillManager.MakeDurationEffect (EGameplayItem.CHARACTERSKILL, 
				this.skillSprite, 
				this.duration,
				this.DeactiveSkill);
			this.ShowCooldownUI ();
		}

		private void DeactiveSkill()
		{
			this.playerInput.IsSkillInUse (false, this.skillNumber);
			this.stickmanController.ExploseOnEndSkill ();

			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();

			this.ReactiveNormalAttackEvent ();
		}

		private void GameStateCallback(GameState state)
		{
			switch (state) {
			case GameState.COMEINPORTAL:
				this.SuddenInterruptSkill ();
				// SuddenInterruptSkill stops all coroutines first, which halts blades in flight
				// while they are still active. DeactiveAllBlade has to start afterward, or its
				// second half would be stopped too.
				StartCoroutine (this.DeactiveAllBlade());
				break;
			case GameState.FINISHBOSS:
				this.SuddenInterruptSkill ();
				StartCoroutine (this.DeactiveAllBlade());
				break;
			case GameState.REBORN:
				this.SuddenInterruptSkill ();
				StartCoroutine (this.DeactiveAllBlade());
				break;
			default:
				break;
			}
		}
			
		private void InactiveNornalAttackEvent()
		{
			this.weaponBox2D.enabled = false;
			this.animModelStickEvent.makeDamageEvents.Add(this.fireBladeEvent);
		}

		private void ReactiveNormalAttackEvent()
		{
			this.weaponBox2D.enabled = true;
			this.animModelStickEvent.makeDamageEvents.Remove(this.fireBladeEvent);
		}

		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();

			this.StopAllCoroutines ();

			this.ReactiveNormalAttackEvent ();

			playerInput.IsSkillInUse (false, this.skillNumber);
			ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();
		}

		private IEnumerator DeactiveAllBlade()
		{
			for (int i = 0; i < this.blade1Pool.Count; i++) {
				this.blade1Pool [i].gameObject.SetActive (false);
			}

			// blade1Pool is hidden immediately inside StartCoroutine, while blade2Pool is hidden
			// only after the next fixed update.
			yield return new WaitForFixedUpdate ();

			for (int i = 0; i < this.blade2Pool.Count; i++) {
				this.blade2Pool [i].gameObject.SetActive (false);
			}
		}

		public void FireBlade()
		{
			// BladeNumber 1 and 2 pick a pool; 3 and 4, which Flash and TornadoSwordSkill set,
			// match no case and fire nothing.
			switch (StickmanController.BladeNumber) {
			case 1:
				for (int i = 0; i < this.blade1Pool.Count; i++) {
					// The first idle blade is launched from 1 unit right of and above the
					// stickman; if the pool is exhausted, no blade fires.
					if (!this.blade1Pool [i].gameObject.activeSelf) {
						this.blade1Pool [i].position = new Vector3 (this.transformStickman.position.x + 1f,
							this.transformStickman.position.y + 1f,
							0f);
						this.blade1Pool [i].gameObject.SetActive (true);
						this.StartCoroutine (this.HorizontalMoveBlade (this.blade1Pool [i]));
						break;
					}
				}
				break;
			case 2:
				for (int i = 0; i < this.blade2Pool.Count; i++) {
					if (!this.blade2Pool [i].gameObject.activeSelf) {
						this.blade2Pool [i].position = new Vector3 (this.transformStickman.position.x + 1f,
							this.transformStickman.position.y + 1f,
							0f);
						this.blade2Pool [i].gameObject.SetActive (true);
						this.StartCoroutine (this.HorizontalMoveBlade (this.blade2Pool [i]));
						break;
					}
				}
				break;
			default:
				break;
			}
		}

		private IEnumerator HorizontalMoveBlade(Transform blade)
		{
			// Translate uses the blade's local axes, so its direction follows its rotation. The
			// stop test reads the camera's live position, so a camera moving right lengthens the
			// flight.
			while (blade.position.x < this.transCam.position.x + 10) {
				blade.Translate (Vector3.right * this.bladeSpeed * Time.deltaTime);
				yield return null;
			}
			blade.gameObject.SetActive (false);
		}

		protected override void SilentShoutCallback (float duration)
		{
			if (this.playerInput.IsUsingSpecificSkill (this.skillNumber)) {
				this.durationSkillManager.KillCharacterDurationSkill ();

				this.playerInput.IsSkillInUse (false, this.skillNumber);

				// GetSkillData is called on every exit path, after the cooldown override applied
				// at activation.
				ComponentCacher.Instance.PlayerBaseAttack.GetSkillData ();
				this.ReactiveNormalAttackEvent ();
			}
		}
	} 
}
