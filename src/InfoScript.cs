/*
 * Info screen: reports itself as a menu so the overlay hides its game buttons, and returns to
 * "games" when Back is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class InfoScript : SceneBase
{

    // Use this for initialization
    void Start()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.MenuInited);
  
        transform.Find("Back").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("bt_retour");
        SimpleUiButton.CreateComponent(transform.Find("Back").gameObject, "back", Selectable.Transition.Animation).onClick = clickBack;
    }

    private void clickBack(object info)
    {
        sfxBt( 3);
        InterfGame.instance.loadScreen("games", TransitionType.t1);
    }
}
