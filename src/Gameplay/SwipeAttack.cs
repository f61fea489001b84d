/*
 * Runs a swipe combo phase. SubscribeEvent resets the hit count, shows the counter text and trail,
 * hooks the EasyTouch swipe events and plays a demo hand. While it is hooked, the trail follows
 * the finger, and each Hit call raises the counter, animates the text and shakes the camera.
 * UnsubscribeEvent stops the tracking and, two seconds later, hides the UI and passes the count to
 * the multi-kill counter as a bonus.
 */
using Gameplay;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Gameplay
{
	public class SwipeAttack : MonoBehaviour
	{
		public Transform trail;
		public Text swipeText;
		Vector3 fingerPosition;
		public Transform demoHand;
		public MultiKillCounter multiKillCounter;

		CamFollow camFollow;

		private int hitCounter;
		/// <summary>
		/// Holds the running font-size tween so that the next hit can stop it before starting a new
		/// one.
		/// </summary>
		private Tweener comboHitTweener;

		void Start ()
		{
			// Cached in Start, so a Hit call that comes before Start has run would find this
			// unset.
			camFollow = ComponentCacher.Instance.CamFollow;
		}

		void OnDestroy ()
		{
			// The EasyTouch events are static, so the handlers are removed here to stop them
			// firing into a destroyed object.
			EasyTouch.On_SwipeStart -= On_SwipeStart;
			EasyTouch.On_Swipe -= On_Swipe;
		}

		public void SubscribeEvent ()
		{
			hitCounter = 0;
			swipeText.text = hitCounter.ToString ();
			swipeText.gameObject.SetActive (true);
			trail.gameObject.SetActive (true);

			EasyTouch.On_SwipeStart += On_SwipeStart;
			EasyTouch.On_Swipe += On_Swipe;

            ShowSwipeDemo();
        }

        void ShowSwipeDemo()
        {
            // The hand starts 1 unit right of the camera's x at height 0. It glides to camera x +
            // 5 at height 2 over 1 second, then hides 1 second after it arrives.
            demoHand.position = new Vector3(ComponentCacher.Instance.CameraTrans.position.x + 1f, 0, demoHand.localPosition.z);
            demoHand.gameObject.SetActive(true);
            demoHand.DOMove(new Vector3(ComponentCacher.Instance.CameraTrans.position.x + 5f, 2f, demoHand.localPosition.z), 1f).OnComplete(delegate()
            {
                Invoke("DeactiveDemoHand", 1f);
            });
        }

        void DeactiveDemoHand()
        {
            demoHand.gameObject.SetActive(false);
        }

        public void UnsubscribeEvent ()
		{
			EasyTouch.On_Swipe -= On_Swipe;
			
			// Hits that arrive during this 2-second delay still raise hitCounter before the bonus
			// reads it.
			Invoke ("BonusPointOnFinishCombo", 2f);
		}

		void BonusPointOnFinishCombo ()
		{
			swipeText.gameObject.SetActive (false);
			trail.gameObject.SetActive (false);
			multiKillCounter.BonusOnCombo (hitCounter);

		}

		void On_SwipeStart (Gesture gesture)
		{
			// Unhooks itself, so only the first swipe start after subscribing reaches this
			// handler.
			EasyTouch.On_SwipeStart -= On_SwipeStart;
		}

		void On_Swipe (Gesture gesture)
		{
			// Converts the touch to a world point with 5 as the depth argument and moves the trail
			// there.
			fingerPosition = gesture.GetTouchToWorldPoint (5f);
			trail.position = fingerPosition;
		}

		void On_SwipeEnd (Gesture gesture) {
            hitCounter = 0;
            swipeText.text = hitCounter.ToString();
        }

		public void Hit ()
		{
			// For example, the third call in a phase shows "3".
			hitCounter++;
			swipeText.text = hitCounter.ToString ();
			DoComboTextEffect ();

			camFollow.ShakeOnSwipeParty ();
		}

		void DoComboTextEffect ()
		{
			if (comboHitTweener != null) {
				// Passing false kills the tween without jumping it to its end size.
				comboHitTweener.Kill (false);
			}

			// Alpha drops to zero at once, then fades back over 0.1 seconds while the size shrinks
			// from 300 to 200 over 0.2 seconds.
			swipeText.DOFade (0f, 0f);
			swipeText.DOFade (1f, 0.1f);
			swipeText.fontSize = 300;
			comboHitTweener = DOTween.To (() => swipeText.fontSize, x => swipeText.fontSize = x, 200, 0.2f);
		}
	}
}
