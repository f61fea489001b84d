using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Gold and stamina shown in the menu. Spending and earning go through here so the saved
    /// values and the texts change together.
    /// </summary>
    public class CanvasAsset : MonoBehaviour
    {
        [SerializeField] private Text textGold;
        [SerializeField] private Text textStamina;

        private void Start()
        {
            ShowGold();
            ShowStamina();
        }

        /// <summary>
        /// Spending exactly all remaining gold is allowed; a refusal flashes the gold text. Takes a
        /// float because hero prices are floats.
        /// </summary>
        public bool CheckForGoldConsume(float consume)
        {
            if (consume <= BinaryDataManager.Instance.PlayerInGameAsset.Gold)
            {
                return true;
            }
            else
            {
                StartCoroutine(MakeTextGoldEffect());
                return false;
            }
        }

        /// <summary>
        /// Pass a negative value to spend gold.
        /// </summary>
        public void ModifyGoldAsset(float value)
        {
            BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold((int)value);
            ShowGold();
        }

        public bool CheckForConsumeStamina(int consume)
        {
            return consume <= BinaryDataManager.Instance.PlayerInGameAsset.Stamina;
        }

        /// <summary>
        /// Pass a negative value to spend stamina.
        /// </summary>
        public void ModifyStaminaAsset(int value)
        {
            BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(value);
            ShowStamina();
        }

        private void ShowGold()
        {
            textGold.text = BinaryDataManager.Instance.PlayerInGameAsset.Gold.ToString();
        }

        private void ShowStamina()
        {
            textStamina.text = BinaryDataManager.Instance.PlayerInGameAsset.Stamina.ToString();
        }

        private IEnumerator MakeTextGoldEffect()
        {
            // Flashes the gold text three times, 0.1 s per colour, about 0.6 s in all.
            Color pink = new Color(1f, 0.3f, 0.3f);
            for (int i = 0; i < 3; i++)
            {
                textGold.color = pink;
                yield return new WaitForSeconds(0.1f);
                textGold.color = Color.white;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
