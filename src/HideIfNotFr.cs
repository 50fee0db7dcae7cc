/*
 * Hides its object on start unless the current language is French.
 */
using UnityEngine;
using I2.Loc;

public class HideIfNotFr : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (LocalizationManager.CurrentLanguageCode != "fr")
            gameObject.SetActive(false);
    }
}
