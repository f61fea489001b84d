/*
 * Fires inspector-assigned UnityEvent arrays at lifecycle points: awakeEvent once in Awake,
 * onEnableEvent on every enable and onDisableEvent on every disable. delayedEvent runs after a
 * delay, either through Invoke by method name or through a coroutine; the coroutine form is
 * cancelled if the object is deactivated before the wait ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    public class OnActivitiveChange : MonoBehaviour
    {
        [SerializeField] private UnityEvent[] onEnableEvent;
        [SerializeField] private UnityEvent[] onDisableEvent;
        [SerializeField] private UnityEvent[] delayedEvent;
        [SerializeField] private UnityEvent[] awakeEvent;

        private void Awake()
        {
            for (int i = 0; i < awakeEvent.Length; ++i)
            {
                awakeEvent[i].Invoke();
            }
        }

        void OnEnable()
        {
            for (int i = 0; i < onEnableEvent.Length; ++i)
            {
                onEnableEvent[i].Invoke();
            }
        }

        void OnDisable()
        {
            for (int i = 0; i < onDisableEvent.Length; ++i)
            {
                onDisableEvent[i].Invoke();
            }
        }

        void DisableObject()
        {
            gameObject.SetActive(false);
        }

        public void InvokeDelayedEvent(float delayTime)
        {
            // The string must match TriggerDelayedEvent exactly; renaming that method breaks this
            // call.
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
            // WaitForSeconds uses scaled time, so a time scale of 0 holds the events back.
            yield return new WaitForSeconds(delayTime);
            TriggerDelayedEvent();
        }
    }
}
