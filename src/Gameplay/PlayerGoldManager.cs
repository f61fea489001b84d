using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Gameplay
{
    /// <summary>
    /// Class control gamegold receive from enemy die, ...
    /// </summary>
    public class PlayerGoldManager : MonoBehaviour
    {
        public delegate void MagnetAbility(Transform target);

        [SerializeField]
        private int collectedGold;

        /// <summary>
        /// There is gold, item, use magnet to get 
        /// </summary>
        public static event MagnetAbility magnetAbility;

        /// <summary>
        /// Raise magnet event which get the target to attract items
        /// </summary>
        /// <param name="target"></param>
        public static void InvokeMagetAbility(Transform target)
        {
            // Handlers run before targetTrans and isUsingAbility are updated, so during the event
            // they still see the previous target. Passing null turns the magnet state off.
            if (magnetAbility != null)
                magnetAbility.Invoke(target);
            targetTrans = target;
            isUsingAbility = targetTrans == null ? false : true;
        }

        [SerializeField]
        private int collectedStamina;
        [SerializeField]
        private float runtimeGoldBonusFactor = 1f;
        /// <summary>
        /// Current gold which user collected in a stage
        /// </summary>
        public int CollectedGold
        {
            get { return collectedGold; }
            set { collectedGold = value; }
        }

        public float RuntimeBonusFactor
        {
            get { return runtimeGoldBonusFactor; }
            set 
            { 
                runtimeGoldBonusFactor = value; 
            }
        }

        /// <summary>
        /// Current stamina which user collected in a stage
        /// </summary>
        public int CollectedStamina
        {
            get { return collectedStamina; }
            set { collectedStamina = value; }
        }

        /// <summary>
        /// Particule system play when user get item
        /// </summary>
        public ParticleSystem fxGetItem;
        /// <summary>
        /// Clone object gold show when user get gold
        /// </summary>
        public CloneStore fxGoldStore;
        public GameObject magnetEffect;
        private Transform trans;
        public MainCharacterData mainCharacterData;

        private IEnumerator dualGoldCoroutine;
        private TextMeshManager textMeshManager;
        /// <summary>
        /// Static, so this state is shared by every instance. OnDestroy resets isUsingAbility but
        /// leaves targetTrans as it was.
        /// </summary>
        public static Transform targetTrans = null;
        public static bool isUsingAbility = false;

        /// <summary>
        /// Raises the awake event.
        /// </summary>
        private void Awake()
        {
            GameplayItem.gotItem += GotItemCallback;

            trans = transform;
            textMeshManager = ComponentCacher.Instance.TextMeshManager;

        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        private void OnDestroy()
        {
            GameplayItem.gotItem -= GotItemCallback;
            // Collected gold and stamina are moved into the saved asset here and again on quit.
            // Zeroing them after each transfer keeps a later call from adding them twice.
            isUsingAbility = false;

            // The character's gold bonus is applied only at this point. For example, 100 gold with
            // GoldBonusFactor 0.5 adds (int)(100 * 1.5) = 150.
            BinaryDataManager.Instance.PlayerInGameAsset.Gold += (int)(CollectedGold * (1 + mainCharacterData.GoldBonusFactor));
            CollectedGold = 0;

            BinaryDataManager.Instance.PlayerInGameAsset.Stamina += CollectedStamina;
            CollectedStamina = 0;
        }

        private void OnApplicationQuit()
        {
            BinaryDataManager.Instance.PlayerInGameAsset.Gold += (int)(CollectedGold * (1 + mainCharacterData.GoldBonusFactor));
            CollectedGold = 0;

            BinaryDataManager.Instance.PlayerInGameAsset.Stamina += CollectedStamina;
            CollectedStamina = 0;
        }

        /// <summary>
        /// Callback when user get item
        /// </summary>
        /// <param name="item"></param>
        private void GotItemCallback(EGameplayItem item, float value)
        {
            switch (item)
            {
                case EGameplayItem.GOLD:
                    // The cast truncates: with factor 2, a value of 5 adds 10. With factor 1, a
                    // value of 2.5 adds 2.
                    CollectedGold += (int)(value * runtimeGoldBonusFactor);
                    GenerateFxGoldObject();
                    // Returns rather than breaks, so a plain coin skips the trailing particle play
                    // and only shows the flying clone.
                    return;
                case EGameplayItem.DUALGOLD:
                    // A new pickup restarts the timer rather than stacking. The factor stays 2,
                    // and the duration counts from the latest pickup.
                    if (dualGoldCoroutine != null)
                        StopCoroutine(dualGoldCoroutine);
                    dualGoldCoroutine = MakeDualGoldCoroutine(value);
                    StartCoroutine(dualGoldCoroutine);
                    break;
                case EGameplayItem.HEADSTONE:
                    // Crafting materials go straight into the saved asset, unlike gold and
                    // stamina, which are held until destroy or quit.
                    BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial += (int)value;
                    break;
                case EGameplayItem.HOTDOG:
                    BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial += (int)value;
                    break;
                case EGameplayItem.ICESTONE:
                    BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial += (int)value;
                    break;
                case EGameplayItem.FIRETAIL:
                    BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial += (int)value;
                    break;
                case EGameplayItem.DOGBONE:
                    BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial += (int)value;
                    break;

                case EGameplayItem.PACKGOLD:
                    // Pack gold gets the same runtime multiplier, and the floating text shows the
                    // multiplied amount.
                    int tempValue = (int)(value * runtimeGoldBonusFactor);
                    CollectedGold += tempValue;
                    fxGetItem.Play();
                    textMeshManager.ShowGoldTextMesh(tempValue, trans.position);
                    break;
                case EGameplayItem.STAMINA:
                    // Stamina is never multiplied by the gold bonus.
                    CollectedStamina += (int)value;
                    textMeshManager.ShowStaminaTextMesh((int)value, trans.position);
                    break;
                //when receive other items, just play particule system
                default:
                    fxGetItem.Play();
                    break;
            }

            //play particule system get item
            fxGetItem.Play();
        }

        /// <summary>
        /// Active dual gold feature will change gold gained by x2
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        private IEnumerator MakeDualGoldCoroutine(float duration)
        {
            // The factor is overwritten, not multiplied. A value set through RuntimeBonusFactor is
            // replaced by 2 here and ends as 1.
            runtimeGoldBonusFactor = 2;
            yield return new WaitForSeconds(duration);
            runtimeGoldBonusFactor = 1;
        }

        /// <summary>
        /// Make fx when user get gold by tween position world to screen
        /// </summary>
        private void GenerateFxGoldObject()
        {
            // Uses the first inactive clone in the pool. If every clone is active, no gold effect
            // is shown.
            for (int i = 0; i < fxGoldStore.listCloneTransform.Count; i++)
            {
                if (!fxGoldStore.listCloneTransform[i].gameObject.activeSelf)
                {
                    // isUsingAbility is true only after InvokeMagetAbility received a non-null
                    // target. While it is true, the effect starts at the magnet target instead of
                    // the player.
                    if (isUsingAbility == true)
                    {
                        // Offset by 0.5 on x and y, with z forced to 0.
                        fxGoldStore.listCloneTransform[i].position = new Vector3(targetTrans.position.x + 0.5f, targetTrans.position.y + 0.5f, 0);
                        fxGoldStore.listCloneTransform[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        fxGoldStore.listCloneTransform[i].position = new Vector3(trans.position.x + 0.5f, trans.position.y + 0.5f, 0);
                        fxGoldStore.listCloneTransform[i].gameObject.SetActive(true);
                    }
                    break;
                }                    
            }
        }
    }
}
