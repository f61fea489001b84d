/*
 * Keeps a halo beside the player while the skill is active; the halo fires pooled light bullets to
 * the right at a fixed interval, and the base attack cooldown is shortened. ActivateHalo starts
 * HaloFireCoroutine, which registers the duration effect and places the halo. The coroutine then
 * fires one shot per delayFire seconds until haloDurationLeft runs out. Each bullet shares its
 * pool index with an entry of listFireEffect, so that list needs at least as many entries as the
 * pool. Interruption stops the coroutine and hides the halo at once, while the silent shout only
 * zeroes the remaining time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
    public class InfinityHaloSkill : CharacterSkill {
        [SerializeField]
        private float delayFire;

        [SerializeField]
        private float offsetFire;

        [SerializeField]
        [Header("Override Attack Cooldown")]
        private float overrideBaseAttackCooldown = .2f;

        /// <summary>
        /// Counts down by delayFire per pass. It is a field so SilentShoutCallback can end the loop
        /// from outside.
        /// </summary>
        private float haloDurationLeft;

        [SerializeField]
        private Transform haloEffect;
        private IEnumerator haloCoroutine;

        [SerializeField]
        private AudioSource sfxActivateSound;
        [SerializeField]
        private List<AudioSource> asSFXFire;

        [SerializeField]
        private List<MultiSwordBullet> lightBulletPool = new List<MultiSwordBullet>();

        [SerializeField]
        private List<Transform> listFireEffect = new List<Transform>();

        #region INIT
        protected override void Awake() {
            base.Awake();
            AddListenerToSkillEvent(ActivateHalo);
            InitHaloLightBullet();
            GameStateManager.gameStateChanged += GameStateCallback;
            // Unparented so moving the player does not carry the halo along; this class places it
            // once per activation.
            haloEffect.parent = null;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void InitHaloLightBullet() {
            for (int i = 0; i < lightBulletPool.Count; i++) {
                lightBulletPool[i].InitBullet();
            }
        }
        #endregion

        void ActivateHalo() {
            if (CheckForValidToUseSkill()) {
                haloCoroutine = HaloFireCoroutine();
                StartCoroutine(haloCoroutine);
                playerInput.IsSkillInUse(true, skillNumber);
                if (SoundManager.Instance.soundOn) {
                    sfxActivateSound.Play();
                }
            }
        }
        
        IEnumerator HaloFireCoroutine() {
            durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
            ShowCooldownUI();
            ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
            Vector3 playerPos = ComponentCacher.Instance.PlayerTrans.position;

            // Placed 2 units right of and 1 unit above the player when the skill starts.
            haloEffect.position = new Vector3(playerPos.x + 2f, playerPos.y + 1, 0);
            haloEffect.gameObject.SetActive(true);

            haloDurationLeft = duration;
            // For example, a duration of 5 and a delayFire of 0.5 give ten passes. When every
            // bullet is in flight, a pass finds none free and that shot is skipped, but the timer
            // still runs down.
            while (haloDurationLeft > 0) {
                for (int i = 0; i < lightBulletPool.Count; i++) {
                    if (!lightBulletPool[i].gameObject.activeSelf) {
                        // Shot height varies randomly within ±offsetFire of the halo. The bullet
                        // starts one unit right of the flash effect placed below.
                        Vector3 firePos = new Vector3(haloEffect.position.x, haloEffect.position.y + Random.Range(-offsetFire, offsetFire), 0);
                        lightBulletPool[i].SetPosition(firePos + Vector3.right);
                        lightBulletPool[i].SetMoveRotation(Vector3.right);
                        lightBulletPool[i].ActivateGameObject();
                        listFireEffect[i].position = firePos;
                        listFireEffect[i].gameObject.SetActive(true);
                        // Integer Random.Range excludes 3, so BladeNumber is 1 or 2.
                        StickmanController.BladeNumber = UnityEngine.Random.Range(1, 3);
                        StickmanController.isStrikeHit = true;
                        MakeSFXFire();
                        break;
                    }
                }
                yield return new WaitForSeconds(delayFire);
                haloDurationLeft -= delayFire;
            }
            // Reached only when the timer runs out. A stopped coroutine never gets here, so
            // SuddenInterruptSkill hides the halo itself.
            haloEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Leaves the halo alone; the coroutine hides it when its own countdown ends.
        /// </summary>
        void DeactiveSkill() {
            playerInput.IsSkillInUse(false, skillNumber);
            stickmanController.ExploseOnEndSkill();
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
        }

        void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.LOSE:
                case GameState.COMEINPORTAL:
                SuddenInterruptSkill();
                // Losing and entering a portal also hide every light bullet; a boss finish leaves
                // bullets in flight.
                StartCoroutine(DeactivateAllBlade());
                break;
                case GameState.FINISHBOSS:
                SuddenInterruptSkill();
                break;
                default:
                break;
            }
        }

        protected override void SuddenInterruptSkill() {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            if (haloCoroutine != null) {
                StopCoroutine(haloCoroutine);
            }
            haloEffect.gameObject.SetActive(false);
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
        }

        IEnumerator DeactivateAllBlade() {
            for (int i = 0; i < lightBulletPool.Count; i++) {
                lightBulletPool[i].gameObject.SetActive(false);
            }
            yield return new WaitForFixedUpdate();
        }
        /// <summary>
        /// Plays the first source that is not already playing; when all are busy, the shot is
        /// silent.
        /// </summary>
        void MakeSFXFire() {
            if (!SoundManager.Instance.soundOn)
                return;
            for (int i = 0; i < asSFXFire.Count; i++) {
                if (!asSFXFire[i].isPlaying) {
                    asSFXFire[i].Play();
                    break;
                }
            }
        }

        protected override void SilentShoutCallback(float duration) {
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) {
                return;
            }
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            // Zeroing the timer lets the loop exit after its current wait, up to delayFire seconds
            // later, and then hide the halo.
            haloDurationLeft = 0;
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
        }
    }
}
