/*
 * Places pooled gold pieces in patterns picked at random from two lists of GroupOfGold layouts,
 * one for gameplay items and one for scene switches. Start waits until ComponentCacher reports a
 * PlayerMovement and then fires doneGenerateGold. Each generator coroutine walks the chosen
 * layout, reuses the first inactive transform in goldStore for each position, and activates one
 * piece per fixed update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class GoldGenerator : MonoBehaviour
    {
        public CloneStore goldStore;
        public List<GroupOfGold> listGameplayGoldData;
        public List<GroupOfGold> listSwitchingStateGoldData;
        public UnityEvent doneGenerateGold;

        private IEnumerator Start()
        {
            // Polls once per physics step; if PlayerMovement never appears, doneGenerateGold never
            // fires.
            while (ComponentCacher.Instance.PlayerMovement == null)
            {
                yield return new WaitForFixedUpdate();
            }
            doneGenerateGold.Invoke();
        }

        public IEnumerator GenerateGoldSwitchingScene(Vector3 rootPosition)
        {
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count
            // - 1 can be picked; the list must not be empty.
            GroupOfGold _selectedData = listSwitchingStateGoldData[Random.Range(0, listSwitchingStateGoldData.Count)];
            for (int i = 0; i < _selectedData.ListGoldPosition.Count; i++)
            {
                for (int j = 0; j < goldStore.listCloneTransform.Count; j++)
                {
                    if (!goldStore.listCloneTransform[j].gameObject.activeSelf)
                    {
                        // World position is root plus layout offset with z forced to 0: root (10,
                        // 2) and offset (1.5, -0.5) give (11.5, 1.5, 0).
                        goldStore.listCloneTransform[j].position = new Vector3(
                                                              rootPosition.x + _selectedData.ListGoldPosition[i].x,
                                                              rootPosition.y + _selectedData.ListGoldPosition[i].y,
                              0
                            );

                        goldStore.listCloneTransform[j].gameObject.SetActive(true);
                        // Stops at the first free clone; if every clone is active, this position
                        // gets no gold.
                        break;
                    }
                }
                yield return new WaitForFixedUpdate();
            }
        }

        public IEnumerator GenerateGoldGameplayItem(Vector3 rootPosition)
        {
            GroupOfGold tempData = listGameplayGoldData[Random.Range(0, listGameplayGoldData.Count)];

            for (int i = 0; i < tempData.ListGoldPosition.Count; i++)
            {
                for (int j = 0; j < goldStore.listCloneTransform.Count; j++)
                {
                    if (!goldStore.listCloneTransform[j].gameObject.activeSelf)
                    {
                        goldStore.listCloneTransform[j].position = new Vector3(
                            rootPosition.x + tempData.ListGoldPosition[i].x,
                            rootPosition.y + tempData.ListGoldPosition[i].y,
                            0
                            );

                        goldStore.listCloneTransform[j].gameObject.SetActive(true);
                        break;
                    }
                }
                yield return new WaitForFixedUpdate();
            }
        }

    }
}
