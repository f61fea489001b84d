// Stand-in for the Android "Vibration" utility script: prints the vibration.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        Debug.Log("[Vibration] " + milliseconds + " ms");
    }
}
