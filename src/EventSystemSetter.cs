/*
 * Its Awake is empty, so adding this component changes nothing at runtime.
 */
using UnityEngine;

public class EventSystemSetter : MonoBehaviour
{
    private void Awake()
    {
    }
}
