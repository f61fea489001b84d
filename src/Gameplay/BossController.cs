/*
 * Drives one boss through swappable IBossState objects: Update forwards to currentState, and both
 * the state objects and the attack coroutines assign currentState directly. Appear and Update rely
 * on trans, transCam and the state instances that CacheComponent assigns. StartBattle starts
 * GeneralAttack, which starts the attached BossAttack coroutines one at a time, gated by
 * isAttacking and isPlayerAlive. Death runs from GonnaDieState through DeplayExplose and the die
 * trigger to ExplosionOnDie, which an animation calls. A static game state event keeps
 * isPlayerAlive current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
	public class BossController : MonoBehaviour {
		public int bossID;

		//Boss State
		public IBossState currentState;

		public BossAccostState accostState;
		public BossBackwardState backwardState;
		public BossAppearState appearState;
		public BossIdleState idleState;
		public BossNoneState noneState;
		public BossDieState dieState;
		public BossGonnaDieState gonnaDieState;

		//Boss Attack
		public List<BossAttack> bossAttack;
		/// <summary>
		/// When true GeneralAttack picks a random attack each round; otherwise it cycles bossAttack
		/// in list order.
		/// </summary>
		public bool randomBehavior;

		[HideInInspector] public Transform trans;

		/// <summary>
		/// Set by GameState.START and cleared by GameState.LOSE in GameStateCallback; GeneralAttack
		/// waits while it is false.
		/// </summary>
		[HideInInspector] public bool isPlayerAlive = true;
		/// <summary>
		/// Each attack sets this true on its first step and false after its cooldown; GeneralAttack
		/// starts the next attack only when it is false.
		/// </summary>
		[HideInInspector] public bool isAttacking;

		//Boss Movement
		public BossSpeed moveSpeed;

		/// <summary>
		/// x and y are the min and max of the local x range that SetNewIdlePosition and FlashIdle
		/// pick from; idleYArea does the same for y.
		/// </summary>
		public Vector2 idleXArea;
		public Vector2 idleYArea;

		/// <summary>
		/// Camera-local target, since Appear parents the boss to the camera.
		/// </summary>
		[HideInInspector] public Vector3 localIdlePosition;
		/// <summary>
		/// Not normalized: it is the whole offset to the target, so idle speed scales with that
		/// distance.
		/// </summary>
		[HideInInspector] public Vector3 moveDirection;

		//Component
		[HideInInspector] public BossHealth bossHealth;
		[HideInInspector] public Animator anim;

		[HideInInspector] public Transform playerTrans;
		[HideInInspector] public Transform transCam;

		private GameStateManager gameStateManager;

		//Clip
		[HideInInspector]public int idleClip = Animator.StringToHash ("Idle");
		[HideInInspector]public int atk1Clip = Animator.StringToHash ("Atk1");
		[HideInInspector]public int atk2Clip = Animator.StringToHash ("Atk2");
		[HideInInspector]public int atk3Clip = Animator.StringToHash ("Atk3");
		[HideInInspector]public int dieClip = Animator.StringToHash ("Die");
		[HideInInspector]public int hitClip = Animator.StringToHash ("Hit");
		[HideInInspector]public int appearClip = Animator.StringToHash ("Appear");

		//Boss damage controlling
		private bool canBeHit = true;

		private void Awake () {
			// Subscribed in Awake and removed in OnDestroy, so state changes still arrive while
			// the component is disabled.
			GameStateManager.gameStateChanged += GameStateCallback;
		}

		void OnEnable () {
			Appear ();
		}

		public void Appear () {	
			trans.parent = transCam;
			// Starts at camera-local (12, 0, 10); BossAppearState then moves it left until x is
			// below 5.
			trans.localPosition = new Vector3 (12, 0, 10);
			currentState = appearState;

			isAttacking = false;//Reset isAtk boolean

			// Lifts any lockout left by SetBossCanBeHit(false).
			canBeHit = true;
		}

		private void Update () {
			currentState.Update ();
		}

		public void CacheComponent () {
			anim = GetComponentInChildren<Animator> ();

			trans = this.transform;

			bossHealth = GetComponent<BossHealth>();

			gameStateManager = ComponentCacher.Instance.GameStateManager;
			// A failed player lookup is swallowed; playerTrans then stays null and the check below
			// puts the boss at the camera's x and y in idle state.
			try {
				playerTrans = ComponentCacher.Instance.PlayerTrans;
			}
			catch {
			}

			//Create State
			accostState = new BossAccostState (this);
			backwardState = new BossBackwardState (this);
			appearState = new BossAppearState (this);
			noneState = new BossNoneState (this);
			idleState = new BossIdleState (this);
			dieState = new BossDieState (this);
			gonnaDieState = new BossGonnaDieState (this);

			transCam = ComponentCacher.Instance.CameraTrans;

			if (playerTrans == null) {
				trans.position = new Vector3 (transCam.position.x, transCam.position.y, 0);
				currentState = idleState;
			}
		}

		public void ToNoneState () {
			currentState = noneState;
		}

		public void ToIdleState () {
			currentState = idleState;
		}

		public void SetNewIdlePosition () {
			
			// Random point in the idle rectangle, keeping the current z; e.g. idleXArea (2, 6) and
			// idleYArea (-1, 2) could give (4.3, 0.7, 10).
			localIdlePosition = new Vector3 (Random.Range (idleXArea.x, idleXArea.y), Random.Range (idleYArea.x, idleYArea.y) ,trans.localPosition.z);

			// From local (6, 0) to the target (4.3, 0.7) this gives (-1.7, 0.7, 0).
			moveDirection = new Vector3 (localIdlePosition.x - trans.localPosition.x, localIdlePosition.y - trans.localPosition.y, 0);
		}

		public void StartBattle () {
			gameStateManager.InvokeGameStateEvent (GameState.RESUME);
			bossHealth.SetActiveHealthBar ();
			ToIdleState ();

			// GeneralAttack never exits by itself; it runs until stopped or until the GameObject
			// is deactivated.
			StartCoroutine (GeneralAttack ());
		}

		public void GotHit() {
			// While shielded, hits are dropped before any state sees them.
			if (canBeHit == false) {
				return;
			}

			// Exceptions from the state's hit handling are swallowed, so GotHit never throws to
			// its caller.
			try {
				currentState.GotHit ();
			}
			catch { }
		}

		public void MakeHitClip () {
			anim.SetTrigger (hitClip);
		}

		public void ToDieState () {
			// Pending attack triggers are cleared so a queued attack animation cannot play ahead
			// of the die trigger.
			anim.ResetTrigger (atk1Clip);
			anim.ResetTrigger (atk2Clip);

			anim.SetTrigger (dieClip);

			currentState = dieState;

			gameStateManager.InvokeGameStateEvent (GameState.KILLEDBOSS);
		}

		public void GonnaDieState () {
			anim.ResetTrigger (atk1Clip);
			anim.ResetTrigger (atk2Clip);
			anim.ResetTrigger (atk3Clip);

			anim.SetTrigger (idleClip);

			currentState = gonnaDieState;

			// The player stops listening for hits only when numberOfBoss is at most 1.
			if (ComponentCacher.Instance.StageManager.numberOfBoss <= 1) {
				ComponentCacher.Instance.PlayerHealth.UnsetPlayerHitListener ();
			}
		}

		public IEnumerator DeplayExplose () {
			// Disabling stops Update, so the state no longer runs; this also stops
			// BossGonnaDieState from starting this coroutine again next frame. Coroutines keep
			// running.
			this.enabled = false;

			//If there are more one Boss are in the scene
			//	Use this boss's explosion animation
			if (ComponentCacher.Instance.StageManager.numberOfBoss <= 1) {
				gameStateManager.InvokeGameStateEvent (GameState.FINISHBOSS);

				// Five-second pause between FINISHBOSS and the die trigger.
				yield return new WaitForSeconds(5f);

				anim.SetTrigger (dieClip);
			}
			else {//Otherwise, Use other boss's explosion animation
				anim.SetTrigger (dieClip);
			}
		}

		//Called via Animation
		public void ExplosionOnDie () {
			this.enabled = false;// No movement on die

			// Unparented from the camera so the boss stays put in world space instead of following
			// it.
			trans.parent = null;

			gameStateManager.InvokeGameStateEvent (GameState.BOSSEXPLOSE);
			BinaryDataManager.Instance.GameStatistics.BossKilled++;

			// A failure in quest reporting is swallowed so the explosion effect below still runs.
			try {
				DailyQuestManager.Instance.ReportData (EDailyQuest.KILLBOSS, 1);
			}
			catch {
			}

			bossHealth.GenerateExplosionEffect ();
		}

		public void MakeSFXBossSound (int sound) {
			SoundManager.Instance.MakeSFXBossSound (bossID, sound);
		}

		IEnumerator GeneralAttack () {
			yield return new WaitForSeconds (1f);

			if (randomBehavior) {
				int behavior = 0;
				while (true) {
					// Integer Range excludes the max, so the index is 0 to Count - 1; the same
					// attack can be drawn twice in a row.
					behavior = Random.Range (0, bossAttack.Count);

					yield return new WaitUntil (() => !isAttacking && isPlayerAlive);
					StartCoroutine (bossAttack [behavior].MakeAttack ());
				}
			}
			else {
				while (true) {
					for (int a = 0; a < bossAttack.Count; a++) {
						
						// Waiting before every start keeps attacks from overlapping, because each
						// attack sets isAttacking on its first synchronous step.
						yield return new WaitUntil (() => !isAttacking && isPlayerAlive);
						StartCoroutine (bossAttack [a].MakeAttack ());
					}
				}
			}
		}

		/// <summary>
		/// Game states other than START and LOSE are ignored.
		/// </summary>
		private void GameStateCallback(GameState state) {
			switch (state) {
				case GameState.START:
					isPlayerAlive = true;
					break;
				case GameState.LOSE:
					isPlayerAlive = false;
					break;
			}
		}

		private void OnDestroy () {
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		public void SetBossCanBeHit (bool canBeHit) {
			this.canBeHit = canBeHit;
		}
	}
}
