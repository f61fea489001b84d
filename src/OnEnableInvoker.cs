using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// On enable invoker.
///  + Invoker event when OnEnable method called
/// </summary>
public class OnEnableInvoker : MonoBehaviour
{
    public UnityEvent[] enableEvent;
    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // Runs every time the object is enabled, not only the first time, firing the events in
        // array order.
        for (int i = 0; i < enableEvent.Length; i++)
        {
            enableEvent[i].Invoke();
        }
    }
}
