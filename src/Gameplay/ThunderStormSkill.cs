/*
 * Runs a thunder skill that works from stacked charges. Each valid use, with the skill not in use
 * and at least one charge, picks the run or jump attack state, triggers the animation, starts the
 * bolt sequence and spends one charge. When charges reach zero, the text clears and a cooldown
 * tween starts, and its completion refills the stack to maxStack. The bolt sequence sets the
 * static hit flags, waits a physics step, shakes the camera, plays a sound and places the pooled
 * bolts 2 units apart. Portal, reborn and boss-finish events interrupt the skill and refill the
 * stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

namespace Gameplay
{
    public class ThunderStormSkill : CharacterSkill {

        [SerializeField]
        private PlayerMovement playerMovement;
        [SerializeField]
        private Animator anim;
        [SerializeField]
        private int currentStack = 5;
        [SerializeField]
        private int maxStack = 5;
        int invokeThunderClip = Animator.StringToHash("Light Attack");
        public Text textStack;

        [SerializeField]
        private List<AudioSource> listASThunder;
        [SerializeField]
        private List<Transform> listThunder;

        private Transform cameraTrans;

        protected override void Awake() {
            base.Awake();
            Init();
            AddListenerToSkillEvent(DoActionInvokeThunderStorm);
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void Init() {
            cameraTrans = ComponentCacher.Instance.CameraTrans;

            for (int i = 0; i < listThunder.Count; i++) {
                listThunder[i].parent = null;
            }

            // Replaces the field with a fresh copy, so later writes go to the copy shown on the
            // skill icon.
            textStack = Instantiate(textStack);
            textStack.rectTransform.parent = imageSkill.rectTransform;
            textStack.rectTransform.anchoredPosition3D = new Vector3(-15f, 15f, 0f);
            // Assigning parent keeps the world scale, so the local scale is reset to one under the
            // icon.
            textStack.rectTransform.localScale = Vector3.one;
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GameStateCallback(GameState gameState) {
            switch (gameState) {
                case GameState.START:
                    break;
                case GameState.LOAD:
                    break;
                case GameState.PAUSE:
                    break;
                case GameState.RESUME:
                    break;
                case GameState.WIN:
                    break;
                case GameState.LOSE:
                    break;
                case GameState.ACTIVEATTACK:
                    break;
                case GameState.COMEINPORTAL:
                    SuddenInterruptSkill();
                    break;
                case GameState.LEAVEPORTAL:
                    break;
                case GameState.REBORN:
                    SuddenInterruptSkill();
                    break;
                case GameState.NEXTSTAGE:
                    break;
                case GameState.FINISHBOSS:
                    SuddenInterruptSkill();
                    break;
                default:
                    break;
            }
        }

        private void DoActionInvokeThunderStorm() {
            if (CheckForValidToUseSkill()) {
                if (playerMovement.isGrounded) {
                    // Chooses the attack state from isGrounded before the animation trigger fires.
                    stickmanController.CurrentState = stickmanController.runAttackState;
                }
                else {
                    stickmanController.CurrentState = stickmanController.jumpAttackState;
                }
                anim.SetTrigger(invokeThunderClip);

                StartCoroutine(DoThunderAttack());

                // Skill stack
                CurrentStack--;
            }
        }

        private IEnumerator DoThunderAttack() {
            StickmanController.BladeNumber = Random.Range(3, 5);
            StickmanController.isStrikeHit = true;
            yield return new WaitForFixedUpdate();
            // Read once after the physics step; with camera x 20 the bolts land at x 16, 18 and
            // 20, all at y 0.
            float camPos = cameraTrans.position.x - 2f;
            ComponentCacher.Instance.CamFollow.ShakeOnHit();
            MakeThunderSound();
            for (int i = 0; i < listThunder.Count; i++) {
                listThunder[i].position = new Vector3(camPos + (i - 1) * 2f, 0f, 0f);
                listThunder[i].gameObject.SetActive(true);
                yield return new WaitForFixedUpdate();
            }
        }

        protected override bool CheckForValidToUseSkill() {
            // Replaces the base check with only the in-use flag and the charge count.
            return !playerInput.isSkillInUse && currentStack > 0;
        }

        public override void ShowCooldownUI() {
            // A nonzero fill means a cooldown is already running, so no second tween starts; the
            // fill goes from 1 to 0 over cooldown seconds.
            if (imageCooldown.fillAmount != 0f)
                return;
            tweenerImageCooldown = DOTween.To(() => 1f, x => imageCooldown.fillAmount = x, 0f, cooldown).OnComplete(() => {
                // The stack refills only when the tween completes.
                CurrentStack = maxStack;
            });

            // Show text cooldown
            coroutineTextCooldown = ShowTextCooldown();
            StartCoroutine(coroutineTextCooldown);
        }

        protected override void SuddenInterruptSkill() {
            base.SuddenInterruptSkill();
            playerInput.IsSkillInUse(false, skillNumber);
            StopAllCoroutines();

            // Goes through the property, so the text shows the refilled count.
            CurrentStack = maxStack;
        }

        public int CurrentStack {
            get { return currentStack; }
            set {
                currentStack = value;
                // With maxStack 5, the fifth use sets zero, blanks the text and starts the
                // cooldown.
                if (currentStack == 0) {
                    textStack.text = string.Empty;
                    ShowCooldownUI();
                }
                else {
                    textStack.text = currentStack.ToString();
                }
            }
        }

        /// <summary>
        /// Has an empty body, so a silent shout leaves this skill untouched.
        /// </summary>
        protected override void SilentShoutCallback(float duration) {
            
        }

        private void MakeThunderSound() {
            if (!SoundManager.Instance.soundOn)
                return;

            // Plays on the first idle source; when all are busy, no thunder sound plays.
            for (int i = 0; i < listASThunder.Count; i++) {
                if (!listASThunder[i].isPlaying) {
                    listASThunder[i].Play();

                    return;
                }
            }
        }
    }
}
