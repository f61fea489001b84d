/*
 * Routes touches on the on-screen jump, attack and three skill buttons to the StickmanController,
 * and keeps the skill buttons' raycast flags and lock images in step with the game state. Awake
 * caches the skill images and their "Image Lock" children by scene path and subscribes to state
 * changes. START wires the skill buttons and enables the canvas raycaster, and LOSE disables it.
 * Each button owns one reusable EventTrigger.Entry, which the Add methods clear, bind to
 * PointerDown and re-add, so a button carries one action at a time. The lock images also serve as
 * state: IsSkillInUse switches them and IsUsingSpecificSkill reads them back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Gameplay
{
    /// <summary>
    /// Player input component.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {

        private StickmanController stickmanController;
        /// <summary>
        /// Each button is found by scene path on the first call to its Add method and stays null
        /// until then.
        /// </summary>
        private EventTrigger btnJump, btnAttack, btnSkill1, btnSkill2, btnSkill3;
        [HideInInspector]
        public bool isSkillInUse = false;
        [HideInInspector]
        public UnityEvent ueBaseAttack;
        [HideInInspector]
        public UnityEvent ueHitSkill1, ueHitSkill2, ueHitSkill3;
        /// <summary>
        /// One entry per button is kept for the component's lifetime, so that Remove can take out
        /// exactly the entry that Add put in.
        /// </summary>
        private EventTrigger.Entry entryAttack = new EventTrigger.Entry();
        private EventTrigger.Entry entryJump = new EventTrigger.Entry();
        private EventTrigger.Entry entrySkill1 = new EventTrigger.Entry();
        private EventTrigger.Entry entrySkill2 = new EventTrigger.Entry();
        private EventTrigger.Entry entrySkill3 = new EventTrigger.Entry();
        private Image imageSkill1, imageSkill2, imageSkill3;
        private Image imageLockSkill1, imageLockSkill2, imageLockSkill3;
        /// <summary>
        /// Disabling this raycaster stops the whole controller canvas from receiving pointer
        /// events.
        /// </summary>
        private GraphicRaycaster grapRaycaster;

        void Awake()
        {
            stickmanController = GetComponent<StickmanController>();
            grapRaycaster = GameObject.Find("Canvas Controller").GetComponent<GraphicRaycaster>();

            imageSkill1 = GameObject.Find("Canvas Controller/Button Skill 1").GetComponent<Image>();
            imageLockSkill1 = imageSkill1.rectTransform.FindChild("Image Lock").GetComponent<Image>();
            imageSkill2 = GameObject.Find("Canvas Controller/Button Skill 2").GetComponent<Image>();
            imageLockSkill2 = imageSkill2.rectTransform.FindChild("Image Lock").GetComponent<Image>();
            imageSkill3 = GameObject.Find("Canvas Controller/Button Skill 3").GetComponent<Image>();
            imageLockSkill3 = imageSkill3.rectTransform.FindChild("Image Lock").GetComponent<Image>();

            GameStateManager.gameStateChanged += GameStateCallback;
        }

        /// <summary>
        /// Callback play when game state changed
        /// </summary>
        /// <param name="state"></param>
        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    SetSkillControlButton();
                    SetLockControl(true);
                    break;
                case GameState.LOSE:
                    SetLockControl(false);
                    break;
                case GameState.BOSSEXPLOSE:
                    // Only sets the flag when numberOfBoss is zero. It neither clears the flag
                    // otherwise nor touches the lock images.
                    if (ComponentCacher.Instance.StageManager.numberOfBoss == 0)
                        isSkillInUse = true;
                    break;
                case GameState.COMEOUTPORTAL:
                    // With inUse false the skill number is ignored, and all three lock images are
                    // hidden.
                    IsSkillInUse(false, 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set lock control when player die
        /// </summary>
        /// <param name="value"></param>
        public void SetLockControl(bool value)
        {
            // True lets every controller button receive touches; false blocks them all. START
            // passes true and LOSE passes false.
            grapRaycaster.enabled = value;
        }

        public void SetLockAllSkill(bool value)
        {
            // raycastTarget true makes a button respond, so true here means unlocked.
            imageSkill1.raycastTarget = value;
            imageSkill2.raycastTarget = value;
            imageSkill3.raycastTarget = value;
        }

        /// <summary>
        /// Despite the parameter names, each argument is the raycast flag itself, so true leaves
        /// that button responsive.
        /// </summary>
        public void SetLockSpecificSkill(bool lock1, bool lock2, bool lock3)
        {
            imageSkill1.raycastTarget = lock1;
            imageSkill2.raycastTarget = lock2;
            imageSkill3.raycastTarget = lock3;
        }

        /// <summary>
        /// Unlike the other overload, this one inverts its flag: SetLockSpecificSkill(2, true) sets
        /// imageSkill2.raycastTarget to false. Numbers outside 1 to 3 change nothing.
        /// </summary>
        public void SetLockSpecificSkill(int skillNumber, bool isLocked)
        {
            switch (skillNumber)
            {
                case 1:
                    imageSkill1.raycastTarget = !isLocked;
                    break;
                case 2:
                    imageSkill2.raycastTarget = !isLocked;
                    break;
                case 3:
                    imageSkill3.raycastTarget = !isLocked;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Binds the three skill buttons to HitSkill1 to HitSkill3, which pass 1, 2 or 3 to
        /// StickmanController.PointerDownSkill. The jump and attack buttons are bound through their
        /// own Add methods, for example by PlayerBaseAttack at BOSSEXPLOSE.
        /// </summary>
        public void SetSkillControlButton()
        {
            AddCharacterSkill1Listener(HitSkill1);
            AddCharacterSkill2Listener(HitSkill2);
            AddCharacterSkill3Listener(HitSkill3);
        }

        public void UnsetAllControlButton()
        {
            // Each Remove method reads its button field, so every button must already have been
            // found by its Add method.
            RemoveCharacterAttackListener();
            RemoveCharacterJumpListener();
            RemoveCharacterSkill1Listener();
            RemoveCharacterSkill2Listener();
            RemoveCharacterSkill3Listener();
        }

        public void HitJump()
        {
            stickmanController.PointerDownJump();
        }

        public void HitAttack()
        {
            stickmanController.PointerDownAttack();
        }

        public void HitSkill1()
        {
            stickmanController.PointerDownSkill(1);
        }

        public void HitSkill2()
        {
            stickmanController.PointerDownSkill(2);
        }

        public void HitSkill3()
        {
            stickmanController.PointerDownSkill(3);
        }

        /// <summary>
        /// Invoke skill event listener registered
        /// </summary>
        /// <param name="skill"></param>
        public void UseSkill(int skill)
        {
            // Skill numbers other than 1, 2 and 3 invoke nothing.
            switch (skill)
            {
                case 1:
                    ueHitSkill1.Invoke();
                    break;
                case 2:
                    ueHitSkill2.Invoke();
                    break;
                case 3:
                    ueHitSkill3.Invoke();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Activate lock for all skill when player have set skill in use
        /// </summary>
        /// <param name="skillNumber"></param>
        /// <param name="inUse"></param>
        public void IsSkillInUse(bool inUse, int skillNumber)
        {
            // The flag is written before the switch, whatever skill number is passed.
            isSkillInUse = inUse;

            if (inUse)
            {
                // Shows the lock image on every skill except the active one. Any other number,
                // such as 0, locks all three.
                switch (skillNumber)
                {
                    case 1:
                        imageLockSkill2.enabled = true;
                        imageLockSkill3.enabled = true;
                        break;
                    case 2:
                        imageLockSkill1.enabled = true;
                        imageLockSkill3.enabled = true;
                        break;
                    case 3:
                        imageLockSkill1.enabled = true;
                        imageLockSkill2.enabled = true;
                        break;
                    default:
                        imageLockSkill1.enabled = true;
                        imageLockSkill2.enabled = true;
                        imageLockSkill3.enabled = true;
                        break;
                }
            }
            else
            {
                // Clearing always hides all three lock images, whatever skillNumber is passed.
                imageLockSkill1.enabled = false;
                imageLockSkill2.enabled = false;
                imageLockSkill3.enabled = false;
            }

        }

        public bool IsUsingSpecificSkill(int skillNumber)
        {
            // True only when the given skill's lock image is off and the other two are on, which
            // is the pattern IsSkillInUse(true, n) leaves behind. After IsSkillInUse(true, 2),
            // images 1 and 3 are on and 2 is off, so skill 2 returns true and skills 1 and 3
            // return false. After IsSkillInUse(true, 0) all three images are on, so every number
            // returns false.
            switch (skillNumber)
            {
                case 1:
                    return !imageLockSkill1.enabled && imageLockSkill2.enabled && imageLockSkill3.enabled;
                case 2:
                    return imageLockSkill1.enabled && !imageLockSkill2.enabled && imageLockSkill3.enabled;
                case 3:
                    return imageLockSkill1.enabled && imageLockSkill2.enabled && !imageLockSkill3.enabled;
                default:
                    return false;
            }
        }

        public void AddCharacterJumpListener(UnityAction action)
        {
            if (btnJump == null)
            {
                btnJump = GameObject.Find("Canvas Controller/Button Jump").GetComponent<EventTrigger>();
            }
            // The old listener is cleared and the entry removed before the new one is added, so
            // repeated calls replace the action rather than stacking it or adding the entry to the
            // triggers list twice.
            RemoveCharacterJumpListener();
            entryJump.eventID = EventTriggerType.PointerDown;
            // The pointer event data is discarded, and only the stored action runs.
            entryJump.callback.AddListener((eventData) => { action.Invoke(); });
            btnJump.triggers.Add(entryJump);
        }

        public void AddCharacterAttackListener(UnityAction action)
        {
            if (btnAttack == null)
            {
                btnAttack = GameObject.Find("Canvas Controller/Button Attack").GetComponent<EventTrigger>();
            }
            RemoveCharacterAttackListener();
            entryAttack.eventID = EventTriggerType.PointerDown;
            entryAttack.callback.AddListener((eventData) => { action.Invoke(); });
            btnAttack.triggers.Add(entryAttack);
        }

        public void AddCharacterSkill1Listener(UnityAction action)
        {
            if (btnSkill1 == null)
            {
                btnSkill1 = GameObject.Find("Canvas Controller/Button Skill 1").GetComponent<EventTrigger>();
            }
            RemoveCharacterSkill1Listener();
            entrySkill1.eventID = EventTriggerType.PointerDown;
            entrySkill1.callback.AddListener((eventData) => { action.Invoke(); });
            btnSkill1.triggers.Add(entrySkill1);
        }

        public void AddCharacterSkill2Listener(UnityAction action)
        {
            if (btnSkill2 == null)
            {
                btnSkill2 = GameObject.Find("Canvas Controller/Button Skill 2").GetComponent<EventTrigger>();
            }
            RemoveCharacterSkill2Listener();
            entrySkill2.eventID = EventTriggerType.PointerDown;
            entrySkill2.callback.AddListener((eventData) => { action.Invoke(); });
            btnSkill2.triggers.Add(entrySkill2);
        }

        public void AddCharacterSkill3Listener(UnityAction action)
        {
            if (btnSkill3 == null)
            {
                btnSkill3 = GameObject.Find("Canvas Controller/Button Skill 3").GetComponent<EventTrigger>();
            }
            RemoveCharacterSkill3Listener();
            entrySkill3.eventID = EventTriggerType.PointerDown;
            entrySkill3.callback.AddListener((eventData) => { action.Invoke(); });
            btnSkill3.triggers.Add(entrySkill3);
        }

        public void RemoveCharacterAttackListener()
        {
            // Clearing the callback and removing the entry both leave the entry ready for the next
            // Add. If the entry is not in the list, List.Remove just returns false.
            // PlayerBaseAttack calls this at FINISHBOSS.
            entryAttack.callback.RemoveAllListeners();
            btnAttack.triggers.Remove(entryAttack);
        }

        public void RemoveCharacterJumpListener()
        {
            entryJump.callback.RemoveAllListeners();
            btnJump.triggers.Remove(entryJump);
        }

        public void RemoveCharacterSkill1Listener()
        {
            entrySkill1.callback.RemoveAllListeners();
            btnSkill1.triggers.Remove(entrySkill1);
        }

        public void RemoveCharacterSkill2Listener()
        {
            entrySkill2.callback.RemoveAllListeners();
            btnSkill2.triggers.Remove(entrySkill2);
        }

        public void RemoveCharacterSkill3Listener()
        {
            entrySkill3.callback.RemoveAllListeners();
            btnSkill3.triggers.Remove(entrySkill3);
        }

        void OnDestroy()
        {
            // Unsubscribes from the static state event so the event stops calling back into this
            // destroyed component.
            GameStateManager.gameStateChanged -= GameStateCallback;
        }
    }
}
