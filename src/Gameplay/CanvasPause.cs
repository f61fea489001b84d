/*
 * Provides the pause overlay. Pause saves the current time scale, sets it to 0, activates the
 * object and shows the distance run. Resume restores the saved scale and deactivates the object.
 * isShowing follows OnEnable and OnDisable. The class also reacts to a PAUSE broadcast with a
 * delayed ShowCanvas, and any other broadcast hides it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Gameplay
{
	public class CanvasPause : GameplayCanvas
	{
		private float currentTimeScale;

		public Text textCurrentDistance;

		PlayerScoreManager playerScoreManager;

		public override void CacheComponent (CanvasController cc)
		{
			base.CacheComponent (cc);
			// Found by child path, so this replaces any reference set in the inspector.
			textCurrentDistance = transform.Find ("Panel/Current Distance").GetComponent<Text> ();

			CanvasController.invokeGameplayCanvasEvent += InvokeCanvasCallback;
			// The score manager arrives 0.7 s later; Pause before then would dereference a null
			// field.
			Invoke ("GetPlayerScoreManager", 0.7f);
		}

		void OnEnable ()
		{
			// Activating the object in Pause counts as showing, which keeps the broadcast handler
			// from showing it again.
			isShowing = true;
		}

		void OnDisable ()
		{
			isShowing = false;
		}

		void GetPlayerScoreManager ()
		{
			playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
		}

		public override void UnsetStaticEventUI ()
		{
			CanvasController.invokeGameplayCanvasEvent -= InvokeCanvasCallback;
		}

		public void Home ()
		{
			SceneManager.LoadScene (1);
			// Resets the time scale so the loaded scene does not stay frozen after pausing.
			Time.timeScale = 1f;
		}

		public void Pause ()
		{
			// Saved before zeroing, so Resume brings back a slowed scale such as 0.5 instead of
			// forcing 1.
			currentTimeScale = Time.timeScale;
			Time.timeScale = 0f;
			gameObject.SetActive (true);
			textCurrentDistance.text = playerScoreManager.DistanceRun + " m";
		}

		public override void HideCanvas ()
		{
			if (isShowing)
			{
				anim.SetTrigger (hideCanvasClip);
				isShowing = false;
			}
		}

		public void Resume ()
		{
			Time.timeScale = currentTimeScale;

			gameObject.SetActive (false);
		}
			
		protected override void InvokeCanvasCallback (EGameplayCanvas canvas)
		{
			switch (canvas)
			{
				case EGameplayCanvas.PAUSE:
					if (!isShowing)
					{
						isShowing = true;

						Invoke ("ShowCanvas", delayShow);
					}
					break;
				default:
					if (isShowing)
						HideCanvas ();
					break;
			}
		}
	}
}
