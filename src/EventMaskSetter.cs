/*
 * On wake, clears the event mask of each active camera so none sends mouse events.
 */
using UnityEngine;

public class EventMaskSetter : MonoBehaviour
{
    public void Awake()
    {
        //Cheking
        Camera[] Cams = FindObjectsOfType(typeof(Camera)) as Camera[];
        for (int i = 0; i < Cams.Length; i++)    //Setting
            Cams[i].eventMask = 0;
    }
}
