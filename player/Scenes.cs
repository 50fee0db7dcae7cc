// The scenes and prefabs, built in code with the objects and components the scripts look up, and
// the scene-side wiring Unity keeps in scene files (buttons' persistent listeners, animation events).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each scene name maps to the method that builds it, and each prefab name to a function that
    /// returns a fresh object; Pouf is just a bare object holding a ParticleSystem.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes["home"] = home;
        SceneManager.scenes["main"] = main;
        SceneManager.scenes["games"] = games;
        SceneManager.scenes["infos"] = infos;
        SceneManager.scenes["puzzle"] = puzzle;
        SceneManager.scenes["findme"] = findme;
        SceneManager.scenes["howmany"] = howmany;
        SceneManager.scenes["intruders"] = intruders;
        Resources.prefabs["gameButton"] = gameButton;
        Resources.prefabs["parentalGate"] = parentalGate;
        Resources.prefabs["Pouf"] = () => new GameObject("Pouf").AddComponent<ParticleSystem>().gameObject;
    }

    /// <summary>A canvas at z = 0 whose unit is one screen pixel, drawn above lower sorting orders.</summary>
    static Transform canvas(string name, int sortingOrder = 0)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Canvas>().sortingOrder = sortingOrder;
        go.AddComponent<GraphicRaycaster>();
        go.transform.localScale = Vector3.one * Camera.unit;
        return go.transform;
    }

    /// <summary>
    /// SetParent with false keeps the given local position and size. The defaults give a 100 x 100
    /// object at the parent's origin, and a null parent leaves the object at the root, as
    /// gameButton needs.
    /// </summary>
    static GameObject node(Transform parent, string name, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static Image image(Transform parent, string name, float x = 0, float y = 0, float w = 100, float h = 100) =>
        node(parent, name, x, y, w, h).AddComponent<Image>();

    static Text text(Transform parent, string name, float x = 0, float y = 0, float w = 300, float h = 60)
    {
        Text t = node(parent, name, x, y, w, h).AddComponent<Text>();
        // Labels take no raycasts, so a tap on a label reaches the button image under it.
        t.raycastTarget = false;
        return t;
    }

    static Button button(Transform parent, string name, float x, float y, float w = 120, float h = 120, Action click = null)
    {
        // The Button goes on an Image, so the button has a graphic to be hit by taps.
        Button b = image(parent, name, x, y, w, h).gameObject.AddComponent<Button>();
        // Without a click action no listener is added, and the button does nothing until something
        // else wires it.
        if (click != null)
            b.onClick.AddListener(() => click());
        return b;
    }

    /// <summary>A button that switches on and off, as a Toggle's listener is told its new state.</summary>
    static Button toggle(Transform parent, string name, float x, float y, Action<bool> changed)
    {
        // Each toggle captures its own copy of on. It is flipped before changed is called, so the
        // first tap passes false and the second true.
        bool on = true;
        return button(parent, name, x, y, 120, 120, () => changed(on = !on));
    }

    static void home()
    {
        Transform root = canvas("home");
        root.gameObject.AddComponent<HomeScript>();
        button(root, "bt_play", 0, -200, 300, 150);
    }

    static void main()
    {
        // The sorting orders stack the canvases: the game scenes at 0, main at 10, the debug
        // console at 20 and the parental gate at 30.
        Transform root = canvas("main", 10);
        root.gameObject.AddComponent<MainGame>();
        InterfGame interf = root.gameObject.AddComponent<InterfGame>();
        button(root, "Back", -860, 440, 150, 150);
        button(root, "Instruction", 860, 440, 150, 150);
        Image transition = image(root, "Transition1", 0, 0, 1920, 1080);
        Animator animator = transition.gameObject.AddComponent<Animator>();
        // Each clip pairs a length of 0.5 seconds with the call made as its animation event. show
        // calls interf.transitionInComplete, and hide deactivates the transition image.
        animator.clips["show"] = (0.5f, interf.transitionInComplete);
        animator.clips["hide"] = (0.5f, () => transition.gameObject.SetActive(false));
        // The camera sits 100 in front of the canvases at z = 0. The scripts' ScreenToWorldPoint
        // calls use depth 100, so pointers land on that plane.
        node(root, "Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -100);
        node(root, "EventSystem").AddComponent<EventSystem>();

        Transform console = canvas("DebugConsole", 20);
        DebugConsole debug = console.gameObject.AddComponent<DebugConsole>();
        // The console's Text sits inside a holder node that is also named Text, so its path is
        // Text/Text.
        text(node(console, "Text", -560, 200, 800, 600).transform, "Text", 0, 0, 800, 600);
        // Language buttons call setLang with a fixed code. The console toggle starts on, so its
        // first tap passes false to clickToggle.
        button(console, "lang_fr", -100, 500, 80, 60, () => debug.setLang("fr"));
        button(console, "lang_en", 0, 500, 80, 60, () => debug.setLang("en"));
        toggle(console, "toggle", 100, 500, debug.clickToggle);
    }

    static void games()
    {
        Transform menu = node(canvas("games"), "menu").transform;
        // ScrollSnapRect reads its content as child 0, which is this node holding GameMenu. It
        // finds iconselection through its parent, menu, so both must stay where they are.
        node(node(menu, "scroll", 0, 60).AddComponent<ScrollSnapRect>().transform, "content").AddComponent<GameMenu>();
        GameObject icons = node(menu, "iconselection", 0, -330);
        icons.AddComponent<HorizontalLayoutGroup>().spacing = 20;
        image(icons.transform, "icon", 0, 0, 30, 30);
        foreach (string bt in new[] { "btAchat", "btAchat_export" })
            text(image(menu, bt, -650, -420, 400, 120).transform, "label", 0, 0, 380, 100);
        image(menu, "infos", 860, -440, 120, 120);
        image(menu, "Back", -860, 440, 150, 150);
    }

    static GameObject gameButton()
    {
        // The prefab has no canvas of its own; it is built at the root.
        GameObject root = node(null, "gameButton");
        // The label sits 190 below the button's centre, under the 300-high button.
        text(button(root.transform, "button", 0, 0, 300, 300).transform, "Text", 0, -190);
        return root;
    }

    static void infos()
    {
        Transform root = canvas("infos");
        root.gameObject.AddComponent<InfoScript>();
        image(root, "Back", -860, 440, 150, 150);
        // Each credit image gets its link name and the universal flag copied onto a CreditLink.
        foreach ((string name, string link, bool universal, float y) in new[] { ("credit_studio", "link_studio", true, 100f), ("credit_music", "link_music", false, -50f) })
        {
            CreditLink credit = image(root, name, 0, y, 500, 100).gameObject.AddComponent<CreditLink>();
            credit.link = link;
            credit.universal = universal;
        }
        node(root, "fr_only", 0, -250, 600, 100).AddComponent<HideIfNotFr>();
    }

    static GameObject parentalGate()
    {
        Transform root = canvas("parentalGate", 30);
        root.gameObject.AddComponent<PGate>();
        ((RectTransform)root).sizeDelta = new Vector2(1920, 1080);
        image(root, "fond");
        // The operation panel starts 1080 below the centre, one canvas height down, and 500 to the
        // right.
        Transform operation = node(root, "operation", 500, -1080).transform;
        text(operation, "txtOpperation", 0, 380, 800, 100);
        image(operation, "imageCalculette", 0, 0, 600, 700);
        for (int i = 0; i < 10; i++)
            text(button(operation, "bt" + i, i == 0 ? 0 : (i - 1) % 3 * 140 - 140, i == 0 ? -300 : 120 - (i - 1) / 3 * 140).transform, "label").text = "" + i;
        return root.gameObject;
    }
}
