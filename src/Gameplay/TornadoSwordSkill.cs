/*
 * Runs a timed tornado. While it lasts, the character cannot be hit, base attacks are locked, game
 * speed is raised by speedUpFactor, the activeTornado event fires and the dynamicWeapon collider
 * flickers. The exit paths each undo this through their own mix of calls: DeactiveSkill (handed to
 * the duration manager), SilentShoutCallback, SuddenInterruptSkill on portal entry or rebirth, and
 * the boss-finish branch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Gameplay
{
	public class TornadoSwordSkill : CharacterSkill
	{
		[SerializeField]private float speedUpFactor = 1.5f;
		public PlayerHealth playerHealth;
		public GameObject characterModel;
		private GameStateManager gameStateManager;

		private AudioSource audioSource;

		public UnityEvent activeTornado;
		public UnityEvent deActiveTornado;

		public BoxCollider2D dynamicWeapon;

		protected override void Awake()
		{
			base.Awake();
			this.audioSource = this.GetComponent<AudioSource> ();


			this.gameStateManager = ComponentCacher.Instance.GameStateManager;
			GameStateManager.gameStateChanged += GameStateCallback;
			this.AddListenerToSkillEvent (this.InvokeTornado);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}



		private void InvokeTornado()
		{
			if (this.CheckForValidToUseSkill ()) {
				this.playerInput.IsSkillInUse (true, this.skillNumber);
				this.StartCoroutine (TornadoCoroutine ());
			}
		}

		private IEnumerator TornadoCoroutine()
		{
			this.playerHealth.MakeCharacterCanBeHit (false);
			ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack (true);
			this.activeTornado.Invoke ();
			// activeTornado runs first because MakeDynamicAttack checks the weapon object's
			// activeInHierarchy as soon as it starts; if the object is inactive then, the loop
			// never runs.
			StartCoroutine (this.MakeDynamicAttack());
			if (SoundManager.Instance.soundOn) {
				this.audioSource.Play ();
			}
			this.gameStateManager.InvokeSpeedyEvent (this.speedUpFactor, false);
			this.ShowCooldownUI ();
			this.durationSkillManager.MakeDurationEffect (EGameplayItem.CHARACTERSKILL, 
				this.skillSprite, 
				this.duration, 
				this.DeactiveSkill);

			var tornadoDuration = this.duration;
			// The loop only rerolls BladeNumber to 3 or 4 every half second; with duration 3 that
			// makes six rolls.
			while (tornadoDuration > 0) {
				StickmanController.BladeNumber = Random.Range (3, 5);
				tornadoDuration -= 0.5f;
				yield return new WaitForSeconds(0.5f);
			}
		}

		private void DeactiveSkill()
		{
			this.playerInput.IsSkillInUse (false, this.skillNumber);
			this.stickmanController.ExploseOnEndSkill ();
			this.StopTheTornado ();
			this.audioSource.Stop ();

			ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack (false);
		}

		private void StopTheTornado()
		{
			this.deActiveTornado.Invoke ();
			this.playerHealth.MakeCharacterCanBeHit (true);
			// Called with 1 in place of the speedUpFactor used at activation.
			this.gameStateManager.InvokeSpeedyEvent (1f, false);
		}





		#region Event

		private void GameStateCallback(GameState state)
		{
			switch (state) {
			case GameState.COMEINPORTAL:
				this.SuddenInterruptSkill ();
				break;
			case GameState.REBORN:
				this.SuddenInterruptSkill ();
				break;
			case GameState.FINISHBOSS:
				// Boss finish does the full cleanup inline, including the speed reset, instead of
				// calling SuddenInterruptSkill.
				this.StopAllCoroutines ();
				this.deActiveTornado.Invoke ();
				this.audioSource.Stop ();
				this.playerInput.IsSkillInUse (false, this.skillNumber);
				this.gameStateManager.InvokeSpeedyEvent (1f, false);
				this.playerHealth.MakeCharacterCanBeHit (true);
				ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack (false);
				break;
			default:
				break;
			}
		}

		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();

			this.StopAllCoroutines ();

			this.playerHealth.MakeCharacterCanBeHit (true);
			ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack (false);

			this.deActiveTornado.Invoke ();
			this.audioSource.Stop ();
			playerInput.IsSkillInUse (false, this.skillNumber);
		}

		#endregion

		private IEnumerator MakeDynamicAttack()
		{
			// Each on-phase and off-phase lasts 0.15 s. The loop exits only when the object is
			// found inactive after an off-phase, which leaves the collider disabled.
			while (this.dynamicWeapon.gameObject.activeInHierarchy) {
				this.dynamicWeapon.enabled = true;
				yield return new WaitForSeconds(0.15f);
				this.dynamicWeapon.enabled = false;
				yield return new WaitForSeconds(0.15f);
			}
		}

		protected override void SilentShoutCallback (float duration)
		{
			// Acts only when this skill is the one in use, then repeats DeactiveSkill's cleanup
			// except ExploseOnEndSkill.
			if (this.playerInput.IsUsingSpecificSkill (this.skillNumber)) {
				this.durationSkillManager.KillCharacterDurationSkill ();

				this.playerInput.IsSkillInUse (false, this.skillNumber);
				this.StopTheTornado ();
				this.audioSource.Stop ();
				ComponentCacher.Instance.PlayerBaseAttack.LockBaseAttack (false);
			}
		}
	} 
}
