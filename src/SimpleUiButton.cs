/*
 * Passes pointer click, down and up events to whichever BtEvent delegates are set, each given the
 * info object; those left null are skipped. CreateComponent reuses an existing SimpleUiButton and
 * Button on the object or adds them, sets the Button's transition and overwrites info, so calling
 * it twice keeps one component with the last info.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Makes an object a button that hands its info to onClick, onBtDown and onBtUp.
/// </summary>
public class SimpleUiButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void BtEvent(object info);
    public BtEvent onClick;
    public BtEvent onBtDown;
    public BtEvent onBtUp;
    public object info;

    public static SimpleUiButton CreateComponent(GameObject whereGO, object _info, Selectable.Transition transition)
    {
        SimpleUiButton retVal = whereGO.GetComponent<SimpleUiButton>();
        if (retVal == null)
            retVal = whereGO.AddComponent<SimpleUiButton>();
        if (whereGO.GetComponent<Button>() == null)
            whereGO.AddComponent<Button>();
        whereGO.GetComponent<Button>().transition = transition;
        retVal.info = _info;
        return retVal;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick(info);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onBtDown != null)
            onBtDown(info);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onBtUp != null)
            onBtUp(info);
    }
}
