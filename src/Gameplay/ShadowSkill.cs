/*
 * Runs a timed skill that, every half second, sends pooled shadow clones at living enemies just
 * ahead of the character. ShadowBattleCoroutine starts one InvokeTheShadow wave per tick until
 * durationLeft runs out, and each wave gives the first idle clone to each qualifying enemy.
 * SilentShoutCallback zeroes durationLeft to end the waves. Portal, rebirth and boss-finish states
 * stop every coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay
{
	public class ShadowSkill : CharacterSkill 
	{
		[SerializeField]
		private List<TheShadowController> shadowList = new List<TheShadowController>();
		public Transform characterTrans;
		public PlayerHealth playerHealth;
		private StuffGenerator stuffGenerator;
		public GameObject shadowClone;
		private float durationLeft;

		protected override void Awake ()
		{
			base.Awake ();
			this.stuffGenerator = ComponentCacher.Instance.StuffGenerater;
			GameStateManager.gameStateChanged += GameStateCallback;
			this.GenerateShadowList ();
			this.AddListenerToSkillEvent (this.StartTheShadowBattle);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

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
				this.SuddenInterruptSkill ();
				break;
			default:
				break;
			}
		}

		private void GenerateShadowList()
		{
			// Five clones are appended to the serialized list, so any entries set in the inspector
			// stay in the pool too.
			for (int i = 0; i < 5; i++) {
				var shadow = Instantiate (this.shadowClone).GetComponent<TheShadowController> ();
				this.shadowList.Add (shadow);
				shadow.CacheComponent ();
			}
		}

		private void StartTheShadowBattle()
		{
			if (this.CheckForValidToUseSkill ()) {
				this.StartCoroutine (this.ShadowBattleCoroutine ());
				this.playerInput.IsSkillInUse (true, this.skillNumber);
			}
		}

		private IEnumerator ShadowBattleCoroutine()
		{
			this.ShowCooldownUI ();
			this.durationSkillManager.MakeDurationEffect (EGameplayItem.CHARACTERSKILL, 
				this.skillSprite, 
				this.duration,
				this.DeactiveSkill);

			this.durationLeft = this.duration;
			while (this.durationLeft > 0) {
				// Waves are started but not awaited, so a long wave can overlap the next; a
				// duration of 3 gives six waves.
				this.StartCoroutine (this.InvokeTheShadow ());
				this.durationLeft -= 0.5f;
				yield return new WaitForSeconds (0.5f);
			}
		}

		private void DeactiveSkill()
		{
			this.playerInput.IsSkillInUse (false, this.skillNumber);
			this.stickmanController.ExploseOnEndSkill ();
		}

		private IEnumerator InvokeTheShadow()
		{
			for (int i = 0; i < this.stuffGenerator.aliveEnemy.Count; i++) {
				// Only enemies up to 9 units ahead of the character qualify. If aliveEnemy changes
				// during the yields, the index loop may skip or repeat an enemy.
				if (this.stuffGenerator.aliveEnemy [i].position.x < this.characterTrans.position.x + 9f
					&& this.stuffGenerator.aliveEnemy [i].position.x > this.characterTrans.position.x) {
					// When every clone is busy the enemy gets none, but the wait below still
					// happens.
					for (int j = 0; j < this.shadowList.Count; j++) {
						if (!this.shadowList[j].gameObject.activeInHierarchy) {
							this.shadowList [j].ShadowAttack (this.stuffGenerator.aliveEnemy [i]);
							break;
						}
					}
					// The wait follows only qualifying enemies, so a wave over three of them lasts
					// roughly 0.3 to 0.6 s.
					yield return new WaitForSeconds (Random.Range (0.1f, 0.2f));
				}
			}
		}

		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();

			this.StopAllCoroutines ();

			playerInput.IsSkillInUse (false, this.skillNumber);
		}

		protected override void SilentShoutCallback (float duration)
		{
			if (this.playerInput.IsUsingSpecificSkill (this.skillNumber)) {
				this.durationSkillManager.KillCharacterDurationSkill ();

				this.playerInput.IsSkillInUse (false, this.skillNumber);

				// Zeroing the counter ends the loop after its current wait rather than stopping
				// the coroutine.
				this.durationLeft = 0;
			}
		}
	} 
}
