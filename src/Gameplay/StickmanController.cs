/*
 * Drives the player stickman with a state pattern. Awake builds one instance of each
 * IStickmanState and starts in the none state, Update forwards to the current state every frame,
 * and input callbacks (jump, attack, skill, swipe end) and animator events are passed to whichever
 * state is current. States switch by assigning CurrentState on this controller and share its
 * jumped1/jumped2 flags, Rigidbody2D and Animator. Game state changes from GameStateManager drive
 * the start, death, reborn, boss-finish and boss-explosion transitions. The event subscriptions
 * made in Awake are removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gameplay;
using DG.Tweening;

namespace Gameplay
{

	public class StickmanController : MonoBehaviour
	{
		/// <summary>
		/// Animator parameter hashes, computed once so trigger calls avoid string lookups.
		/// </summary>
		[HideInInspector] public int runClip = Animator.StringToHash("Run"),
		jump1Clip = Animator.StringToHash("Jump1"),
		jump2Clip = Animator.StringToHash("Jump2"),
		atk1Clip = Animator.StringToHash("Atk1"),
		atk2Clip = Animator.StringToHash("Atk2"),
		fallClip = Animator.StringToHash("Fall"),
		velocityY = Animator.StringToHash("VelocityY"),
		jumpAtk1Clip = Animator.StringToHash("JumpAtk1"),
		jumpAtk2Clip = Animator.StringToHash("JumpAtk2"),
		dieClip = Animator.StringToHash("Die"),
		rebornClip = Animator.StringToHash("Reborn"),
		flyClip = Animator.StringToHash("Fly");
		/// <summary>
		/// Cycles 1, 2, 1, 2 in AttackOnSwipe to alternate the two jump-attack animations.
		/// </summary>
		int swipeAttackNumber = 1;
		Transform trans; 
		PlayerInput playerInput;
		/// <summary>
		/// Tracks whether On_SwipeEnd is currently subscribed, so DoListenToTheSwipeEvent never
		/// adds or removes the handler twice.
		/// </summary>
		bool enableSwipeControl;

		public GameObject rebornEffect;
		/// <summary>
		/// Its radius is tweened up from 0 by the two explosion methods, then the collider is
		/// disabled again.
		/// </summary>
		public CircleCollider2D exploseRebornEffect;

		/// <summary>
		/// Double-jump flags shared with every state: jumped1 means the first jump is spent,
		/// jumped2 the second; the states' ToRunState clear both on landing.
		/// </summary>
		[HideInInspector] public bool jumped1, jumped2;
		public static bool isStrikeHit;
		/// <summary>
		/// Static, so the blade value and isStrikeHit are shared by all controllers.
		/// </summary>
		static int bladeNumber = 1;
		public static int BladeNumber
		{
			get { return bladeNumber; }
			set
			{
				// Values below 3 are stored as given with isStrikeHit false; 3 or more are stored
				// minus 2 with isStrikeHit true. Example: Random.Range(1, 3) gives 1 or 2, so
				// isStrikeHit is false, while the explosions set 4, which stores 2 with
				// isStrikeHit true.
				if (value < 3)
				{
					isStrikeHit = false;
					bladeNumber = value;
				}
				else
				{
					isStrikeHit = true;
					bladeNumber = value - 2;
				}
			}
		}

		[HideInInspector] public Animator anim;
		[HideInInspector] public Rigidbody2D rigid2D;
		[HideInInspector] public PlayerMovement playerMovement;
		[HideInInspector] public CanvasController canvasController;
		[HideInInspector] public PlayerBaseAttack playerBaseAttack;

		/// <summary>
		/// Full gravity scale; Awake applies half of it until START restores the full value.
		/// </summary>
		public float normalGravity;

		// state
		IStickmanState currentState;
		[HideInInspector] public StickmanRunAttackState runAttackState;
		[HideInInspector] public StickmanJumpAttackState jumpAttackState;
		[HideInInspector] public StickmanRunState runState;
		[HideInInspector] public StickmanJump1State jump1State;
		[HideInInspector] public StickmanJump2State jump2State;
		[HideInInspector] public StickmanFallState fallState;
		[HideInInspector] public StickmanNoneState noneState;
		[HideInInspector] public StickmanDieState dieState;

		CamFollow camFollow;

		void Awake()
		{
			CacheComponents();
			// The state constructors copy rigid2D, playerMovement and anim from this controller,
			// so CacheComponents must run before any state is built.
			runState = new StickmanRunState(this);
			jump1State = new StickmanJump1State(this);
			jump2State = new StickmanJump2State(this);
			fallState = new StickmanFallState(this);
			noneState = new StickmanNoneState(this);
			// Updates and input are ignored until START sets the run state.
			currentState = noneState;
			dieState = new StickmanDieState(this);
			runAttackState = new StickmanRunAttackState(this);
			jumpAttackState = new StickmanJumpAttackState(this);

			// Unsubscribed in OnDestroy to stop callbacks reaching a destroyed object.
			GameStateManager.gameStateChanged += GameStateCallback;
			DoListenToTheSwipeEvent(true);
			// Before START the body falls at half gravity with a 0.015 s physics step; START
			// switches to full gravity and 0.03 s. Time.fixedDeltaTime is global, so this affects
			// all physics in the scene.
			rigid2D.gravityScale = normalGravity / 2;
			Time.fixedDeltaTime = 0.015f;
        }

		public IStickmanState CurrentState
		{
			get { return currentState; }
			set
			{
				currentState = value;
			}
		}
		
		void Update()
		{
			// currentState is set in Awake, so it is never null here; disabling this component
			// pauses state updates.
			currentState.Update();
		}

		void OnDestroy()
		{
			DoListenToTheSwipeEvent(false);
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		void CacheComponents()
		{
			anim = GetComponentInChildren<Animator>();
			rigid2D = GetComponent<Rigidbody2D>();
			trans = transform;
			playerMovement = GetComponent<PlayerMovement>();
			playerInput = GetComponent<PlayerInput>();
			
			canvasController = ComponentCacher.Instance.CanvasController;
			// Detaching the effect keeps it at the position Reborn places it, instead of moving
			// with the player.
			rebornEffect.transform.parent = null;
			// Takes the first PlayerBaseAttack found in the scene.
			playerBaseAttack = (PlayerBaseAttack)FindObjectOfType(typeof(PlayerBaseAttack));

			// Camera.main needs a camera tagged MainCamera with a CamFollow on it.
			camFollow = Camera.main.GetComponent<CamFollow>();
		}

		void On_SwipeEnd(Gesture gesture)
		{
			currentState.PointerEndDrag();
		}	

		void GameStateCallback(GameState gameState)
		{
			switch (gameState)
			{
				// Starts the run: switches to the run state, restores full gravity and the 0.03 s
				// step, and wires the jump and attack input listeners.
				case GameState.START:
					currentState = runState;
					anim.SetTrigger(runClip);
					rigid2D.gravityScale = normalGravity;
					Time.fixedDeltaTime = 0.03f;
					SetPlayerActionControl();
					playerBaseAttack.SetPlayerAttackListener();
					break;
				case GameState.LOSE:
					// Every movement and attack trigger is cleared first so none that is still
					// pending can fire over the death animation.
					anim.ResetTrigger(runClip);
                    anim.ResetTrigger(fallClip);
                    anim.ResetTrigger(jumpAtk1Clip);
                    anim.ResetTrigger(jumpAtk2Clip);
                    anim.ResetTrigger(atk1Clip);
                    anim.ResetTrigger(atk2Clip);
                    anim.ResetTrigger(jump1Clip);
                    anim.ResetTrigger(jump2Clip);
                    anim.SetTrigger(dieClip);
					currentState = dieState;
					break;
				case GameState.REBORN:
					Reborn();
					break;
				case GameState.FINISHBOSS:
					StartCoroutine(SwipeToFinishBoss());
					break;
				case GameState.BOSSEXPLOSE:
					// The jump happens only while the player still has health. Setting jump1State
					// and then calling PointerDownJump runs Jump1State.PointerDownJump, which
					// applies jumpForce2 and moves on to the jump-2 state.
					if (ComponentCacher.Instance.PlayerHealth.CurrentHealth > 0)
					{
						currentState = jump1State;
						// Re-enables the controller, which SwipeToFinishBoss disables.
						enabled = true;
						playerInput.SetLockControl(true);
						rigid2D.isKinematic = false;
						rigid2D.gravityScale = normalGravity;
						PointerDownJump();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Freezes the body's physics and stops PlayerMovement from moving it.
		/// </summary>
		void LockPhysics()
		{
			rigid2D.isKinematic = true;
			playerMovement.enabled = false;
		}
		#region REBORN
		/// <summary>
		/// Disabling the component stops Update while the reborn animation plays; MoveOnReborn sets
		/// enabled back to true.
		/// </summary>
		void Reborn()
		{
			enabled = false;
			anim.SetTrigger(rebornClip);
			rebornEffect.transform.position = trans.position;
			rebornEffect.SetActive(true);
		}
		
		#endregion REBORN
		/// <summary>
		/// Waits one physics step, then freezes the player (none state, kinematic, zero gravity),
		/// tweens it over 1 second to one unit right of the camera, and only then starts the swipe
		/// party.
		/// </summary>
		IEnumerator SwipeToFinishBoss()
		{
			yield return new WaitForFixedUpdate();

			playerInput.SetLockControl(false);
			currentState = noneState;
			playerMovement.enabled = false;
            enabled = false;
            rigid2D.isKinematic = true;
            rigid2D.gravityScale = 0f;
            playerMovement.ForceFalling();
			anim.SetTrigger(fallClip);
			Vector3 cameraPos = new Vector3(ComponentCacher.Instance.CameraTrans.position.x + 1f,
				ComponentCacher.Instance.CameraTrans.position.y,
				trans.position.z);
			trans.DOMove(cameraPos, 1f).OnComplete(() =>
			{
				ComponentCacher.Instance.GameStateManager.StartSwipeParty();
			});
			
		}

		#region Reborn // handle StickmanEventReceiver animation call to change state
		/// <summary>
		/// Called from the reborn animation. BladeNumber 4 stores 2 with isStrikeHit true, and the
		/// trigger collider grows from radius 0 to 13 over 0.5 s before it is disabled.
		/// </summary>
		public void ExploseOnReborn() // lang nghe su kien
		{
			BladeNumber = 4;
			camFollow.ShakeOnHit();
			exploseRebornEffect.radius = 0f;
			exploseRebornEffect.enabled = true;
			exploseRebornEffect.GetComponent<ParticleSystem>().Play();
			DOTween.To(() => 0, x => exploseRebornEffect.radius = x, 13, 0.5f).OnComplete(() =>
			{
				exploseRebornEffect.enabled = false;
			});
			SoundManager.Instance.MakeSFXPlayerSound(6);
		}

		/// <summary>
		/// Called from the reborn animation to end it: resumes running at runSpeed and re-enables
		/// Update.
		/// </summary>
		public void MoveOnReborn() // lang nghe su kien
		{
			anim.SetTrigger(runClip);
			currentState = runState;
			playerMovement.enabled = true;
			playerMovement.currentSpeed = playerMovement.runSpeed;
			enabled = true;
		}
		#endregion Reborn
		/// <summary>
		/// Does nothing once the player is dead; otherwise it works like ExploseOnReborn with a
		/// larger blast, radius 0 to 17 over 0.7 s.
		/// </summary>
		public void ExploseOnEndSkill()
		{
			if (currentState == dieState) { return; }
			BladeNumber = 4;
			exploseRebornEffect.radius = 0f;
			exploseRebornEffect.enabled = true;
			exploseRebornEffect.GetComponent<ParticleSystem>().Play();
			DOTween.To(() => 0, x => exploseRebornEffect.radius = x, 17, 0.7f).OnComplete(() =>
			{
				exploseRebornEffect.enabled = false;
			});
			camFollow.ShakeOnHit();
			SoundManager.Instance.MakeSFXPlayerSound(6);
		}

		/// <summary>
		/// Plays a random ground attack without changing state; RunAttackState uses it for repeated
		/// attacks.
		/// </summary>
		public void Attack()
		{
			BladeNumber = Random.Range(1, 3); // 1 hoac 2, khong bao gom 3
			switch (BladeNumber)
			{
				case 1:
					anim.SetTrigger(atk1Clip);
					break;
				case 2:
					anim.SetTrigger(atk2Clip);
					break;
				default:
					break;
			}
			playerBaseAttack.ShowCooldownUI();
		}

		/// <summary>
		/// Same random attack as Attack, but also switches to the run-attack state;
		/// FinishAttackAnimation later leaves that state.
		/// </summary>
		public void ToRunAttackState() // Called in RunState
		{
			BladeNumber = Random.Range(1, 3); // 1 hoac 2, khong bao gom 3
			switch (BladeNumber)
			{
				case 1:
					anim.SetTrigger(atk1Clip);
					break;
				case 2:
					anim.SetTrigger(atk2Clip);
					break;
				default:
					break;
			}
			playerBaseAttack.ShowCooldownUI();

			currentState = runAttackState;
		}

		public void AirAttack()
		{
			// reset velocityY when attack in air
			if (rigid2D.velocity.y < 0)
			{
				rigid2D.isKinematic = true;
				rigid2D.isKinematic = false;
				// The small upward push of 120 is applied only while falling (velocity.y below 0);
				// ToJumpAttackState also applies it at exactly 0.
				rigid2D.AddForce(new Vector2(0, 120));
			}

			BladeNumber = Random.Range(1, 3); // 1 hoac 2, khong bao gom 3
			switch (BladeNumber)
			{
				case 1:
					anim.SetTrigger(jumpAtk1Clip);
					break;
				case 2:
					anim.SetTrigger(jumpAtk2Clip);
					break;
				default:
					break;
			}
			playerBaseAttack.ShowCooldownUI();
		}

		/// <summary>
		/// Entry into the jump-attack state from the jump and fall states.
		/// </summary>
		public void ToJumpAttackState()
		{
			// reset velocityY when attack in air
			if (rigid2D.velocity.y <= 0)
			{
				rigid2D.isKinematic = true;
				rigid2D.isKinematic = false;
				rigid2D.AddForce(new Vector2(0, 120));
			}

			BladeNumber = Random.Range(1, 3); // 1 hoac 2, khong bao gom 3
			switch (BladeNumber)
			{
				case 1:
					anim.SetTrigger(jumpAtk1Clip);
					break;
				case 2:
					anim.SetTrigger(jumpAtk2Clip);
					break;
				default:
					break;
			}
			playerBaseAttack.ShowCooldownUI();

			CurrentState = jumpAttackState;
		}

		// Handle trigger from animator
		public void FinishAttackAnimation()
		{
			// Only the run-attack and jump-attack states react; in every other state this is a
			// no-op.
			currentState.FinishAttackAnimation();
		}

		/// <summary>
		/// Registered as the jump listener in SetPlayerActionControl; the current state decides
		/// what a jump press does.
		/// </summary>
		public void PointerDownJump()
		{
			currentState.PointerDownJump();
			
		}

		public void MakeFlash()
		{
			StartCoroutine(playerMovement.MakeFlash());
		}

		public void PointerDownAttack()
		{
			currentState.PointerDownAttack();
		}

		public void PointerDownSkill(int skill)
		{
			currentState.PointerDownSkill(skill);
		}
		/// <summary>
		/// Skills go straight to PlayerInput in every state except the none and die states, which
		/// ignore them.
		/// </summary>
		public void UseSkill(int skill)
		{
			playerInput.UseSkill(skill);
		}
	
		/// <summary>
		/// Picks a jump from the grounded flag and the double-jump flags. Velocity is zeroed before
		/// each force so every jump reaches the same height whatever the body was doing.
		/// </summary>
		public void Jump()
		{
			// Jump1
			if (playerMovement.isGrounded) // == Jump1
			{
				if (!jumped1)
				{
					anim.SetTrigger(jump1Clip);
					rigid2D.velocity = Vector2.zero;
					rigid2D.AddForce(playerMovement.jumpForce);
					jumped1 = true;
				}

			}
			else // == Jump2
			{
				if (!jumped1) // == Jump 1
				{
					anim.SetTrigger(jump1Clip);
					rigid2D.velocity = Vector2.zero;
					rigid2D.AddForce(playerMovement.jumpForce);
				}
				else if (jumped1 && !jumped2) // == Jump 2
				{
					anim.SetTrigger(jump2Clip);
					rigid2D.velocity = Vector2.zero;
					rigid2D.AddForce(playerMovement.jumpForce);
					jumped2 = true;
				}

			}
		}

		// subscribe, listen to player input event
		public void SetPlayerActionControl()
		{
			playerInput.AddCharacterJumpListener(PointerDownJump);
		}

		/// <summary>
		/// Resumes in the run state when grounded, otherwise in the fall state, then re-enables
		/// Update.
		/// </summary>
		public void SetStateOnEnable()
		{
			if (playerMovement.isGrounded)
			{
				anim.SetTrigger(runClip);
				currentState = runState;
			}
			else
				currentState = fallState;
			enabled = true;
		}

		public void DoListenToTheSwipeEvent(bool doListen)
		{
			// de kiem soat su kien khong bi subscribe bo 2 lan
			if (doListen && !enableSwipeControl)
			{
				// The flag is set together with the subscription so that a second
				// DoListenToTheSwipeEvent(true) is skipped.
				EasyTouch.On_SwipeEnd += On_SwipeEnd;
				enableSwipeControl = true;
			}
			else if (!doListen && enableSwipeControl)
			{
				EasyTouch.On_SwipeEnd -= On_SwipeEnd;
				enableSwipeControl = false;
			}
		}

		#region Fly State
		/// <summary>
		/// Makes the body kinematic so gravity does not fight the tween, then moves it to y = 0
		/// over 1 second with z forced to 0; the current state is not changed here.
		/// </summary>
		public void ToFlyState()
		{
            anim.ResetTrigger(fallClip);
			anim.SetTrigger(flyClip);
			rigid2D.isKinematic = true;
			DOTween.To(() => trans.position.y, (float y) => { trans.position = new Vector3(trans.position.x, y, 0);  }, 0, 1);
		}

		public void EndFlyState()
		{
            rigid2D.isKinematic = false;
			// jumped1 true with jumped2 false leaves exactly one air jump, which FallState allows
			// while jumped2 is false.
			currentState = fallState;
			anim.SetTrigger(fallClip);
			jumped1 = true;
			jumped2 = false;
		}
		#endregion
		public void AttackOnSwipe()
		{
			switch (swipeAttackNumber)
			{
				case 1:
					anim.SetTrigger(jumpAtk1Clip);
					break;
				case 2:
					anim.SetTrigger(jumpAtk2Clip);
					break;
				default:
					break;
			}
			// Wraps after 2, so successive swipes alternate jumpAtk1 and jumpAtk2.
			swipeAttackNumber++; if (swipeAttackNumber > 2) { swipeAttackNumber = 1; }
		}
	}
}
