/*
 * Fires a light strike that can be used a set number of times before a cooldown refills it. Each
 * valid press picks a run or jump attack state, triggers the animation, shows lightWeapon with a
 * camera shake and a sound, and lowers CurrentStack by one. The setter writes the count onto a
 * text cloned under the skill image. When the count reaches zero, the setter clears the text and
 * starts the cooldown, and the end of the cooldown resets the count to maxStack; interrupts on
 * game state changes refill it at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace Gameplay
{
    public class FinalSparkSkill : CharacterSkill
    {
        [SerializeField] PlayerMovement playerMovement;
        [SerializeField] Animator anim;
        public Text textStack;
        [SerializeField] AudioSource asSFXFlash;
        [SerializeField] GameObject lightWeapon;
        [SerializeField] int currentStack = 5;
        [SerializeField] int maxStack = 5;
        int lightAttackClip = Animator.StringToHash ("Light Attack");

        protected override void Awake ()
        {
            base.Awake ();
            AddListenerToSkillEvent (DoFinalSpark);
            GameStateManager.gameStateChanged += GameStateCallback;
            // Replaces the prefab reference with a clone hung under the skill icon, offset (-15,
            // 15) from its anchor.
            textStack = Instantiate (textStack);
            textStack.rectTransform.parent = imageSkill.rectTransform;
            textStack.rectTransform.anchoredPosition3D = new Vector3 (-15f, 15f, 0f);
            textStack.rectTransform.localScale = Vector3.one;
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void GameStateCallback (GameState gameState)
        {
            switch (gameState) {
            case GameState.COMEINPORTAL:
                SuddenInterruptSkill ();
                break;
            case GameState.REBORN:
                SuddenInterruptSkill ();
                break;
            case GameState.FINISHBOSS:
                SuddenInterruptSkill ();
                break;
            }
        }

        void DoFinalSpark ()
        {
            if (CheckForValidToUseSkill ()) { // make check is skill usage on
                if (playerMovement.isGrounded)
                    stickmanController.CurrentState = stickmanController.runAttackState;
                else
                    stickmanController.CurrentState = stickmanController.jumpAttackState;

                anim.SetTrigger (lightAttackClip);
                ActivateDealthLight ();
                // Goes through the setter, so the use that reaches zero also starts the cooldown;
                // with maxStack 5 that is the fifth use.
                CurrentStack--;
            }

        }

        public void ActivateDealthLight ()
        {
            // Range(3, 5) gives 3 or 4 blades, more than the 1 or 2 the other skills use.
            StickmanController.BladeNumber = Random.Range (3, 5);

            StickmanController.isStrikeHit = true;
            lightWeapon.SetActive (true);
            ComponentCacher.Instance.CamFollow.ShakeOnHit ();
            if (SoundManager.Instance.soundOn) {
                asSFXFlash.Play ();
            }
        }

        /// <summary>
        /// Check valid to use skill.
        /// </summary>
        protected override bool CheckForValidToUseSkill ()
        {
            // A new spark also waits until lightWeapon from the previous one is inactive again.
            return !playerInput.isSkillInUse && CurrentStack > 0 && !lightWeapon.activeSelf;
        }

        public override void ShowCooldownUI ()
        {
            // The fill runs from 1 down to 0, so a nonzero fill means a cooldown is still running,
            // and no second one starts.
            if (imageCooldown.fillAmount != 0)
                return;

            tweenerImageCooldown = DOTween.To (() => 1f, x => imageCooldown.fillAmount = x, 0f, cooldown).OnComplete (() => {
                CurrentStack = maxStack;
            });

            coroutineTextCooldown = ShowTextCooldown ();
            StartCoroutine (coroutineTextCooldown);
        }

        protected override void SuddenInterruptSkill ()
        {
            base.SuddenInterruptSkill ();
            playerInput.IsSkillInUse (false, skillNumber);
            StopAllCoroutines ();
            // Refills at once, even while a cooldown is still running.
            CurrentStack = maxStack;
        }



        public int CurrentStack {
            get {
                return currentStack;
            }
            set {
                currentStack = value;
                // Zero clears the label instead of showing 0.
                if (currentStack == 0) {
                    textStack.text = string.Empty;
                    ShowCooldownUI ();
                } else {
                    textStack.text = currentStack.ToString ();
                }
            }
        }

        protected override void SilentShoutCallback (float duration)
        {

        }
    }
}
