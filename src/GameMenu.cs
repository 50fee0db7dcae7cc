/*
 * Builds the game selection menu from the "gameData" JSON. Awake creates one button and one page
 * indicator per game, applies theme colors, sets up the buy button for the current language, and
 * wires the info and back buttons. Start picks the starting page and zooms the menu in. Update
 * shrinks buttons the further they are from the center. A button tap either scrolls to that page
 * or, if the page is already current, remembers it and loads that game's scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class GameMenu : SceneBase
{
    List<GameObject> buttonList = new List<GameObject>();
    private GameObject gameButton;
    private GameObject btAchat;
    private JSONObject gameData;

    void Awake()
    {
        // The width depends on the screen's aspect ratio while the height stays 324. For
        // 1920x1080, 1080/1920 = 0.5625, times 1.3333 gives 0.75, and 270/0.75 = 360. On a 4:3
        // screen the width is 270.
        transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(270 / (1.3333334f * ((float)Screen.height / Screen.width)), 324);
        gameButton = Resources.Load<GameObject>("gameButton");
        gameData = JSONObject.Create(Resources.Load<TextAsset>("gameData").text);

        // Tells InterfGame that a menu is shown, so it hides its in-game buttons and ends the
        // transition.
        NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.MenuInited);
        GameObject go;
        Transform t = transform.parent.parent.Find("iconselection");
        for (int i = 0; i < gameData["games"].Count; i++)
        {
            go = Instantiate(gameButton, transform);
            go.transform.localPosition = new Vector3(0, 0, 0);
     
            initButton(go, gameData["games"][i]["scene"].str, gameData["games"][i]["txt"].str, gameData["games"][i]["img"].str, i);

            // The indicator container already holds one child, so a copy is added only for the
            // second and later games.
            if(i>0)
                Instantiate(t.GetChild(0).gameObject, t);
               

        }


        // Colors are replaced only if light, normal and dark are all present. menu is optional on
        // top of those.
        if (gameData["colors"] && gameData["colors"]["light"] && gameData["colors"]["normal"] && gameData["colors"]["dark"])
        {
            ColorUtility.TryParseHtmlString(gameData["colors"]["light"].str, out GameData.colorLight);
            ColorUtility.TryParseHtmlString(gameData["colors"]["normal"].str, out GameData.colorNormal);
            ColorUtility.TryParseHtmlString(gameData["colors"]["dark"].str, out GameData.colorDark);
            if (gameData["colors"]["menu"])
                ColorUtility.TryParseHtmlString(gameData["colors"]["menu"].str, out GameData.colorMenu);
        }


        // If the language is not French and there is no buylink_export, neither buy button is
        // toggled and the link stays null.
        GameData.buyGameLink = null;
        if (LocalizationManager.CurrentLanguageCode == "fr")
        {
            transform.parent.parent.Find("btAchat").gameObject.SetActive(true);
            transform.parent.parent.Find("btAchat_export").gameObject.SetActive(false);
            btAchat = transform.parent.parent.Find("btAchat").gameObject;
            btAchat.GetComponent<Image>().sprite = Resources.Load<Sprite>(gameData["achatbt"]["texture"].str);
            Trad.loc(btAchat.transform.Find("label").GetComponent<Text>(), gameData["achatbt"]["txt"].str);
            SimpleUiButton.CreateComponent(btAchat, null, Selectable.Transition.Animation).onClick = clickAchat;

            GameData.buyGameLink = LocalizationManager.GetTranslation("buylink_android", true);
        }
        else if (gameData["buylink_export"] )
        {
            transform.parent.parent.Find("btAchat").gameObject.SetActive(false);
            transform.parent.parent.Find("btAchat_export").gameObject.SetActive(true);
            btAchat = transform.parent.parent.Find("btAchat_export").gameObject;
            btAchat.transform.Find("label").GetComponent<Text>().color = GameData.colorMenu;
            btAchat.GetComponent<Image>().sprite = Resources.Load<Sprite>(gameData["achatbt_export"]["texture"].str);
            Trad.loc(btAchat.transform.Find("label").GetComponent<Text>(), gameData["achatbt_export"]["txt"].str);
            SimpleUiButton.CreateComponent(btAchat, null, Selectable.Transition.Animation).onClick = clickAchat;

            GameData.buyGameLink = gameData["buylink_export"].str;
        }

        // Replaces GameData's cached copy with this freshly parsed one.
        GameData.dataJson = gameData;
        transform.parent.GetComponent<ScrollSnapRect>().selectedPage = GameData.colorNormal;
        transform.parent.GetComponent<ScrollSnapRect>().unselectedPage = GameData.colorLight;

        transform.parent.parent.Find("infos").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("bt_info");

        SimpleUiButton.CreateComponent(transform.parent.parent.Find("infos").gameObject, "infos", Selectable.Transition.ColorTint).onClick = clickInfos;


        transform.parent.parent.Find("Back").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("bt_retour");
        SimpleUiButton.CreateComponent(transform.parent.parent.Find("Back").gameObject, "back", Selectable.Transition.Animation).onClick = clickBack;



    }

    private void clickBack(object info)
    {
        sfxBt( 3);
        InterfGame.instance.loadScreen("home", TransitionType.t1);
    }

    private void clickInfos(object info)
    {
        sfxBt(2);
        InterfGame.instance.loadScreen("infos", TransitionType.t1);
    }

    // Use this for initialization
    void Start()
    {
        // Coming from the home screen, the menu jumps to the last page and then scrolls back to
        // page 0 after 0.3 s. Otherwise it restores the page saved by launchGame, with 0 as the
        // default.
        if (InterfGame.instance && InterfGame.instance.fromHome)
        {
            InterfGame.instance.fromHome = false;
            int lastPos = gameData["games"].Count-1;

            transform.parent.GetComponent<ScrollSnapRect>().SetPage(lastPos);
            transform.parent.GetComponent<ScrollSnapRect>().SetPageSelection(lastPos, false);
            Invoke("delayedLerp", 0.3f);
        }
        else
        {
            int lastPos = PlayerPrefs.GetInt("MenuPosition", 0);

            transform.parent.GetComponent<ScrollSnapRect>().SetPage(lastPos);
            transform.parent.GetComponent<ScrollSnapRect>().SetPageSelection(lastPos, false);

        }

        // Starts at 3x scale and 300 units lower, then tweens to normal over 0.3 s. launchGame
        // plays the reverse.
        transform.parent.parent.transform.localScale = new Vector3(3, 3, 3);
        transform.parent.parent.transform.localPosition = new Vector3(0, -300, 0);
        LeanTween.scale(transform.parent.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
        LeanTween.moveLocalY(transform.parent.parent.gameObject, 0, 0.3f);

        sfx("carte");

    }

    private void delayedLerp()
    {
        // A low deceleration rate gives the slow scroll back from the last page.
        transform.parent.GetComponent<ScrollSnapRect>().decelerationRate = 2;
        transform.parent.GetComponent<ScrollSnapRect>().LerpToPage(0);
    }

    private void initButton(GameObject g, string scene, string txt, string img, int index)
    {
        // Each listener captures its own scene and index.
        g.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { launchGame(scene, index); });
        Trad.loc(g.transform.GetChild(0).Find("Text").GetComponent<Text>(), txt);
        g.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(img);
        buttonList.Add(g);

    }

    private void launchGame(string scene, int index)
    {
        sfxBt(2);
        ScrollSnapRect scroll = transform.parent.GetComponent<ScrollSnapRect>();
        trace("launchGame", index, scroll._currentPage);
        // Only a tap on the centered page launches. A tap on another page scrolls to it quickly,
        // with deceleration 10.
        if (scroll._currentPage == index)
        {

            PlayerPrefs.SetInt("MenuPosition", transform.parent.GetComponent<ScrollSnapRect>()._currentPage);
            InterfGame.instance.loadScreen(scene, TransitionType.t1);
            LeanTween.scale(transform.parent.parent.gameObject, new Vector3(3, 3, 3), 0.3f);
            LeanTween.moveLocalY(transform.parent.parent.gameObject, -300, 0.3f);
            sfx("carte");

        }
        else
        {
            scroll.decelerationRate = 10;
            scroll.LerpToPage(index);

        }
    }

    // Update is called once per frame
    void Update()
    {
        float scale;
        foreach (GameObject g in buttonList)
        {

            // Buttons shrink with distance from the menu's center. At distance 0 the scale is
            // 1.5*0.5 = 0.75. At 100 it is (1.5-0.4)*0.5 = 0.55. From 150 onward it stays at
            // (1.5-0.6)*0.5 = 0.45.
            scale = 1.5f - Mathf.Min(0.6f, (g.transform.localPosition + transform.localPosition).magnitude / 250f);
            scale *= 0.5f;
            g.transform.localScale = new Vector3(1, 1, 1) * scale;
        }
    }
    private void clickAchat(object obj)
    {
        sfxBt(1);
        PGate.show();
        // Only ParentalOK is registered here, although removeListeners removes both.
        NotificationCenter.DefaultCenter.AddObserver(this, GameEvents.ParentalOK);
    }
    public void ParentalOK()
    {
        Invoke("removeListeners", 0);

        Application.OpenURL(GameData.buyGameLink);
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
