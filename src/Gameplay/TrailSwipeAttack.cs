/*
 * When a collider leaves this trail's 2D trigger, the code fires each configured event in array
 * order, then makes the stickman attack and vibrates the device.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
	public class TrailSwipeAttack : MonoBehaviour
	{
		TrailRenderer trailRenderer;
		public UnityEvent[] onTriggerExitEvent;

		void Awake ()
		{
			trailRenderer = GetComponent<TrailRenderer> ();
			// Places the trail on the Main sorting layer at order 3.
			trailRenderer.sortingLayerName = "Main";
			trailRenderer.sortingOrder = 3;
		}

		void OnTriggerExit2D (Collider2D col)
		{
			for (int i = 0; i < onTriggerExitEvent.Length; i++) {
				onTriggerExitEvent [i].Invoke ();
			}
			ComponentCacher.Instance.StickmanController.AttackOnSwipe ();
			SoundManager.Instance.Vibrate ();
		}
	}
}
