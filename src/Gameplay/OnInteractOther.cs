/*
 * On any 2D trigger entry, invokes each onInteractEvent in order. InvokeDelayEvent schedules every
 * delayEvent to run once after the given number of seconds.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Gameplay
{
    public class OnInteractOther : MonoBehaviour {
        [SerializeField]
        UnityEvent[] onInteractEvent;
        [SerializeField]
        UnityEvent[] delayEvent;

        void OnTriggerEnter2D()
        {
            for (int i = 0; i < onInteractEvent.Length; i ++)
            {
                onInteractEvent[i].Invoke();
            }
        }
        /// <summary>
        /// This are mandatory when using the event's API.
        /// </summary>
        /// <param name="delayTime">Delay time.</param>
        public void InvokeDelayEvent(float delayTime)
        {
            // Invoke finds InvokeAllEvent by its name string, so renaming that method silently
            // breaks the delay. Each call schedules another run.
            Invoke("InvokeAllEvent", delayTime);
        }
        void InvokeAllEvent()
        {
            for (int i = 0; i < delayEvent.Length; i ++)
            {
                delayEvent[i].Invoke();
            }
        }
    }
}
