/*
 * Holds three lists of UnityEvents and fires all of them or one by index; the damage and sound
 * lists are kept apart, and a sound event fires only while SoundManager.Instance.soundOn is true.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Gameplay
{
    public class AnimationEventTrigger : MonoBehaviour
    {
        public UnityEvent[] listEvents;
        public List<UnityEvent> makeDamageEvents;
        public List<UnityEvent> makeSoundEvents;

        void InvokeAllEvents()
        {
            for (int i = 0; i < listEvents.Length; ++i)
            {
                listEvents[i].Invoke();
            }
        }
        void InvokeSpecificEvent(int index)
        {
            // index must lie in 0 to Length - 1, or the array access throws.
            listEvents[index].Invoke();
        }

        void InvokeDamageEvent()
        {
            for (int i = 0; i < makeDamageEvents.Count; ++i)
            {
                makeDamageEvents[i].Invoke();
            }
        }

        void InvokeSpecificDamageEvent(int eventID)
        {
            makeDamageEvents[eventID].Invoke();
        }

        void InvokeSpecificSoundEvent(int eventID)
        {
            if (SoundManager.Instance.soundOn)
                makeSoundEvents[eventID].Invoke();
        }
    }
}
