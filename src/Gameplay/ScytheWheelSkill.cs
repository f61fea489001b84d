/*
 * Turns the player's normal attack, while the skill is active, into a thrown scythe wheel that
 * flies right past the camera and then homes back to the player. Activation disables the weapon's
 * collider and adds fireBladeEvent to the animation trigger's damage events, so each attack's
 * damage event calls FireScytheWheel instead of hitting through the collider. The duration end,
 * interruption and silent shout undo both changes. Each throw takes the first inactive wheel from
 * a pool and drives it with its own HorizontalMoveBlade coroutine, which hides the wheel once it
 * is back. Game-state interruptions stop those coroutines and then hide every wheel.
 */
using UnityEngine;
using UnityEngine.Events;
using Mad.Interaction;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay {
    public class ScytheWheelSkill : CharacterSkill {
        #region INIT
        private PlayerBaseAttack playerBaseAttack;

        public float bladeSpeed;
        private Transform playerTrans;
        public BoxCollider2D weaponBox2D;
        public AnimationEventTrigger animModelStickEvent;
        private Transform transCam;

        [SerializeField]
        private List<Transform> wheelPool;

        [SerializeField]
        private AudioSource asSFXWheel;
        public UnityEngine.Events.UnityEvent fireBladeEvent;
        private Vector3 moveTarget;

        [SerializeField]
        [Header("Override Attack Cooldown")]
        private float overrideBaseAttackCooldown = .2f;

        protected override void Awake() {
            base.Awake();
            GetComponents();
            AddListenerToSkillEvent(ActiveScytheWheel);
            fireBladeEvent.AddListener(FireScytheWheel);
            GenerateScytheBullet();
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void GetComponents() {
            playerTrans = stickmanController.transform;
            transCam = Camera.main.transform;
        }

        void GenerateScytheBullet() {
            for (int i = 0; i < wheelPool.Count; i++) {
                // Unparented so wheels move in world space. This also makes a wheel's
                // localPosition equal its world position, which the return leg compares with the
                // player's localPosition.
                wheelPool[i].parent = null;
            }
        }
        #endregion
        

        /// <summary>
        /// Only the attack setup runs here; ScytheWheelCoroutine is an ordinary method, not a
        /// coroutine.
        /// </summary>
        void ActiveScytheWheel() {
            if (CheckForValidToUseSkill()) {
                ScytheWheelCoroutine();
                playerInput.IsSkillInUse(true, skillNumber);
            }
        }

        void ScytheWheelCoroutine() {
            InactiveNornalAttackEvent();
            ComponentCacher.Instance.PlayerBaseAttack.OverrideAttackCooldown(overrideBaseAttackCooldown);
            durationSkillManager.MakeDurationEffect(EGameplayItem.CHARACTERSKILL, skillSprite, duration, DeactiveSkill);
            ShowCooldownUI();
        }

        void DeactiveSkill() {
            playerInput.IsSkillInUse(false, skillNumber);
            stickmanController.ExploseOnEndSkill();
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
            ReactiveNormalAttackEvent();
            StickmanController.isStrikeHit = false;
        }

        void GameStateCallback(GameState state) {
            switch (state) {
                case GameState.COMEINPORTAL:
                SuddenInterruptSkill();
                DeactiveAllBlade();
                break;
                case GameState.FINISHBOSS:
                SuddenInterruptSkill();
                DeactiveAllBlade();
                break;
                case GameState.REBORN:
                SuddenInterruptSkill();
                DeactiveAllBlade();
                break;
                default:
                break;
            }
        }

        void InactiveNornalAttackEvent() {
            weaponBox2D.enabled = false;
            // The added event calls FireScytheWheel, so throws follow the attack animation's
            // damage timing.
            animModelStickEvent.makeDamageEvents.Add(fireBladeEvent);
        }

        void ReactiveNormalAttackEvent() {
            weaponBox2D.enabled = true;
            // Remove takes out one occurrence of the event added on activation.
            animModelStickEvent.makeDamageEvents.Remove(fireBladeEvent);
        }

        protected override void SuddenInterruptSkill() {
            base.SuddenInterruptSkill();
            // Stops the coroutine of every wheel in flight, leaving the wheels where they are;
            // GameStateCallback hides them right after.
            StopAllCoroutines();
            ReactiveNormalAttackEvent();
            playerInput.IsSkillInUse(false, skillNumber);
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
        }

        void DeactiveAllBlade() {
            for (int i = 0; i < wheelPool.Count; i++) {
                wheelPool[i].gameObject.SetActive(false);
            }
        }

        public void FireScytheWheel() {
            for (int i = 0; i < wheelPool.Count; i++) {
                if (!wheelPool[i].gameObject.activeSelf) {
                    // Spawns 1 unit right of and 1 unit above the player. If every wheel is
                    // already out, no wheel is thrown, but the sound below still plays.
                    wheelPool[i].position = new Vector3(playerTrans.position.x + 1, playerTrans.position.y + 1, 0);
                    wheelPool[i].gameObject.SetActive(true);
                    StartCoroutine(HorizontalMoveBlade(wheelPool[i]));
                    StickmanController.BladeNumber = UnityEngine.Random.Range(1, 3);
                    StickmanController.isStrikeHit = true;
                    break;
                }
            }
            if (SoundManager.Instance.soundOn) {
                asSFXWheel.Play();
            }
        }

        IEnumerator HorizontalMoveBlade(Transform blade) {
            // Outward leg: the wheel moves along its own right axis at bladeSpeed until it is more
            // than 8 units right of the camera.
            while (blade.position.x < transCam.position.x + 8) {
                blade.Translate(Vector3.right * bladeSpeed * Time.deltaTime);
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            // The return target is recomputed every frame, so the wheel follows the moving player.
            // For example, a bladeSpeed of 10 gives 5 units per second on the way back, plus a
            // downward drift of 1 unit per second.
            moveTarget = new Vector3(playerTrans.localPosition.x, playerTrans.localPosition.y + 1, 10);
            // The return ends on horizontal distance alone, once within 0.2 units, whatever the
            // vertical gap.
            while (Mathf.Abs(moveTarget.x - blade.localPosition.x) > 0.2f) {
                blade.localPosition = Vector3.MoveTowards(blade.localPosition, moveTarget, bladeSpeed * 0.5f * Time.deltaTime);
                blade.Translate(Vector3.down * Time.deltaTime);
                moveTarget = new Vector3(playerTrans.localPosition.x, playerTrans.localPosition.y + 1, 10);
                yield return null;
            }
            blade.gameObject.SetActive(false);
        }

        /// <summary>
        /// Acts only when this skill is in use. Unlike DeactiveSkill, it skips ExploseOnEndSkill
        /// and leaves isStrikeHit and any wheels in flight untouched.
        /// </summary>
        protected override void SilentShoutCallback(float duration) {
            if (!playerInput.IsUsingSpecificSkill(skillNumber)) {
                return;
            }
            durationSkillManager.KillCharacterDurationSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            ComponentCacher.Instance.PlayerBaseAttack.GetSkillData();
            ReactiveNormalAttackEvent();
        }
    }
}
