/*
 * Persistent overlay that loads screens behind a transition and shows or hides the back and
 * instruction buttons. Awake registers it as the singleton and subscribes it to screen
 * notifications. loadScreen locks out further loads until a screen reports SceneInited or
 * MenuInited. With the t1 transition, the scene load starts only when transitionInComplete is
 * called from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InterfGame : BGBehaviour
{
    public Button back;
    public Button instruction;

    private string screenToLoad;
    private bool loadingScreen = false;
    private static InterfGame _instance;

    public bool fromHome = true;

    public static InterfGame instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        traceDebug("lang", I2.Loc.LocalizationManager.CurrentLanguageCode);
        
        NotificationCenter.DefaultCenter.AddObserver(this, GameEvents.SceneInited);
        NotificationCenter.DefaultCenter.AddObserver(this, GameEvents.MenuInited);
        NotificationCenter.DefaultCenter.AddObserver(this, GameEvents.ReturnToMenu);
        NotificationCenter.DefaultCenter.AddObserver(this, GameEvents.LoadMenu);
        _instance = this;
        // Kept across scene loads so the same instance receives every screen's notifications.
        DontDestroyOnLoad(this);
        Transform t = transform.Find("Transition1");
        // The transition overlay starts hidden, and loadScreen turns it on.
        if (t)
            transform.Find("Transition1").gameObject.SetActive(false);


        transform.Find("Back").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("bt_accueil");
        transform.Find("Instruction").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("bt_consigne");
        
    }

    	// Use this for initialization
	void Start ()
    {

        Transform t = transform.Find("Back");
        if (t)
        {
            back = t.GetComponent<Button>();
            // Both buttons start hidden. SceneInited shows them and MenuInited hides them again.
            back.gameObject.SetActive(false);
            back.onClick.AddListener(clickBack);
        }
        t = transform.Find("Instruction");
        if (t)
        {
            instruction = t.GetComponent<Button>();
            instruction.gameObject.SetActive(false);
            instruction.onClick.AddListener(clickInstruction);
        }     

   

    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    private void clickBack()
    {
        sfx("clic3");
        loadScreen("games", TransitionType.t1);
    }

    private void clickInstruction()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ReadInstruction);
    }
    public void loadScreen(string screen, TransitionType transition = TransitionType.no)
    {
        // A second request is ignored while loadingScreen is set, so repeated taps cannot queue
        // loads.
        if (loadingScreen)
            return;
        loadingScreen = true;

        screenToLoad = screen;
        // For t1, the "show" animation plays and loadScreen does not start the load;
        // transitionInComplete must be called for that. With no transition, the scene loads at
        // once.
        if (transition == TransitionType.t1)
        {

            transform.Find("Transition1").gameObject.SetActive(true);
            transform.Find("Transition1").GetComponent<Animator>().SetTrigger("show");

        }
        else if(transition == TransitionType.no)
        {
            transitionInComplete();   
        }

    }
    public void transitionInComplete()
    {   
            SceneManager.LoadSceneAsync(screenToLoad);       
    }

    /// <summary>
    /// Runs once a screen has initialized. It unlocks loadScreen and plays the overlay's "hide"
    /// animation.
    /// </summary>
    private void ScreenInited()
    {

        loadingScreen = false;
        Transform t = transform.Find("Transition1");
        if (t)
            t.GetComponent<Animator>().SetTrigger("hide");
    }
    /// <summary>
    /// Game screens get the back and instruction buttons.
    /// </summary>
    public void SceneInited()
    {
        back.gameObject.SetActive(true);
        instruction.gameObject.SetActive(true);
        ScreenInited();
    }
    /// <summary>
    /// Menu screens hide both buttons.
    /// </summary>
    public void MenuInited()
    {
        back.gameObject.SetActive(false);
        instruction.gameObject.SetActive(false);
        ScreenInited();
    }

    public void ReturnToMenu()
    {
        loadScreen("games", TransitionType.t1);
    }
    public void LoadMenu()
    {
        loadScreen("games", TransitionType.t1);
    }








}
