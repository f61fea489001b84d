using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// On disable invoker.
///  + Invoke event when OnDisable method called
/// </summary>
public class OnDisableInvoker : MonoBehaviour
{
    public UnityEvent[] disableEvent;
    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        // Runs every time the component or its object is disabled, firing the events in array
        // order.
        for(int i = 0; i < disableEvent.Length; i++)
        {
            disableEvent[i].Invoke();
        }
    }
}
