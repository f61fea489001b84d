/*
 * Shows a pending reward from NotificationManager as a popup and grants it when the popup is
 * closed. ActivateRewardPanel runs at start and each time the app regains focus. It hides the
 * panel when there is no reward key or the key is "Sale Off"; otherwise it loads an icon named
 * after the key and plays the open animation. ClosePanel applies the reward by key and then clears
 * the key and value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CanvasRewardNotification : MonoBehaviour
    {
        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private Text rewardValue;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private CanvasAsset canvasAsset;
        [SerializeField]
        private CanvasPet canvasPet;

        private void Start()
        {
            ActivateRewardPanel();
        }

        public void ActivateRewardPanel()
        {
            // Input is enabled first, and every early exit below turns it off again through
            // DeactivatePanel.
            ActivatePanel();
            try
            {
                switch (NotificationManager.Instance.notificationRewardData.RewardKey)
                {
                    // No key, an empty key and "Sale Off" all have no reward to show here.
                    case null:
                    case "":
                    case "Sale Off":
                        DeactivatePanel();

                        return;
                }
                // The icon's file name equals the reward key inside this Resources folder.
                rewardIcon.sprite = Resources.Load<Sprite>("Texture/Reward Notification/" + NotificationManager.Instance.notificationRewardData.RewardKey);
                rewardIcon.SetNativeSize();
                Animator anim = GetComponent<Animator>();
                anim.enabled = true;
                anim.SetTrigger("Open");
                rewardValue.text = string.Format("x{0}", NotificationManager.Instance.notificationRewardData.RewardValue);
            }
            catch
            {
                // Any exception while showing the reward hides the panel instead.
                DeactivatePanel();
            }
        }

        /// <summary>
        /// Gold and stamina go through canvasAsset. A material key adds to the matching material
        /// counter and refreshes the pet canvas, passing pet number 1 to 5, but only while that
        /// pet's data is not Available. Otherwise the panel is just hidden and nothing is added.
        /// </summary>
        public void ClosePanel()
        {
            this.GetComponent<Animator>().SetTrigger("Close");
            switch (NotificationManager.Instance.notificationRewardData.RewardKey)
            {
                case "Gold":
                    canvasAsset.ModifyGoldAsset(NotificationManager.Instance.notificationRewardData.RewardValue);
                    break;
                case "Stamina":
                    canvasAsset.ModifyStaminaAsset(NotificationManager.Instance.notificationRewardData.RewardValue);
                    break;

                case "Material Headstone":
                    if (!BinaryDataManager.Instance.Pet1Data.Available)
                    {
                        BinaryDataManager.Instance.PlayerInGameAsset.HeadstoneMaterial += NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset(1);
                    }
                    else
                    {
                        DeactivatePanel();
                    }
                    break;
                case "Material Dog Bone":
                    if (!BinaryDataManager.Instance.Pet2Data.Available)
                    {
                        BinaryDataManager.Instance.PlayerInGameAsset.DogBoneMaterial += NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset(2);
                    }
                    else
                    {
                        DeactivatePanel();
                    }
                    break;
                case "Material Hot Dog":
                    if (!BinaryDataManager.Instance.Pet3Data.Available)
                    {
                        BinaryDataManager.Instance.PlayerInGameAsset.HotdogMaterial += NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset(3);
                    }
                    else
                    {
                        DeactivatePanel();
                    }
                    break;
                case "Material Fire Tail":
                    if (!BinaryDataManager.Instance.Pet4Data.Available)
                    {
                        BinaryDataManager.Instance.PlayerInGameAsset.FireTailMaterial += NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset(4);
                    }
                    else
                    {
                        DeactivatePanel();
                    }
                    break;
                case "Material Ice Stone":
                    if (!BinaryDataManager.Instance.Pet5Data.Available)
                    {
                        BinaryDataManager.Instance.PlayerInGameAsset.IceStoneMaterial += NotificationManager.Instance.notificationRewardData.RewardValue;
                        canvasPet.PresentMaterialValue();
                        canvasPet.PresentMaterialAsset(5);
                    }
                    else
                    {
                        DeactivatePanel();
                    }
                    break;
                case "":
                    DeactivatePanel();
                    break;
            }
            // Cleared for every key, so regaining focus neither shows nor pays the same reward
            // again.
            NotificationManager.Instance.notificationRewardData.RewardKey = string.Empty;
            NotificationManager.Instance.notificationRewardData.RewardValue = 0;
        }
        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                ActivateRewardPanel();
            }
        }

        /// <summary>
        /// Hides the panel without deactivating the GameObject: alpha goes to 0 and interaction and
        /// raycasts are turned off, so clicks pass to the UI beneath. The Animator is disabled as
        /// well.
        /// </summary>
        public void DeactivatePanel()
        {
            GetComponent<Animator>().enabled = false;
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            rewardValue.text = string.Empty;
        }

        /// <summary>
        /// Only restores input; alpha is not set here.
        /// </summary>
        public void ActivatePanel()
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
    }
}
