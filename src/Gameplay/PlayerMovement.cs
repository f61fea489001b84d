/*
 * Moves the player forward each frame, tracks ground contact for the animator, and reacts to game
 * state and speed events from GameStateManager. Awake caches components and subscribes to those
 * events and to EasyTouch swipe ends, and OnDestroy removes the same subscriptions. The last swipe
 * is stored so that MakeFlash can snap the player up to high ground or down to ground along a
 * raycast. On losing, the player is knocked upward and time slows briefly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mad2D;
using DG.Tweening;

namespace Gameplay
{
	public class PlayerMovement : MonoBehaviour {

		[SerializeField]private LayerMask whatAreSurface		= default(LayerMask);	
		[SerializeField]private LayerMask whatIsHighGround		= default(LayerMask);
		[SerializeField]private LayerMask whatIsGround			= default(LayerMask);
		[HideInInspector]public int velocityY				 	= Animator.StringToHash("VelocityY");
		[HideInInspector]public bool isGrounded				 	= default(bool);
		[HideInInspector]public Rigidbody2D rigid2D				= default(Rigidbody2D);
		[HideInInspector]public Transform trans				 	= default(Transform);
		public Vector2 jumpForce						 		= default(Vector2);
		public Vector2 jumpForce2						 		= default(Vector2);
		public float currentSpeed							 	= default(float);
		[HideInInspector]public float runSpeed				 	= default(float);
		private StickmanController stickmanController			= default(StickmanController);
		public List<ParticleSystem> runFx						= new List<ParticleSystem>();
		private readonly float originSpeed						= 7.0f;
		private int grounded 									= Animator.StringToHash("Grounded");
		private Animator anim 									= default(Animator);
		[SerializeField]private Transform upperRayPoint		= default(Transform);
		[SerializeField]private Transform lowerRayPoint		= default(Transform);
		public ParticleSystem doubleJumpFx						= default(ParticleSystem);
		private float yPosition							     	= default(float);
		private Gesture gesture									= default(Gesture);

		void Awake () 
		{
			stickmanController	= GetComponent<StickmanController>();
			GetAnimatorComponent(transform.FindChild ("Model").gameObject);
			rigid2D				= GetComponentInParent<Rigidbody2D> ();
			trans				= transform;
			// Unparented so the double-jump effect stays where EnableDoubleJumpEffect places it
			// instead of travelling with the player.
			doubleJumpFx.transform.parent	= null; 
			GameStateManager.gameStateChanged += GameStateCallback;
			GameStateManager.speedyChanged    += GameSpeedCallback;
			EasyTouch.On_SwipeEnd += On_SwipeEnd;
			currentSpeed = originSpeed;
		}

		void Update ()
		{
			CheckIsOnGround ();
			Run();
		}

		private void OnDestroy()
		{
			EasyTouch.On_SwipeEnd -= On_SwipeEnd;
			GameStateManager.gameStateChanged -= GameStateCallback;
			GameStateManager.speedyChanged    -= GameSpeedCallback;
		}

		private void CheckIsOnGround()
		{
			// The player counts as grounded when any surface-layer collider lies within 0.3 units
			// of the pivot. The result and the vertical velocity are written to the animator every
			// frame.
			isGrounded	= Physics2D.OverlapCircle(trans.position, 0.3f, whatAreSurface);
			anim.SetBool (grounded, isGrounded);
			anim.SetFloat (velocityY, rigid2D.velocity.y);
		}

		private void Run()
		{
			trans.Translate(new Vector3 (currentSpeed * Time.deltaTime, 0f, 0f));
		}

		private void GameStateCallback(GameState state)
		{
			switch(state)
			{
			case GameState.START:
				Time.fixedDeltaTime	= 0.03f;
				break;

			case GameState.LOSE:
				FallOnDie();
				break;

			case GameState.FINISHBOSS:
				// Disabling the component stops Update, so running and ground checks pause until
				// BOSSEXPLOSE re-enables it for a living player.
				enabled = false;
				break;

			case GameState.BOSSEXPLOSE:
				if(ComponentCacher.Instance.PlayerHealth.CurrentHealth > 0)
					enabled = true;
				break;

			default:
				break;
			}
		}

		private void GameSpeedCallback(float factor, bool baseSpeed)
		{
			// With baseSpeed, the factor rescales originSpeed and becomes the new run speed.
			// Otherwise it is a temporary multiplier on runSpeed, capped at 12.5 unless it is
			// exactly 4. With runSpeed 7, a factor of 1.5 gives 10.5, 2 gives 14 clamped to 12.5,
			// and 4 gives 28 unclamped.
			if(baseSpeed)
				currentSpeed = runSpeed = originSpeed * factor;
			else
			{
				currentSpeed = runSpeed * factor;
				if(factor == 4.0f)
					return;
				if(currentSpeed > 12.5f)
					currentSpeed = 12.5f;
			}
		}

		private void FallOnDie()
		{
			currentSpeed = 0.0f;
			rigid2D.velocity = Vector2.zero;
			rigid2D.AddForce (new Vector2(800.0f, 1500.0f));
			StartCoroutine(SetTimeScaleOnDie ());
		}

		private void On_SwipeEnd(Gesture gesture)
		{
			this.gesture = gesture;
		}

		IEnumerator SetTimeScaleOnDie()
		{
			Time.timeScale = 0.15f;
			// Scaling fixedDeltaTime by the same 0.15 keeps the number of physics steps per game
			// second unchanged; from 0.03 it becomes 0.0045. WaitForSeconds counts scaled time, so
			// the 0.2 s pause lasts about 1.33 real seconds.
			Time.fixedDeltaTime *= Time.timeScale;
			yield return new WaitForSeconds (0.2f);
			Time.timeScale = 1.0f;
			Time.fixedDeltaTime	= 0.03f;
		}

		public void GenerateRunFx()
		{
			// Plays the first run effect that is not already playing; if all are busy, nothing
			// plays.
			for(int i = 0; i < runFx.Count; ++i)
			{
				if(runFx[i].isPlaying)
					continue;
				else
				{
					runFx[i].Play();
					break;
				}
			}
		}
		/*
		 * Trigger the player to fall
		 */
		public void ForceFalling()
		{
			// CheckIsOnGround writes these same parameters every frame, so the forced values last
			// only until the next Update.
			anim.SetBool (grounded, false);
			anim.SetFloat (velocityY, -0.1f);
		}
		/*
		 * Get component animator
		 */
		public void GetAnimatorComponent(GameObject gO)
		{
			anim	= gO.GetComponent<Animator> ();
			if(anim == null)
				return;
		}
		/*
		 * Add force in jumping state
		 */
		public void AddForceOnJump()
		{
			rigid2D.AddForce (jumpForce);
		}

		/*
		 * This function come when player swipe
		 */
		public IEnumerator MakeFlash()
		{
			yield return new WaitForFixedUpdate();
			// Uses the swipe stored by On_SwipeEnd; any other direction leaves the switch and only
			// restores isKinematic.
			switch(gesture.swipe)
			{
			case EasyTouch.SwipeDirection.Up:
				RaycastHit2D ray = Physics2D.Raycast(upperRayPoint.position, Vector2.up, 10.0f, whatIsHighGround);
				if(ray)
				{
					yPosition				= ray.point.y + 0.6f;
					// Kinematic mode keeps gravity and collisions from fighting the scripted move;
					// it is switched off again at the end of the coroutine.
					rigid2D.isKinematic		= true;
				}
				else
				{
					yield break;
				}

				// MoveTowards lands exactly on the target once within one step, so this equality
				// test ends the loop; the move runs at 30 units per second.
				while(trans.position.y != yPosition)
				{
					trans.position = Vector3.MoveTowards(trans.position, new Vector3(trans.position.x, yPosition, 0.0f), 30.0f * Time.deltaTime);
					yield return null;
				}
				break;
			case EasyTouch.SwipeDirection.Down:
				RaycastHit2D lowerRay = Physics2D.Raycast(lowerRayPoint.position, Vector2.down, 10.0f, whatIsGround);
				if(lowerRay)
				{
					yPosition				= lowerRay.point.y;
					// Ground less than 2 units below is ignored, so short drops are left to normal
					// falling.
					if(Mathf.Abs(trans.position.y - yPosition) < 2.0f)
					{
						yield break;
					}
					rigid2D.isKinematic		= true;
				}
				else
				{
					yield break;
				}
				while(trans.position.y != yPosition)
				{
					trans.position	= Vector3.MoveTowards(trans.position, new Vector3(trans.position.x, yPosition, 0.0f), 30.0f * Time.deltaTime);
					yield return null;
				}
				stickmanController.CurrentState.ToRunState();
				break;
			}
			rigid2D.isKinematic		= false;
		}

		public void EnableDoubleJumpEffect()
		{
			doubleJumpFx.transform.position = trans.position;
			doubleJumpFx.Play ();
		}
	}
}
