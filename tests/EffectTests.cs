/*
 * Tests the helper methods of a BGBehaviour subclass through a Host object that carries a canvas
 * of Images. The tests cover sounds, the pouf effect, UI hit tests, outlines and squares, small
 * utilities, screen sharing, blinking, masks, movement and a localisation callback. Time moves
 * forward through Run("wait ...") or Engine.Frame. Results are read from what the player prints
 * and from the scene objects left behind.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

public class EffectTests : GameTest
{
    /// <summary>
    /// Exposes two members of BGBehaviour under public names for the tests; the other helpers are
    /// called on host directly.
    /// </summary>
    class Host : BGBehaviour
    {
        public void Share(string t, string m, Rect r) => _shareScreen(t, m, r);
        public void Move(GameObject g, Vector3 v) => moveObj(g, v);
    }

    /// <summary>
    /// Records every sender passed to OnModify, so the callback test can count how many calls
    /// reached it.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public List<Object> got = new();
        void OnModify(Object sender) => got.Add(sender);
    }

    readonly Host host;
    readonly Transform canvas;

    /// <summary>
    /// The GraphicRaycaster is needed because the event system only hits graphics under an enabled
    /// one. The Camera.unit scale makes a local position of (300, 100) land at (300, 100) *
    /// Camera.unit in world space.
    /// </summary>
    public EffectTests()
    {
        host = new GameObject("host").AddComponent<Host>();
        canvas = new GameObject("Canvas").transform;
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        canvas.localScale = Vector3.one * Camera.unit;
        canvas.SetParent(host.transform);
    }

    /// <summary>
    /// Makes a w by w square centred at local (x, 100) under the canvas or the given parent; for
    /// example, Img("b", 150) spans x 50 to 250.
    /// </summary>
    Image Img(string n, float x = 0, float w = 200, Transform parent = null)
    {
        GameObject g = new GameObject(n);
        g.transform.SetParent(parent ?? canvas, false);
        g.transform.localPosition = new Vector3(x, 100);
        ((RectTransform)g.transform).sizeDelta = new Vector2(w, w);
        return g.AddComponent<Image>();
    }

    [Fact]
    public void SoundHelpersAndPouf()
    {
        Wav("sfx/rain", 0.2f);
        host.ambiance(true, "rain");
        // The second call with the same ambiance must not add a player: Single below demands
        // exactly one ClipSon.
        host.ambiance(true, "rain");
        Run("wait 1");
        ClipSon amb = Single((ClipSon[])Object.FindObjectsOfType(typeof(ClipSon)));
        // After ambiance(false) the clip outlives one frame but is gone within two seconds.
        host.ambiance(false);
        Engine.Frame();
        True(amb);
        Run("wait 2");
        False(amb);
        host.StartCoroutine(host.sfxDelayed("ding", 1f));
        // No ding file was written, so nothing plays at 0.9 s and the missing-sound message
        // appears by 1.1 s.
        DoesNotContain("sfx/ding", Run("wait 0.9"));
        Contains("son manquant : sounds/sfx/ding", Run("wait 0.2"));
        host.good(); host.bad();
        Img("spot", 300);
        // The tap on spot decides where pouf appears: at spot's world position, (300, 100) *
        // Camera.unit, pulled to z -0.1.
        Run("tap spot");
        host.pouf();
        Transform p = host.transform.Find("Pouf(Clone)");
        NotNull(p.GetComponent<ParticleSystem>());
        Equal(new Vector3(300, 100) * Camera.unit + new Vector3(0, 0, -0.1f), p.position);
        foreach (string s in new[] { "good", "Commun_Plop_SFX", "magie" })
            Contains("sounds/sfx/" + s, Output);
        // The pouf object is expected to live past 1.9 s and to be gone by 2.1 s.
        Run("wait 1.9"); True(p);
        Run("wait 0.2"); False(p);
    }

    [Fact]
    public void PointIsOverUIAndIsOverlape()
    {
        Image a = Img("a"), b = Img("b", 150), c = Img("c", -500);
        Equal(new[] { a.gameObject }, host.PointIsOverUI(900, 640));
        // b is created after a, so where they overlap it is listed first; passing b as the third
        // argument leaves it out of the result.
        Equal(new[] { b.gameObject, a.gameObject }, host.PointIsOverUI(1030, 700));
        Equal(new[] { a.gameObject }, host.PointIsOverUI(1030, 700, b.gameObject));
        // b at x 150 already shares the strip 50 to 100 with a, yet isOverlape is expected to be
        // false. It turns true once b sits at 90, and c at -500 (spanning -600 to -400) never
        // meets b.
        False(host.isOverlape(b.gameObject, a.gameObject));
        b.transform.localPosition = new Vector3(90, 100);
        True(host.isOverlape(b.gameObject, a.gameObject));
        False(host.isOverlape(b.gameObject, c.gameObject));
    }

    [Fact]
    public void OutlinesAndSquares()
    {
        Image a = Img("a"), b = Img("b", 300, 100);
        // selectImage is a coroutine, so the red outline only exists after one frame.
        host.StartCoroutine(host.selectImage(a.gameObject));
        Null(a.GetComponent<Outline>());
        Engine.Frame();
        Equal("#FF0000FF", a.GetComponent<Outline>().effectColor.ToString());
        host.selectImageCarre(a.gameObject);
        // The square is named after its image and is placed first among the canvas children. With
        // 20 and 1 it is green and 20 wider than b (100 + 20 = 120); a's square, made with the
        // defaults, is red.
        host.selectImageCarre(b.gameObject, 20, 1);
        Image sq = canvas.GetChild(0).GetComponent<Image>();
        Equal("b_fondCarre", sq.name);
        Equal("#00FF00FF", sq.color.ToString());
        Equal(new Vector2(120, 120), sq.rectTransform.sizeDelta);
        Equal("#FF0000FF", canvas.Find("a_fondCarre").GetComponent<Image>().color.ToString());
        host.destroyAllOutlines(); host.destroyAllCarres();
        Engine.Frame();
        Null(a.GetComponent<Outline>());
        // Only a and b remain, which shows that both squares were destroyed.
        Equal(2, canvas.childCount);
    }

    [Fact]
    public void SmallHelpers()
    {
        Image a = Img("a");
        GameObject clip = Img("a_clip", 0, 50, a.transform).gameObject;
        host.setAlpha(a.gameObject, 0.3f);
        Equal(0.3f, a.color.a);
        Same(a.gameObject, host.fic("a"));
        Same(clip, host.findMovieClip(a.gameObject));
        var names = new List<string>();
        // Expected to visit a parent before its children, starting with the object passed in.
        host.recursiveParse(canvas.gameObject, g => names.Add(g.name));
        Equal(new[] { "Canvas", "a", "a_clip" }, names);
        // Each item is followed by a space, the last one included.
        Equal("x y ", host.listStringToString(new List<string> { "x", "y" }));
        Equal("1 2 ", host.listIntToString(new List<int> { 1, 2 }));
        // Three hundred draws must produce 1, 2 and 3 and nothing else.
        Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 300).Select(i => host.intEntre1et(3)).Distinct().OrderBy(i => i));
        host.traceDebug("score", 3);
        EndsWith("score 3", DebugConsole.instance.text.text);
    }

    [Fact]
    public void ShareScreenWritesPngThenShares()
    {
        host.Share("Titre", "Bravo", new Rect(10, 10, 40, 30));
        // The screenshot is read from persistentDataPath after one second, and exactly one printed
        // line must carry the share activity.
        string printed = Run("wait 1"), file = Path.Combine(Application.persistentDataPath, "screenshot.png");
        byte[] png = File.ReadAllBytes(file);
        Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 40, 0, 0, 0, 30 }, png.Take(24));
        string line = Single(printed.Split('\n'), l => l.Contains("startActivity"));
        foreach (string s in new[] { "ACTION_SEND", "EXTRA_STREAM, android.net.Uri.parse(file://" + file + ")", "EXTRA_SUBJECT, Titre", "EXTRA_TEXT, Bravo", "setType(image/*)" })
            Contains(s, line);
    }

    [Fact]
    public void BlinkAnimMaskMoveObjInitialProperties()
    {
        // Starts at scale 2 and runs 100 frames. It checks the peak (3 when blinking, 2 otherwise)
        // and the return to 2, then counts upward crossings of 2.9, so blink(3) must give three
        // pulses.
        int pulses(int n)
        {
            GameObject g = new GameObject("blink");
            g.transform.localScale = Vector3.one * 2;
            g.AddComponent<Blink>().blink(n);
            var xs = new List<float>();
            for (int i = 0; i < 100; i++, Engine.Frame())
                xs.Add(g.transform.localScale.x);
            Equal(n > 0 ? 3 : 2, xs.Max(), 3);
            Equal(2, g.transform.localScale.x, 3);
            return xs.Where((x, i) => x > 2.9f && xs[i - 1] <= 2.9f).Count();
        }
        Equal(3, pulses(3));
        Equal(0, pulses(0));
        Image m = Img("mask", 0, 300);
        // AnimMask shrinks the image to 20 on its first frame and restores the full 300 within 0.6
        // s.
        m.gameObject.AddComponent<AnimMask>();
        Engine.Frame();
        Equal(new Vector2(20, 20), m.rectTransform.sizeDelta);
        Run("wait 0.6");
        Equal(new Vector2(300, 300), m.rectTransform.sizeDelta);
        // moveObj jumps the object to the given offset and then slides it back to its start in
        // under 0.6 s, passing strictly between the two at 0.2 s.
        host.Move(m.gameObject, new Vector3(-400, 0));
        Equal(new Vector3(-400, 100), m.transform.localPosition);
        Run("wait 0.2");
        InRange(m.transform.localPosition.x, -399, -1);
        Run("wait 0.4");
        Equal(new Vector3(0, 100), m.transform.localPosition);
        InitialProperties ip = InitialProperties.CreateComponent(m.gameObject);
        m.transform.localPosition = new Vector3(50, 60);
        m.transform.localScale = Vector3.one * 2;
        // reset takes the current local position and scale. Because of the canvas scale, the world
        // position is the local one times Camera.unit.
        ip.reset();
        Equal(new Vector3(50, 60), ip.initialPosition);
        Equal(Vector3.one * 2, ip.initialScale);
        Equal(new Vector3(50, 60) * Camera.unit, ip.initialGlobalPosition);
    }

    [Fact]
    public void EventCallbackExecute()
    {
        GameObject go = new GameObject("loc");
        Receiver r = go.AddComponent<Receiver>();
        Blink target = go.AddComponent<Blink>();
        // Only the callback with both a Target and a MethodName reaches Receiver, which shares the
        // target's GameObject; host arrives as the sender, and the other two calls add nothing.
        new I2.Loc.EventCallback { Target = target, MethodName = "OnModify" }.Execute(host);
        new I2.Loc.EventCallback { MethodName = "OnModify" }.Execute(host);
        new I2.Loc.EventCallback { Target = target }.Execute(host);
        Equal(new Object[] { host }, r.got);
    }
}
