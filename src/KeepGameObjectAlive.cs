using UnityEngine;

/// <summary>
/// Lets a UnityEvent trigger DontDestroyOnLoad on this object.
/// </summary>
public class KeepGameObjectAlive : MonoBehaviour
{
    /// <summary>
    /// DontDestroyOnLoad can only be applied on root object by default, 
    /// so we need to trigger an event to DontDestroyOnLoad a gameobject.
    /// </summary>
    public void KeepObjectAlive()
    {
        DontDestroyOnLoad(gameObject);
    }
}
