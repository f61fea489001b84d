// Stand-in for EasyTouch (global namespace): swipe events raised by the host's `swipe` command through EasyTouch.RaiseSwipe.
using System;
using UnityEngine;

public class EasyTouch
{
    public enum SwipeDirection
    {
        Up,
        Down
    }

    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);

    public static event SwipeStartHandler On_SwipeStart;
    public static event SwipeHandler On_Swipe;
    public static event SwipeEndHandler On_SwipeEnd;

    /// <summary>
    /// Host hook: one swipe in the given direction ending at a screen point raises On_SwipeStart, On_Swipe and On_SwipeEnd.
    /// </summary>
    public static void RaiseSwipe(SwipeDirection dir, Vector2 screenPoint)
    {
        if (On_SwipeStart != null)
            PluginRunner.Run(() => On_SwipeStart(new Gesture(dir, screenPoint)));
        if (On_Swipe != null)
            PluginRunner.Run(() => On_Swipe(new Gesture(dir, screenPoint)));
        if (On_SwipeEnd != null)
            PluginRunner.Run(() => On_SwipeEnd(new Gesture(dir, screenPoint)));
    }
}

public class Gesture
{
    public EasyTouch.SwipeDirection swipe;
    public Vector2 position;

    public Gesture(EasyTouch.SwipeDirection swipe, Vector2 position)
    {
        this.swipe = swipe;
        this.position = position;
    }

    /// <summary>
    /// The touch point in world space, z units in front of the main (orthographic) camera.
    /// </summary>
    public Vector3 GetTouchToWorldPoint(float z)
    {
        Camera cam = Camera.main;
        if (cam == null)
            return new Vector3(position.x, position.y, z);
        float halfHeight = cam.orthographicSize;
        float halfWidth = halfHeight * Screen.width / Screen.height;
        Vector3 c = cam.transform.position;
        return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
            c.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
            c.z + z);
    }
}
