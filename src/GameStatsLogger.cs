/*
 * When isTesting is off the object destroys itself; otherwise a Start coroutine samples the frame
 * rate once a second and writes current, lowest and running-average values to three Text fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameStatsLogger : MonoBehaviour
{
    public Text fPS;
    public Text minFPS;
    public Text avgFPS;

    public bool isTesting;


    IEnumerator Start()
    {
        if (false == isTesting)
        {
            Destroy(gameObject);
            yield break;
        }

        int thisFPS = 0;
        int avgFPS = 0;
        int totalCountFPS = 0;
        int totalFPS = 0;
        // Starting at 100 means a rate above 100 never becomes the shown minimum.
        int minFPS = 100;

        while (true)
        {
            // Truncated to int: a 0.016 s frame gives 62.5, shown as 62.
            thisFPS = (int)(1 / Time.deltaTime);
            fPS.text = thisFPS.ToString();

            if (thisFPS < minFPS)
            {
                minFPS = thisFPS;
                this.minFPS.text = minFPS.ToString();
            }
            totalFPS += thisFPS;
            ++totalCountFPS;

            avgFPS = totalFPS / totalCountFPS;
            this.avgFPS.text = avgFPS.ToString();
            yield return new WaitForSeconds(1f);
        }
    }





}
