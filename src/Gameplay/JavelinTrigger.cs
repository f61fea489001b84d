/*
 * Fires javelins in timed volleys. TriggerJavelin starts one fire coroutine every 0.5 s. Each
 * coroutine takes the first inactive warning marker, gives it a random local y between -1.5 and 2,
 * and shows it for warningTime. It then hides the marker and places the first inactive pooled
 * javelin 3 units right of it. Start raises doneGenerateClone once.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;

namespace Gameplay
{
    public class JavelinTrigger : MonoBehaviour
    {
        public float warningTime;
        public Transform cameraTrans;
        public CloneStore javelinStore;
        public UnityEvent doneGenerateClone;
        public List<Transform> listJavelinWarning;

        void Start()
        {
            doneGenerateClone.Invoke();
        }
        /// <summary>
        /// Fires a few number of javelin.
        /// </summary>
        /// <param name="numberOfJavelin">Number of javelin.</param>
        public IEnumerator TriggerJavelin(int numberOfJavelin)
        {
            // TriggerJavelin is an iterator, so callers must run it with StartCoroutine. For
            // example, 3 javelins start their warnings at 0, 0.5 and 1 s.
            for (int i = 0; i < numberOfJavelin; i ++)
            {
                StartCoroutine(JavelinFireCoroutine());
                yield return new WaitForSeconds(0.5f);
            }
        }
        /// <summary>
        /// Fires a javelin.
        /// </summary>
        /// <param name="warningIndex">Warning index.</param>
        void FireAJavelin(int warningIndex)
        {
            // If every pooled javelin is already active, this shot is skipped without notice.
            for (int i = 0; i < javelinStore.listCloneTransform.Count; i ++)
            {
                if (!javelinStore.listCloneTransform[i].gameObject.activeSelf)
                {
                    javelinStore.listCloneTransform[i].position =
                        new Vector3(listJavelinWarning[warningIndex].position.x + 3f, listJavelinWarning[warningIndex].position.y, 0f);
                    javelinStore.listCloneTransform[i].gameObject.SetActive(true);
                    return;
                }
            }
        }
        /// <summary>
        /// Javelins the fire coroutine.
        /// </summary>
        /// <returns>The fire coroutine.</returns>
        IEnumerator JavelinFireCoroutine()
        {
            // If all warning markers are in use, this coroutine does nothing, so a volley can
            // produce fewer javelins than requested.
            for (int i = 0; i < listJavelinWarning.Count; i ++)
            {
                if (!listJavelinWarning[i].gameObject.activeSelf)
                {
                    listJavelinWarning[i].localPosition = new Vector3
                        (listJavelinWarning[i].localPosition.x, Random.Range(-1.5f, 2), listJavelinWarning[i].localPosition.z);
                    listJavelinWarning[i].gameObject.SetActive(true);
                    // The marker stays reserved while it is shown, because its active flag keeps
                    // other coroutines from picking it.
                    yield return new WaitForSeconds(warningTime);
                    listJavelinWarning[i].gameObject.SetActive(false);
                    FireAJavelin(i);
                    break;
                }
            }
        }
    }
}
