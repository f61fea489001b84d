/*
 * Base behaviour for a numbered character skill. On Awake it binds to the shared UI slots and the
 * skill data chosen by skillNumber, and it subscribes to the static silent-shout event, which
 * OnDestroy removes again. Subclasses register an activation method through
 * AddListenerToSkillEvent and gate it with CheckForValidToUseSkill. They then call ShowCooldownUI,
 * which drains the cooldown image from full to empty and runs a per-second text countdown. The
 * skill is ready again only once that fill is exactly 0, either when the tween ends or when
 * SuddenInterruptSkill forces it to 0.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    public class CharacterSkill : MonoBehaviour
    {
        /// <summary>
        /// One index is shared by the UI slot lists, the skill data list and the input events; 0 is
        /// the base attack slot.
        /// </summary>
        [SerializeField]
        protected int skillNumber = 1;

        [SerializeField]
        protected float duration;
        [SerializeField]
        protected float cooldown;

        public Sprite skillSprite;
        public Sprite skillLockSprite;

        protected Image imageSkill;
        protected Image imageCooldown;
        protected Image lockImage;
        protected Text textCooldown;

        public PlayerInput playerInput;

        protected Tweener tweenerImageCooldown;
        protected IEnumerator coroutineTextCooldown;

        public StickmanController stickmanController;
        
        protected DurationSkillManager durationSkillManager;

        protected virtual void Awake()
        {
            // Awake runs these steps in order: fetch the cached manager, bind the UI slot, then
            // overwrite duration and cooldown from data.
            durationSkillManager = ComponentCacher.Instance.DurationSkillManager;
            GetControlImage();
            GetSkillData();
            SilentShout.silentShout += SilentShoutCallback;
        }

        public void GetSkillData()
        {
            // Both values come from the data entry at skillNumber, so any duration or cooldown set
            // in the inspector is replaced on Awake.
            duration = MainCharacterData.Instance.ListSkill[skillNumber].Duration;
            cooldown = MainCharacterData.Instance.ListSkill[skillNumber].Cooldown;
        }

        protected void GetControlImage()
        {
            switch (skillNumber)
            {
                // Slot 0 gets only the skill and cooldown images, so textCooldown and lockImage
                // stay unassigned for it.
                case 0:
                    imageSkill = ComponentCacher.Instance.ListImgSkill[0];
                    imageCooldown = ComponentCacher.Instance.ListImgCDSkill[0];
                    break;
                default:
                    imageSkill = ComponentCacher.Instance.ListImgSkill[skillNumber];
                    imageCooldown = ComponentCacher.Instance.ListImgCDSkill[skillNumber];
                    textCooldown = ComponentCacher.Instance.ListTxtCDSkill[skillNumber];
                    lockImage = ComponentCacher.Instance.ListImgLockSkill[skillNumber];
                    lockImage.sprite = skillLockSprite;
                    lockImage.SetNativeSize();
                    break;
            }

            // With no skillSprite, the slot image keeps whatever sprite and enabled state it
            // already had.
            if (skillSprite != null)
            {
                imageSkill.sprite = skillSprite;
                imageSkill.SetNativeSize();
                imageSkill.enabled = true;
            }
        }

        protected void AddListenerToSkillEvent(UnityEngine.Events.UnityAction action)
        {
            // Numbers other than 0 to 3 fall through to default and register nothing, without any
            // error.
            switch (skillNumber)
            {
                case 0:
                    playerInput.ueBaseAttack.AddListener(action);
                    break;
                case 1:
                    playerInput.ueHitSkill1.AddListener(action);
                    break;
                case 2:
                    playerInput.ueHitSkill2.AddListener(action);
                    break;
                case 3:
                    playerInput.ueHitSkill3.AddListener(action);
                    break;
                default:
                    break;
            }
        }

        public virtual void ShowCooldownUI()
        {
            // Stopping the previous countdown keeps two coroutines from writing the text when the
            // cooldown restarts. The fill tween then runs from 1 down to 0 over cooldown seconds
            // and, when it completes, unlocks this skill in playerInput.
            if (coroutineTextCooldown != null)
            {
                StopCoroutine(coroutineTextCooldown);
            }

            // Fill amount decrease by time
            tweenerImageCooldown = DOTween.To(() => 1f, x => imageCooldown.fillAmount = x, 0, cooldown).OnComplete(() => playerInput.SetLockSpecificSkill(skillNumber, false));

            // Show countdown effect
            coroutineTextCooldown = ShowTextCooldown();
            StartCoroutine(coroutineTextCooldown);
        }

        public IEnumerator ShowTextCooldown()
        {
            // The cast truncates the value. With cooldown 3.7 the text shows 3, 2 and 1, each for
            // one second, and then clears. With cooldown 0.5 it shows 0 for one second, skips the
            // loop and then clears.
            int cooldownTime = (int)cooldown;
            textCooldown.text = cooldownTime.ToString(); yield return new WaitForSeconds(1);
            while (cooldownTime > 1)
            {
                cooldownTime--;
                textCooldown.text = cooldownTime.ToString();
                yield return new WaitForSeconds(1);
            }

            textCooldown.text = string.Empty;
        }

        protected virtual bool CheckForValidToUseSkill()
        {
            // An exact float compare works here because the tween ends at 0 and
            // SuddenInterruptSkill writes 0 directly.
            return (!playerInput.isSkillInUse && imageCooldown.fillAmount == 0);
        }
        
        protected virtual void SuddenInterruptSkill()
        {
            if (coroutineTextCooldown != null)
            {
                StopCoroutine(coroutineTextCooldown);
            }
            // Kill stops the tween without completing it, so its OnComplete unlock is not invoked
            // by this path.
            tweenerImageCooldown.Kill();
            imageCooldown.fillAmount = 0;
            textCooldown.text = string.Empty;
        }

        protected virtual void SilentShoutCallback(float duration)
        {
            // The base only checks whether this skill is in use; subclasses override this to end
            // their own effects.
            if (!playerInput.IsUsingSpecificSkill(skillNumber))
            {
                return;
            }
        }

        protected virtual void OnDestroy()
        {
            // The event is static, so it would otherwise keep calling into a destroyed component.
            SilentShout.silentShout -= SilentShoutCallback;
        }
    }
}
