/*
 * Opens a localized link behind a parental gate. A click registers for the gate's OK and KO
 * notifications and shows the gate. Either answer removes both registrations, and only OK opens
 * the link.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditLink : MonoBehaviour
{

    public string link;
    public bool universal;
    void Start()
    {
        SimpleUiButton.CreateComponent(gameObject, link, Selectable.Transition.Animation).onClick = clickLink;
    }

    private void clickLink(object info)
    {
        // ParentalOK and ParentalKO below carry the same names as the GameEvents strings
        // registered here.
        NotificationCenter.DefaultCenter.AddObserver(this,  GameEvents.ParentalOK);
        NotificationCenter.DefaultCenter.AddObserver(this, GameEvents.ParentalKO);

        PGate.show();
    }

    public void ParentalOK()
    {
        // Removal is deferred to a later frame instead of happening inside this callback.
        Invoke("removeListeners", 0);

        // universal uses the link key as it is; otherwise the key gets the suffix "_android"
        // before translation.
        if (universal)
            Application.OpenURL(I2.Loc.LocalizationManager.GetTranslation(link, true));
        else
            Application.OpenURL(I2.Loc.LocalizationManager.GetTranslation(link + "_android", true));
    }

    public void ParentalKO()
    {
        Invoke("removeListeners", 0);

    }

    private void removeListeners()
    {
        NotificationCenter.DefaultCenter.RemoveObserver(this, GameEvents.ParentalOK);
        NotificationCenter.DefaultCenter.RemoveObserver(this, GameEvents.ParentalKO);
    }
}
