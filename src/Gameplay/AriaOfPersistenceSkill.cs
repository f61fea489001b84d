/*
 * Makes the hero immune to hits for the skill's duration while a weapon flashes on and off around
 * him. A valid skill press turns on the shield effect, blocks hits, starts the cooldown display
 * and the duration timer, and starts DoDynamicAttack. The enumerator of that coroutine is kept in
 * a field so the later teardown can stop that one coroutine. The skill ends through DeactiveSkill
 * as the duration callback, through SilentShoutCallback, or through SuddenInterruptSkill on a game
 * state change; each hides the shield and the weapon and stops the music.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class AriaOfPersistenceSkill : CharacterSkill
    {
        [SerializeField] private PlayerHealth playerHealth;
        [SerializeField] private GameObject shieldEffect;

        /// <summary>
        /// Weapon switched on and off repeatedly while the skill lasts, each strike using 1-2 blades
        /// </summary>
        [SerializeField] private GameObject dynamicWeapon;
        [SerializeField] private float delayDynamicAttack = 0.5f;
        [SerializeField] private AudioSource sfxMusicShield;

        /// <summary>
        /// Kept so DeactiveSkill and SilentShoutCallback can stop only this loop with
        /// StopCoroutine, which needs the same enumerator instance that StartCoroutine was given.
        /// </summary>
        private System.Collections.IEnumerator dynamicAttackCoroutine;

        protected override void Awake ()
        {
            base.Awake ();
            AddListenerToSkillEvent (InvokeShield);
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void InvokeShield ()
        {
            if (CheckForValidToUseSkill ()) {
                InvokeShieldCoroutine ();
                playerInput.IsSkillInUse (true, skillNumber);
            } else {
            }

        }
        //notice this is basically the part that ability activate
        void InvokeShieldCoroutine ()
        {
            shieldEffect.SetActive (true);
            playerHealth.MakeCharacterCanBeHit (false);
            ShowCooldownUI ();
            // DeactiveSkill is handed in as the callback of the duration effect.
            durationSkillManager.MakeDurationEffect (EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
            dynamicAttackCoroutine = DoDynamicAttack ();
            StartCoroutine (dynamicAttackCoroutine);

            if (SoundManager.Instance.soundOn) {
                sfxMusicShield.Play ();
            }

        }

        void DeactiveSkill ()
        {
            shieldEffect.SetActive (false);
            playerHealth.MakeCharacterCanBeHit (true);
            playerInput.IsSkillInUse (false, skillNumber);
            stickmanController.ExploseOnEndSkill ();

            StopCoroutine (dynamicAttackCoroutine);
            dynamicWeapon.gameObject.SetActive (false);
            sfxMusicShield.Stop ();
        }

        void GameStateCallback (GameState state)
        {
            // Respawn, entering a portal and finishing a boss each stop every coroutine of this
            // component, the weapon loop included, before the shared interrupt; other states are
            // ignored.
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
            sfxMusicShield.Stop ();
            shieldEffect.SetActive (false);
            dynamicWeapon.gameObject.SetActive (false);
        }

        protected override void SilentShoutCallback (float duration)
        {
            // Returns early unless this skill is the one marked in use.
            if (!playerInput.IsUsingSpecificSkill (skillNumber))
                return;

            // Runs the same teardown as DeactiveSkill, except ExploseOnEndSkill, and kills the
            // duration effect first.
            durationSkillManager.KillCharacterDurationSkill ();
            shieldEffect.SetActive (false);
            playerInput.IsSkillInUse (false, skillNumber);
            playerHealth.MakeCharacterCanBeHit (true);
            StopCoroutine (dynamicAttackCoroutine);
            dynamicWeapon.gameObject.SetActive (false);

            sfxMusicShield.Stop ();
        }

        System.Collections.IEnumerator DoDynamicAttack ()
        {
            while (true) {
                // The int overload of Random.Range excludes its upper bound, so 3 is never picked.
                StickmanController.BladeNumber = Random.Range (1, 3);
                StickmanController.isStrikeHit = true;
                dynamicWeapon.gameObject.SetActive (true);
                // The weapon stays on for 0.2 s and then off for delayDynamicAttack; with the
                // default 0.5 a strike starts every 0.7 s until the coroutine is stopped.
                yield return new WaitForSeconds (0.2f);
                dynamicWeapon.gameObject.SetActive (false);
                yield return new WaitForSeconds (delayDynamicAttack);
            }
        }

    }
}
