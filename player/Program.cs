// The console player: the part Unity's player plays. It registers the scenes and prefabs, loads
// home, then turns each command read from standard input into frames and touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// This is printed for an unknown command and for a command whose arguments are missing or not
    /// numbers.
    /// </summary>
    const string usage = "commands: tap NAME, drag NAME X Y, pinch FACTOR, wait SECONDS, tree";

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A missing argument (IndexOutOfRangeException from a[i]) or a number float.Parse
            // rejects (FormatException) prints the usage, and the loop goes on to the next line.
            // Any other exception leaves Main.
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine(usage);
            }
        }
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("home");
        // Home is loaded and two frames run before the first command is read.
        Engine.Frame();
        Engine.Frame();
    }

    public static void Run(string line)
    {
        // RemoveEmptyEntries collapses runs of spaces. A blank line gives an empty array, so
        // FirstOrDefault is null and the case for null does nothing.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers use the invariant culture, so "1.5" parses with a dot whatever the machine's
        // locale.
        Func<int, float> number = i => float.Parse(a[i], CultureInfo.InvariantCulture);
        switch (a.FirstOrDefault())
        {
            case null:
                break;
            case "tap":
            case "drag":
                GameObject target = find(a[1]);
                // find has already printed why nothing matched, so the command is dropped.
                if (!target)
                    break;
                // The press happens at the target's screen position, given by the first camera.
                Vector2 from = Camera.allCameras[0].WorldToScreenPoint(target.transform.position);
                Input.pressed = true;
                Input.mousePosition = from;
                Engine.Frame();
                if (a[0] == "drag")
                {
                    // Each move sets the pointer and then runs a frame. Dragging 500 pixels takes
                    // 11 pixels first; a drag of 11 pixels or less makes the factor 1, so the
                    // first move already reaches the end point.
                    Vector2 to = new Vector2(number(2), number(3));
                    // The drag begins past Unity's 10-pixel threshold, then the pointer goes on to the point.
                    Input.mousePosition = from + (to - from) * (11 / Math.Max(11, (to - from).magnitude));
                    Engine.Frame();
                    // Six more frames follow, each 1/6 further along, and the last one lands
                    // exactly on the end point.
                    for (int k = 1; k <= 6; k++)
                    {
                        Input.mousePosition = from + (to - from) * (k / 6f);
                        Engine.Frame();
                    }
                }
                Input.pressed = false;
                Engine.Frame();
                break;
            case "pinch":
                for (int k = 0; k <= 6; k++)
                {
                    // The fingers start 200 apart and end 200 x FACTOR apart over seven frames,
                    // centred on (960, 540). For pinch 2, d runs 200, 233, ..., 400.
                    float d = 200 * (1 + (number(1) - 1) * k / 6);
                    Input.touches = new List<Vector2> { new Vector2(960 - d / 2, 540), new Vector2(960 + d / 2, 540) };
                    Engine.Frame();
                }
                // The closing frame has no touches, which lets PinchToZoom see fewer than two and
                // end its zoom.
                Input.touches.Clear();
                Engine.Frame();
                break;
            case "wait":
                // Frames are counted at 30 per second: wait 0.5 runs 15 frames, and zero or a
                // negative time runs none.
                for (int k = (int)Math.Round(number(1) * 30); k > 0; k--)
                    Engine.Frame();
                break;
            case "tree":
                foreach (GameObject g in Engine.All().Where(g => g.activeInHierarchy))
                    Console.WriteLine(describe(g));
                break;
            default:
                Console.WriteLine(usage);
                break;
        }
    }

    /// <summary>The path from the root; a name shared by siblings takes its rank among them, as in name[1].</summary>
    static string path(Transform t)
    {
        // Namesakes are counted among the parent's children, or among the engine's roots for a
        // top-level object.
        List<Transform> same = (t.parent == null ? Engine.roots.Select(r => r.transform) : t.parent.children).Where(s => s.name == t.name).ToList();
        // Two siblings named Text become Text[0] and Text[1]; a name used once carries no rank.
        string step = same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
        return t.parent == null ? step : path(t.parent) + "/" + step;
    }

    internal static GameObject find(string name)
    {
        // The name must match whole trailing steps of the path. "boutons/easy" finds the easy
        // button, but "asy" matches nothing because of the slash put in front.
        List<GameObject> found = Engine.All().Where(g => g.activeInHierarchy && ("/" + path(g.transform)).EndsWith("/" + name)).ToList();
        if (found.Count == 1)
            return found[0];
        // Nothing is returned unless exactly one active object matches; all the candidates are
        // printed so the command can be retried with a longer path.
        Console.WriteLine(found.Count == 0 ? "no active object " + name : name + " is ambiguous: " + string.Join(", ", found.Select(g => path(g.transform))));
        return null;
    }

    static string describe(GameObject g)
    {
        // With no camera, every position prints as (0, 0).
        Vector3 p = Camera.allCameras.Length > 0 ? Camera.allCameras[0].WorldToScreenPoint(g.transform.position) : Vector3.zero;
        string s = path(g.transform) + string.Format(CultureInfo.InvariantCulture, " ({0:0}, {1:0})", p.x, p.y);
        // Line breaks in the text print as " | ", which keeps each object on one output line.
        if (g.GetComponent<Text>() is Text text && text)
            s += " text=\"" + text.text?.Replace("\n", " | ") + "\"";
        if (g.GetComponent<Graphic>() is Graphic graphic && graphic)
            s += " colour=" + graphic.color;
        if (g.GetComponent<Image>() is Image image && image && image.sprite)
            s += " sprite=" + image.sprite.name;
        return s;
    }
}
