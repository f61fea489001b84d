/*
 * Shows and hides the gameplay HUD through its Animator, driven by two inputs: game-state changes
 * from GameStateManager and canvas requests broadcast on the static invokeGameplayCanvasEvent.
 * Awake subscribes this controller to both. Start then hands the controller to every listed
 * GameplayCanvas through CacheComponent, and OnDestroy undoes those subscriptions. isShowing
 * records which trigger fired last. Portal states are passed on to UnityEvents assigned in the
 * inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
	public class CanvasController : MonoBehaviour
	{
		#region Ultilities Functions
		public delegate void InvokeMenuCanvas (EGameplayCanvas canvas);
		/// <summary>
		/// The event is static, so every subscriber stays referenced until it removes itself; that
		/// is why both this class and each canvas unsubscribe on destroy.
		/// </summary>
		public static event InvokeMenuCanvas invokeGameplayCanvasEvent;
		#endregion

		public List<GameplayCanvas> listCanvas = new List<GameplayCanvas> ();

		private Animator anim;
		private int showCanvasClip = Animator.StringToHash("Show Canvas");
		private int hideCanvasClip = Animator.StringToHash("Hide Canvas");
		/// <summary>
		/// Guards the START, REBORN and RESULT cases so the same trigger is not sent twice; the
		/// boss and clear-stage cases set triggers without checking it.
		/// </summary>
		private bool isShowing = false;

		public UnityEvent onComeInPortal;
		public UnityEvent onComeOutPortal;

		private void Awake ()
		{
			GameStateManager.gameStateChanged += GameStateCallback;
			invokeGameplayCanvasEvent += GameplayCanvasCallback;

			anim = GetComponent<Animator> ();
		}
		
		private void Start () 
		{
			for (int i = 0; i < listCanvas.Count; i++)
			{
				// Runs in Start, after this controller subscribed in Awake, so on a broadcast the
				// controller's handler runs before those of the canvases.
				listCanvas [i].CacheComponent (this);
			}
		}

		private void OnDestroy ()
		{
			for (int i = 0; i < listCanvas.Count; i++)
			{
				listCanvas [i].UnsetStaticEventUI ();
			}

			GameStateManager.gameStateChanged -= GameStateCallback;
			invokeGameplayCanvasEvent -= GameplayCanvasCallback;
		}

		public void InvokeSpecifyCanvas (EGameplayCanvas canvas)
		{
			// The null check avoids invoking an event that has no subscribers; one call reaches
			// this controller and every subscribed canvas.
			if (invokeGameplayCanvasEvent != null)
			{
				invokeGameplayCanvasEvent (canvas);
			}
		}

		private void GameplayCanvasCallback (EGameplayCanvas canvas)
		{

			// Only RESULT hides the HUD here; every value still reaches the canvases' own
			// handlers.
			switch (canvas)
			{
				case EGameplayCanvas.RESULT:
					if (isShowing)
					{
						anim.SetTrigger (hideCanvasClip);
						isShowing = false;
					}
					break;
				default:
					break;
			}
		}

		private void GameStateCallback (GameState state)
		{
			switch (state)
			{
				case GameState.START:
					if (!isShowing)
					{
						anim.SetTrigger(showCanvasClip);
						isShowing = true;
					}
					break;
				case GameState.REBORN:
					if (!isShowing)
					{
						anim.SetTrigger(showCanvasClip);
						isShowing = true;
					}
					break;
				case GameState.FINISHBOSS:
					anim.SetTrigger(hideCanvasClip);
					isShowing = false;
					break;
				case GameState.BOSSEXPLOSE:
					anim.SetTrigger(showCanvasClip);
					isShowing = true;
					break;
				case GameState.CLEARSTAGE:
					anim.SetTrigger(hideCanvasClip);
					isShowing = false;
					break;
				case GameState.COMEINPORTAL:
					onComeInPortal.Invoke ();
					break;
				case GameState.COMEOUTPORTAL:
					onComeOutPortal.Invoke ();
					break;
			}
		}

	}
}
