/*
 * Manages floating score, gold and stamina texts. On Start it moves each pooled point text, plus
 * the gold and stamina texts, to the UI sorting layer and parents them to the main camera.
 * ShowPointTextMesh reuses the first inactive pooled text. Gold and stamina each have a single
 * text that is rewritten and shown 0.5 right of and 3 above the given point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Gameplay
{
    public class TextMeshManager : MonoBehaviour
    {
        public List<TextMesh> listTextMesh;   
        /// <summary>
        /// The text mesh gold.
        /// </summary>
        [SerializeField]
        TextMesh textMeshGold;
        /// <summary>
        /// The text mesh stamina.
        /// </summary>
        [SerializeField]
        TextMesh textMeshStamina;
        public static Vector3 textMeshPosition;
        IEnumerator Start()
        {
            int i = 0;
            while (i < listTextMesh.Count)
            {
                listTextMesh[i].GetComponent<MeshRenderer>().sortingLayerName = "UI";
                // Parenting to the camera makes these texts move with the view.
                listTextMesh[i].transform.parent = Camera.main.transform;
                // Yielding on each iteration spreads the setup over frames, so texts later in the
                // list are not yet re-parented during the first frames.
                yield return null;
                i ++;
            }
            textMeshGold.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            textMeshGold.transform.parent = Camera.main.transform;
            textMeshStamina.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            textMeshStamina.transform.parent = Camera.main.transform;
        }
        /// <summary>
        /// Shows the point text mesh.
        /// </summary>
        /// <param name="bonusValue">Bonus value.</param>
        /// <param name="position">Position.</param>
        public void ShowPointTextMesh(int bonusValue, Vector3 position)
        {
            for (int i = 0; i < listTextMesh.Count; i ++)
            {
                // If all pooled texts are active, the bonus is not shown. For example, a pool of 5
                // shows at most 5 texts at a time.
                if (!listTextMesh[i].gameObject.activeSelf)
                {
                    listTextMesh[i].text = string.Format("+{0}", bonusValue);
                    listTextMesh[i].transform.position = position;
                    listTextMesh[i].gameObject.SetActive(true);
                    return;
                }
            }
        }
        /// <summary>
        /// Shows the gold text mesh.
        /// </summary>
        /// <param name="bonusValue">Bonus value.</param>
        /// <param name="position">Position.</param>
        public void ShowGoldTextMesh(int bonusValue, Vector3 position)
        {
            textMeshGold.text = string.Format("+{0}", bonusValue);
            // For example, a point at (2, 1) places the text at (2.5, 4, 0); z is always forced to
            // 0.
            textMeshGold.transform.position = new Vector3(position.x + 0.5f, position.y + 3f, 0f);
            textMeshGold.gameObject.SetActive(true);
        }
        /// <summary>
        /// Shows the stamina text mesh.
        /// </summary>
        /// <param name="bonusValue">Bonus value.</param>
        /// <param name="position">Position.</param>
        public void ShowStaminaTextMesh(int bonusValue, Vector3 position)
        {
            textMeshStamina.text = string.Format("+{0}", bonusValue);
            textMeshStamina.transform.position = new Vector3(position.x + 0.5f, position.y + 3f, 0f);
            textMeshStamina.gameObject.SetActive(true);
        }
    }
}
