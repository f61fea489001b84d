/*
 * Runs every UnityEvent in delayedEvent after a given delay, either through Invoke, which finds
 * TriggerDelayedEvent by its string name, or through a coroutine that waits with WaitForSeconds
 * and then calls the same method.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

    public class DelayedEventInvoker : MonoBehaviour
    {
        public UnityEvent[] delayedEvent;

        public void InvokeDelayedEvent(float delayTime)
        {
            Invoke("TriggerDelayedEvent", delayTime);
        }
        public void InvokeCoroutineDelayFunction(float delayTime)
        {
            StartCoroutine(CoroutineInvokeDelayFunction(delayTime));
        }

        void TriggerDelayedEvent()
        {
            for (int i = 0; i < delayedEvent.Length; ++i)
            {
                delayedEvent[i].Invoke();
            }
        }
        IEnumerator CoroutineInvokeDelayFunction(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            TriggerDelayedEvent();
        }

    }
