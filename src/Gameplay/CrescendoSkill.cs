/*
 * Lifts the hero into a flight in which he can't be hit and finger swipes launch damage waves.
 * Activation sets the hero to noneState, blocks hits, subscribes to EasyTouch swipes and shows the
 * finger trail, and starts the cooldown and the duration. It then tweens the hero to y = 0 with
 * physics off; only when that rise completes do the weapon, a swipe demo and the music start.
 * MakeAriaWave, held back by a delayWave lockout, plays the wave effect and sends the first idle
 * collider from colliderWave sliding right. DeactiveSkill, SilentShoutCallback and
 * SuddenInterruptSkill all unsubscribe the swipes, hide the weapon and end the flight through
 * EndFlyState, the interrupt only when the trail shows a flight.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class CrescendoSkill : CharacterSkill
    {
        [SerializeField] private PlayerHealth playerHealth;
        [SerializeField] Transform playerTrans;
        [SerializeField] Transform trail;
        [SerializeField] Transform weapon;
        [SerializeField] Transform demoHand;
        [SerializeField] Animator playerAnim;
        [SerializeField] Rigidbody2D rigid2D;
        [SerializeField] ParticleSystem waveEffect;
        [SerializeField] float delayWave = 0.2f;
        /// <summary>
        /// Last world point of the swipe, copied into the trail's position.
        /// </summary>
        Vector3 fingerPosition;

        /// <summary>
        /// Pool of damage colliders; an inactive one is free to be launched.
        /// </summary>
        [SerializeField] List<Transform> colliderWave;

        /// <summary>
        /// To read animator
        /// </summary>
        int flyClip = Animator.StringToHash ("Play Fly");
        int runClip = Animator.StringToHash ("Run");
        /// <summary>
        /// False for delayWave seconds after each wave, until RefreshWave sets it back.
        /// </summary>
        bool isAbleToSwipe = true;
        Tweener flyTweener;

        [SerializeField] AudioSource sfxGuitarMusic;

        protected override void Awake ()
        {
            base.Awake ();
            AddListenerToSkillEvent (InvokeShield);
            GameStateManager.gameStateChanged += GameStateCallback;

            // Unparented so the trail follows the finger in world space instead of moving with the
            // hero.
            trail.parent = null;
            var trailRenderer = trail.GetComponent<TrailRenderer> ();
            trailRenderer.sortingLayerName = "Main";
            trailRenderer.sortingOrder = 3;
        }

        void CacheComponent ()
        {
            playerTrans = ComponentCacher.Instance.PlayerTrans;
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void InvokeShield ()
        {
            if (CheckForValidToUseSkill ()) {
                stickmanController.CurrentState = stickmanController.noneState;
                InvokeShieldCoroutine ();
                playerInput.IsSkillInUse (true, skillNumber);
            } else {
            }

        }

        void InvokeShieldCoroutine ()
        {
            playerHealth.MakeCharacterCanBeHit (false);
            SubscribeSwipeEvent ();
            ShowCooldownUI ();
            durationSkillManager.MakeDurationEffect (EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);

            //Aria Mechanic
            playerAnim.ResetTrigger (runClip);
            playerAnim.SetTrigger (flyClip);
            // Kinematic so physics doesn't pull the hero down while the tween moves him to y = 0
            // over one second; the weapon, demo and music wait for that rise to finish.
            rigid2D.isKinematic = true;
            flyTweener = playerTrans.DOMoveY (0f, 1f).OnComplete (() => {
                weapon.gameObject.SetActive (true);
                StartCoroutine (DoSwipeDemoCoroutine ());

                if (SoundManager.Instance.soundOn) {
                    sfxGuitarMusic.Play ();
                }
            });
        }

        IEnumerator DoSwipeDemoCoroutine ()
        {
            // The hand runs from local x -1.5 to 1.5, back, and over again at 20 units per second,
            // about 0.15 s a leg, then stays 0.5 s before hiding.
            demoHand.localPosition = new Vector3 (-1.5f, 0, 0);
            demoHand.gameObject.SetActive (true);

            while (demoHand.localPosition.x < 1.5f) {
                demoHand.Translate (Vector3.right * 20 * Time.deltaTime);
                yield return null;
            }
            while (demoHand.localPosition.x > -1.5f) {
                demoHand.Translate (Vector3.left * 20 * Time.deltaTime);
                yield return null;
            }
            while (demoHand.localPosition.x < 1.5f) {
                demoHand.Translate (Vector3.right * 20 * Time.deltaTime);
                yield return null;
            }

            yield return new WaitForSeconds (0.5f);
            demoHand.gameObject.SetActive (false);
        }

        void DeactiveSkill ()
        {
            playerHealth.MakeCharacterCanBeHit (true);
            playerInput.IsSkillInUse (false, skillNumber);
            StickmanController.isStrikeHit = false;
            stickmanController.ExploseOnEndSkill ();
            stickmanController.EndFlyState ();
            weapon.gameObject.SetActive (false);
            UnsubscribeSwipeEvent ();
            sfxGuitarMusic.Stop ();
        }

        void GameStateCallback (GameState state)
        {
            switch (state) {
            case GameState.REBORN:
                StopAllCoroutines ();
                SuddenInterruptSkill ();
                break;
            case GameState.COMEINPORTAL:
                StopAllCoroutines ();
                SuddenInterruptSkill ();
                break;
            case GameState.FINISHBOSS:
                StopAllCoroutines ();
                SuddenInterruptSkill ();
                break;
            }
        }

        protected override void SuddenInterruptSkill ()
        {
            base.SuddenInterruptSkill ();
            playerInput.IsSkillInUse (false, skillNumber);
            // The trail shows only while the hero flies; a flight cut short lands him as its end does.
            if (trail.gameObject.activeSelf)
                stickmanController.EndFlyState ();
            // Must come after the trail check: DeactivateSkillComponent hides the trail, and after
            // that EndFlyState would be skipped.
            DeactivateSkillComponent ();
            sfxGuitarMusic.Stop ();
        }

        protected override void SilentShoutCallback (float duration)
        {
            // Returns early unless this skill is the one marked in use.
            if (!playerInput.IsUsingSpecificSkill (skillNumber))
                return;

            durationSkillManager.KillCharacterDurationSkill ();
            playerInput.IsSkillInUse (false, skillNumber);
            playerHealth.MakeCharacterCanBeHit (true);
            sfxGuitarMusic.Stop ();
            DeactivateSkillComponent ();
            // Here the flight ends with no trail check; only the in-use check above guards it.
            stickmanController.EndFlyState ();
        }

        public void MakeAriaWave ()
        {
            // A second swipe within delayWave (0.2 s by default) of the last wave is ignored.
            if (!isAbleToSwipe)
                return;

            waveEffect.Play ();
            MakeDamageColliderWave ();
            isAbleToSwipe = false;
            // Invoke looks RefreshWave up by its name string, so the string must follow any rename
            // of that method.
            Invoke ("RefreshWave", delayWave);

            if (SoundManager.Instance.soundOn) {
            }
        }

        public void MakeDamageColliderWave ()
        {
            StickmanController.BladeNumber = Random.Range (1, 3);

            StickmanController.isStrikeHit = true;

            // Launches only the first idle collider; if all are moving, no collider is sent,
            // though BladeNumber and isStrikeHit were still set.
            for (int i = 0; i < colliderWave.Count; i++) {
                if (!colliderWave[i].gameObject.activeSelf) {
                    StartCoroutine (DoMoveDamageCollider (i));
                    return;
                }
            }
        }

        IEnumerator DoMoveDamageCollider (int colNUmber)
        {
            colliderWave[colNUmber].localPosition = Vector3.zero;
            colliderWave[colNUmber].gameObject.SetActive (true);

            // At 30 units per second the collider reaches local x 12 in about 0.4 s, so with the
            // 0.2 s lockout about two colliders are in flight at once.
            while (colliderWave[colNUmber].localPosition.x < 12) {
                colliderWave[colNUmber].Translate (Vector3.right * 30 * Time.deltaTime);
                yield return null;
            }

            colliderWave[colNUmber].gameObject.SetActive (false);
        }

        void DeactivateSkillComponent ()
        {
            // The colliders are hidden here; the coroutines moving them are stopped by the
            // caller. A rise still running is killed so its end starts nothing.
            flyTweener.Kill ();
            for (int i = 0; i < colliderWave.Count; i++)
                colliderWave[i].gameObject.SetActive (false);

            weapon.gameObject.SetActive (false);
            UnsubscribeSwipeEvent ();
        }

        #region Swipe

        void SubscribeSwipeEvent ()
        {
            // Only InvokeShieldCoroutine subscribes; removing a handler with -= when it isn't
            // subscribed is harmless, so every teardown path can call UnsubscribeSwipeEvent.
            EasyTouch.On_SwipeStart += On_SwipeStart;
            EasyTouch.On_Swipe += On_Swipe;
            trail.gameObject.SetActive (true);
        }

        void UnsubscribeSwipeEvent ()
        {
            EasyTouch.On_SwipeStart -= On_SwipeStart;
            EasyTouch.On_Swipe -= On_Swipe;
            trail.gameObject.SetActive (false);
        }

        void On_Swipe (Gesture gesture)
        {
            // The trail jumps to the finger's world point on every swipe update, with 5f passed to
            // GetTouchToWorldPoint.
            fingerPosition = gesture.GetTouchToWorldPoint (5f);
            trail.position = fingerPosition;
        }

        void On_SwipeStart (Gesture gesture)
        {

        }

        void RefreshWave ()
        {
            isAbleToSwipe = true;
        }

        #endregion
    }

}
