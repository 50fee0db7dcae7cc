/*
 * Keeps an on-screen log of the last 10 lines and survives scene loads. The log text sits under
 * the child path Text/Text, and clickToggle shows or hides its parent panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;


public class DebugConsole : BGBehaviour
{

    public static DebugConsole instance;
    public List<string> lines;
    public Text text;

    public void Awake()
    {
        instance = this;
        lines = new List<string>();
        DontDestroyOnLoad(gameObject);
        text = transform.Find("Text").Find("Text").gameObject.GetComponent<Text>();


    }

    public void setLang(string l)
    {
        LocalizationManager.CurrentLanguageCode = l;
        traceDebug("lang", LocalizationManager.CurrentLanguageCode );

    }

    public void clickToggle(bool active)
    {

        text.transform.parent.gameObject.SetActive(active);
    }

    public void addLine(string s)
    {

        lines.Add(s);

        // Capped at 10 lines: the 11th line added pushes out the oldest one.
        if (lines.Count > 10)
            lines.RemoveAt(0);



        // The label is rebuilt each time, with lines joined by newlines and no trailing newline.
        text.text = string.Empty;
        bool first = true;
        foreach (string l in lines)
        {
            if (first)
                first = false;
            else
                text.text += "\n";

            text.text += l;



        }



    }

}
