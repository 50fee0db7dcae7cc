/*
 * Shows the home screen. It marks that the menu is being entered from home, wires the play button,
 * loads the "main" scene additively if no MainGame exists yet, and plays the title voice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using I2.Loc;

public class HomeScript : SceneBase
{

    // Use this for initialization
    void Start()
    {
        if (InterfGame.instance)
            InterfGame.instance.fromHome = true;
        NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.MenuInited);
        SimpleUiButton.CreateComponent(transform.Find("bt_play").gameObject, string.Empty, Selectable.Transition.Animation).onClick = launchMain;

        if (MainGame.instance == null)
        {
            SceneManager.LoadScene("main", LoadSceneMode.Additive);
        }

        List<string> csList = new List<string>();
        csList.Add("app_title");
        ClipSonArray.create(csList);



    }

    private void launchMain(object info)
    {
        sfxBt(2);

        // InterfGame answers LoadMenu by loading the "games" screen.
        NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.LoadMenu);
    }


    void Update()
    {
    }

}
