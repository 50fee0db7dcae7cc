using UnityEngine;

/// <summary>
/// fait clignoter l'objet sur lequel il est
/// </summary>

public class Blink : MonoBehaviour
{
    private Vector3 startScale; // taille de l'objet au départ
    private int maxBlink;       // maximum de clignottement
    private int currentBlink;   // clignotement actuel

    // Use this for initialization
    private void Start()
    {

    }

    /// <summary>
    /// fait clignotter l'objet
    /// </summary>
    /// <param name="num">
    /// nombre de clignotement.
    /// </param>
    public void blink(int num)
    {
        // Stores the count and the scale to return to; each pulse comes back to this scale, not 1.
        this.maxBlink = num;
        this.currentBlink = 0;
        this.startScale = transform.localScale;
        this.newBlink();
    }

    /// <summary>
    /// permet de boucler l'animation de clignotement
    /// </summary>
    private void newBlink()
    {
        currentBlink++;
        // Counts before checking, so exactly num pulses run; zero or a negative num does nothing.
        if (currentBlink > maxBlink)
            return;
        // One pulse is 1.5 times bigger over 0.5s, then back over 0.5s; the shrink's completion
        // chains the next pulse.
        LeanTween.scale(gameObject, startScale * 1.5f, 0.5f).setEaseOutQuad().setOnComplete(() =>
        {
            LeanTween.scale(gameObject, startScale, 0.5f).setEaseInQuad().setOnComplete(newBlink);
        });
    }
}
