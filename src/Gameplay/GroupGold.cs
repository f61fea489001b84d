/*
 * Each time the object is enabled, a coroutine activates the objects in listGold one per fixed
 * update, in list order; deactivating the object stops the sequence partway.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class GroupGold : MonoBehaviour
    {
        public List<GameObject> listGold;

        private void OnEnable()
        {
            StartCoroutine(SetActiveUnit());
        }

        private IEnumerator SetActiveUnit()
        {
            for (int i = 0; i < listGold.Count; i++)
            {
                listGold[i].SetActive(true);
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
