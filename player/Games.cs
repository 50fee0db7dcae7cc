// The mini-games' scenes, built as their scripts look them up.
using System.Linq;
using SoftMasking;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Pieces in a grid of cols x rows over the picture; as many slots scattered on both sides.</summary>
    static void pieces(Transform container, string difficulty, int cols, int rows)
    {
        // Each difficulty gets its own node under the container, holding the ordered pieces and
        // the scattered slots as two children.
        GameObject puzzle = node(container, difficulty);
        Transform ordered = node(puzzle.transform, "ordonnedPieces").transform, envrac = node(puzzle.transform, "envrac").transform;
        // The picture is 600 x 400, so each piece is one cell of it: with 3 x 2 pieces, w = 200
        // and h = 200.
        float w = 600f / cols, h = 400f / rows;
        for (int i = 0; i < cols * rows; i++)
        {
            // Piece i sits at column i % cols and row i / cols, measured from the picture's centre
            // with row 0 at the top. For 3 x 2, piece 4 is column 1, row 1, so it lands at (0,
            // -100).
            image(ordered, "piece" + i, (i % cols - (cols - 1) / 2f) * w, ((rows - 1) / 2f - i / cols) * h, w, h).gameObject.AddComponent<SoftMask>();
            // Slots alternate sides (even i on the left), pairs of indices alternate between 520
            // and 900 from the centre, and every four indices step 300 lower. Slot 2 is at (-900,
            // 300) and slot 5 at (520, 0).
            node(envrac, "slot" + i, (i % 2 == 0 ? -1 : 1) * (i / 2 % 2 == 0 ? 520 : 900), 300 - i / 4 * 300);
        }
        // All three difficulties are built under the same container, each one starting hidden.
        puzzle.SetActive(false);
    }

    static void puzzle()
    {
        Transform game = node(canvas("puzzle"), "game").transform;
        game.gameObject.AddComponent<GraphicRaycaster>();
        Puzzle script = game.gameObject.AddComponent<Puzzle>();
        Transform container = node(game, "PuzzleContainer").transform;
        container.gameObject.AddComponent<PinchToZoom>();
        image(container, "illustr", 0, 0, 600, 400);
        // bgwood is a child of puzzlefull and 100 larger each way. Like puzzlecolor, it takes no
        // raycasts, so it never catches a tap.
        image(image(container, "puzzlefull", 0, 0, 600, 400).transform, "bgwood", 0, 0, 700, 500).raycastTarget = false;
        image(container, "puzzlecolor", 0, 0, 600, 400).raycastTarget = false;
        Transform boutons = node(container, "boutons", 0, -300).transform;
        // The three difficulty buttons sit 300 apart under boutons, which is 300 below the
        // picture's centre.
        foreach ((string name, float x) in new[] { ("easy", -300f), ("medium", 0f), ("hard", 300f) })
            button(boutons, name, x, 0, 200, 120);
        image(container, "white", 0, 0, 700, 500).gameObject.SetActive(false);
        for (int i = 1; i <= 3; i++)
            node(container, "pouf" + i, (i - 2) * 250, 0);
        // Easy has 2 x 2 = 4 pieces, medium 3 x 2 = 6 and hard 3 x 3 = 9. Hard's last slot, slot
        // 8, falls to y = 300 - 2 * 300 = -300.
        pieces(container, "easy", 2, 2);
        pieces(container, "medium", 3, 2);
        pieces(container, "hard", 3, 3);
        // The toggle starts on, so its first tap passes false to toggleBG.
        toggle(game, "toggle_bg", 640, -330, script.toggleBG);
    }

    /// <summary>A picture under a mask, holding the named items; a progress bar below.</summary>
    static Transform picture(string scene, string holder, params string[] items)
    {
        Transform root = canvas(scene);
        // The mask is 1400 x 860, raised 40. The picture inside it has the same size and is what
        // PinchToZoom scales and moves.
        Transform puzzlefull = image(node(root, "mask", 0, 40, 1400, 860).transform, "puzzlefull", 0, 0, 1400, 860).transform;
        puzzlefull.gameObject.AddComponent<PinchToZoom>();
        Transform things = node(puzzlefull, holder).transform;
        for (int i = 0; i < items.Length; i++)
            image(things, items[i], (i % 4 - 1.5f) * 300, i < 4 ? 250 : -250, 150, 150);
        // The progress bar hangs on the canvas root, outside the mask, so zooming the picture
        // leaves it in place.
        node(root, "progressBar", 0, -480).AddComponent<Progress>();
        return root;
    }

    static void findme()
    {
        Transform root = picture("findme", "findme_tofind", "cat", "dog", "bird", "fish", "tree", "sun", "bell$fx");
        root.gameObject.AddComponent<FindMe>().listenAgain = true;
        root.Find("mask").gameObject.AddComponent<AnimMask>();
    }

    static void intruders()
    {
        // The Intruder script goes on the canvas root that picture returns.
        picture("intruders", "intruders", "penguin", "umbrella", "snowman").gameObject.AddComponent<Intruder>();
    }

    static void howmany()
    {
        Transform root = canvas("howmany");
        root.gameObject.AddComponent<HowMany>();
        // The chain here is mask, then puzzlefull, then howmany_prefab. This mask is 1400 x 700,
        // shorter than the 860 that picture uses.
        Transform groups = node(image(node(root, "mask", 0, 40, 1400, 700).transform, "puzzlefull", 0, 0, 1400, 700).transform, "howmany_prefab").transform;
        string[] names = { "sun", "boats", "birds", "flowers", "fish", "stars", "apples", "balloons", "shells", "leaves" };
        // Group n holds n circles, so names[n - 1] labels a group of n: sun has 1 circle and
        // leaves has 10.
        for (int n = 1; n <= 10; n++)
        {
            GameObject group = node(groups, names[n - 1]);
            for (int i = 0; i < n; i++)
                image(group.transform, "circle" + i, (i % 5 - 2) * 200, i < 5 ? 120 : -120, 150, 150);
            group.SetActive(false);
        }
        GameObject numbers = node(root, "numbers", 0, -380);
        numbers.AddComponent<HorizontalLayoutGroup>().spacing = 20;
        // A single number button with its Text child is built here; the HorizontalLayoutGroup lays
        // out the row's children 20 apart.
        text(button(numbers.transform, "number", 0, 0, 100, 100).transform, "Text", 0, 0, 100, 100);
        node(root, "score", 0, 480).AddComponent<Progress>();
    }
}
