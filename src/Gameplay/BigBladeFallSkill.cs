/*
 * Runs a timed skill that drops pooled blades in front of the camera at a fixed interval and plays
 * a ground effect and sound where each one lands. Activation starts FallBladeCoroutine, which
 * spawns blades until fallBladeDurationLeft runs out, and each FallBlade calls GenerateDirEffect
 * when it reaches the ground. SilentShoutCallback zeroes that same field to end spawning early.
 * Game-state changes stop the coroutines, and portal entry and rebirth also hide every pooled
 * blade.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
	public class BigBladeFallSkill : CharacterSkill 
	{
		[SerializeField]
		private List<FallBlade> fallBladePool = new List<FallBlade>();
		public float delayFall;

		private float fallBladeDurationLeft;
		public List<Transform> listDirEffect;
		private IEnumerator fallBladeCoroutine;

		public List<AudioSource> asSFXMuaKiem;

		protected override void Awake ()
		{
			base.Awake ();
			this.AddListenerToSkillEvent (this.ActiveFallBlade);
			this.GenerateBlade ();
			this.InitDirEffect ();
			// The event is static, so OnDestroy removes the handler; otherwise the destroyed skill
			// would keep receiving state changes.
			GameStateManager.gameStateChanged += GameStateCallback;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		private void GenerateBlade() 
		{
			// Each pooled blade is given this skill to report landings to, and it is detached from
			// its parent so it moves in world space.
			for (int i = 0; i < this.fallBladePool.Count; i++) {
				this.fallBladePool [i].CacheComponent (this);
			}
		}

		private void InitDirEffect()
		{
			for(int i = 0; i < this.listDirEffect.Count; i++) {
				this.listDirEffect [i].parent = null;
			}
		}

		private void ActiveFallBlade()
		{
			if (this.CheckForValidToUseSkill ()) {
				// The iterator is kept so the LOSE branch can stop this exact coroutine.
				this.fallBladeCoroutine = FallBladeCoroutine ();
				this.StartCoroutine (this.fallBladeCoroutine);
				this.playerInput.IsSkillInUse (true, this.skillNumber);
			}
		}

		private IEnumerator FallBladeCoroutine()
		{
			this.durationSkillManager.MakeDurationEffect (EGameplayItem.CHARACTERSKILL, 
				this.skillSprite, 
				this.duration,
				this.DeactiveSkill);
			
			this.ShowCooldownUI ();

			this.fallBladeDurationLeft = this.duration;
			// One blade is spawned per delayFall seconds: with duration 3 and delayFall 0.5 the
			// loop runs six times, from 3 down to 0. If every pooled blade is already active, that
			// tick spawns nothing.
			while (this.fallBladeDurationLeft > 0) {
				for (int i = 0; i < this.fallBladePool.Count; i++) {
					
					if (!this.fallBladePool[i].gameObject.activeSelf) {
						this.fallBladePool [i].FallDown ();
						break;
					}
				}
				yield return new WaitForSeconds (this.delayFall);
				this.fallBladeDurationLeft -= this.delayFall;
			}
		}

		private void DeactiveSkill()
		{
			this.playerInput.IsSkillInUse (false, this.skillNumber);
			this.stickmanController.ExploseOnEndSkill ();
		}

		private void GameStateCallback(GameState state)
		{
			switch (state) {
			case GameState.COMEINPORTAL:
				this.SuddenInterruptSkill ();
				StartCoroutine (this.DeactiveAllBlade ());
				break;
			case GameState.LOSE:
				if (this.fallBladeCoroutine != null) {
					StopCoroutine (this.fallBladeCoroutine);
				}
				break;
			case GameState.REBORN:
				this.SuddenInterruptSkill ();
				StartCoroutine (this.DeactiveAllBlade ());
				break;
			case GameState.FINISHBOSS:
				this.SuddenInterruptSkill ();
				break;
			default:
				break;
			}
		}

		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();

			playerInput.IsSkillInUse (false, this.skillNumber);
			this.StopAllCoroutines ();
		}

		private IEnumerator DeactiveAllBlade()
		{
			// No yield comes before this loop, so the blades are hidden inside the StartCoroutine
			// call itself, after SuddenInterruptSkill has already stopped all coroutines.
			for (int i = 0; i < this.fallBladePool.Count; i++) {
				this.fallBladePool [i].gameObject.SetActive (false);
			}

			yield return new WaitForFixedUpdate ();
		}

		public void GenerateDirEffect(float x)
		{
			// The sound is attempted even when every effect is busy and none gets placed.
			this.MakeSFXMuaKiem ();
			for (int i = 0; i < this.listDirEffect.Count; i++) {
				if (!this.listDirEffect [i].gameObject.activeSelf) {
					this.listDirEffect [i].position = new Vector3 (x, -2.8f, 0f);
					this.listDirEffect [i].gameObject.SetActive (true);
					return;
				}
			}
		}

		private void MakeSFXMuaKiem()
		{
			if (!SoundManager.Instance.soundOn) {
				return;
			}

			// The first idle source plays, so overlapping landings can sound together up to the
			// list's size; when all are playing, this landing is silent.
			for (int i = 0; i < this.asSFXMuaKiem.Count; i++) {
				if (!this.asSFXMuaKiem[i].isPlaying) {
					this.asSFXMuaKiem [i].Play ();
					break;
				}
			}
		}

		protected override void SilentShoutCallback (float duration)
		{
			if (this.playerInput.IsUsingSpecificSkill (this.skillNumber)) {
				this.durationSkillManager.KillCharacterDurationSkill ();

				this.playerInput.IsSkillInUse (false, this.skillNumber);

				this.fallBladeDurationLeft = 0;
			}
		}
	} 
}
