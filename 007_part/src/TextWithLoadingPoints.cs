/*
 * Appends up to three dots to a text label in a repeating four-second cycle, with the label's
 * first text kept as the base.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TextWithLoadingPoints : MonoBehaviour
{
    public TMP_Text text;
    string savedText;
    string points;
    float time;
    bool started;
    IEnumerator Start()
    {
        // Waits one frame before reading the label, so text assigned during other scripts' Start
        // is included in the base.
        yield return null;
        savedText = text.text;
        started = true;
    }


    // Update is called once per frame
    void Update()
    {
        if(started)
        {
            time += Time.deltaTime;
            // At 1.5 seconds one dot shows; once the timer passes 4, it and the dots reset.
            if(time>4)
            {
                time = 0;
                points = "";
            }
            else if(time > 3)
            {
                points = "...";
            }
            else if(time>2)
            {
                points = "..";
            }
            else if(time>1)
            {
                points = ".";
            }
            text.text= savedText + points;
        }
    }
}
