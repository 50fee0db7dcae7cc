/*
 * Tests of the puzzle game: the constructor opens the first game from the menu after the
 * six-second scroll to page 0. They check the voiced difficulty buttons, how pieces are scattered,
 * snapping and locking, how dragging is kept inside a rectangle, the background toggle, pinch zoom
 * and the end of a game. The helpers turn world positions into screen points because drag commands
 * and the simulated Input take screen coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : GameTest
{
    public PuzzleTests() => Run("tap bt_play", "wait 6", "tap gameButton(Clone)[0]/button", "wait 1.5");

    /// <summary>
    /// Only children whose names start with "piece" are taken, which leaves out the slot objects
    /// that sit under the same parent.
    /// </summary>
    static List<GameObject> Pieces => Find("easy/envrac").transform.children.Select(t => t.gameObject).Where(g => g.name.StartsWith("piece")).ToList();
    static Vector3 Screen(Vector3 world) => Camera.allCameras[0].WorldToScreenPoint(world);
    /// <summary>
    /// Angle of the local rotation in degrees, from 2·acos(|w|). Min(1, …) keeps a |w| that rounds
    /// just above 1 from giving NaN. For example, w = cos 15° ≈ 0.966 gives 30°.
    /// </summary>
    static float Tilt(Transform t) => 2 * System.MathF.Acos(System.Math.Min(1, System.Math.Abs(t.localRotation.q.W))) * 180 / System.MathF.PI;

    /// <summary>Where the piece snaps, on the screen.</summary>
    static Vector3 Spot(GameObject piece) => Screen(piece.transform.parent.TransformPoint(piece.GetComponent<DestinationProperties>().initialPosition));

    /// <summary>
    /// The drag command takes the object name and a screen x and y.
    /// </summary>
    void Drag(GameObject piece, Vector3 to) => Run($"drag {piece.name} {to.x} {to.y}");

    [Fact]
    public void DifficultyVoicesEnlargeEachButtonInTurnAndBackReturnsToTheMenu()
    {
        Assert.True(InterfGame.instance.back.gameObject.activeSelf && InterfGame.instance.instruction.gameObject.activeSelf);
        // Restarts and reopens the puzzle so that the three voice clips, each given a length of 1
        // s, are registered before the difficulty buttons are introduced.
        Player.Start();
        Wav("voices/facile", 1);
        Wav("voices/moyen", 1);
        Wav("voices/difficile", 1);
        Run("tap bt_play", "wait 6", "tap gameButton(Clone)[0]/button", "wait 0.7");
        // Starting the list with "" means the frames before the first enlargement add nothing. A
        // change is recorded only when the set of enlarged buttons changes. Two buttons enlarged
        // at once would show up as a joined name such as "easymedium", so the expected list also
        // proves they grow one at a time over the 150 × 0.03 = 4.5 s sampled.
        List<string> seen = new List<string> { "" };
        for (int f = 0; f < 150; f++)
        {
            Run("wait 0.03");
            string big = string.Concat(new[] { "easy", "medium", "hard" }.Where(b => Find("boutons/" + b).transform.localScale.x > 1.2f));
            if (big != seen.Last())
                seen.Add(big);
        }
        Assert.Equal(new[] { "", "easy", "medium", "hard", "" }, seen);
        Run("tap main/Back", "wait 1.5");
        Assert.True(Find("games/menu"));
    }

    [Fact]
    public void ChoosingScattersTiltedPiecesOverTheSlotsAndInstructionReplaysPlacing()
    {
        Run("tap easy", "wait 1");
        // The hidden object is reached through its parent's Transform.Find.
        Assert.False(Find("PuzzleContainer").transform.Find("boutons").gameObject.activeSelf);
        List<GameObject> pieces = Pieces;
        Assert.Equal(4, pieces.Count);
        List<Vector3> slots = Enumerable.Range(0, 4).Select(i => Find("envrac/slot" + i).transform.position).ToList();
        // Each piece sits exactly on one of the four slot positions.
        Assert.All(pieces, p => Assert.Contains(p.transform.position, slots));
        // 30.01 leaves room for float rounding around the 30° limit.
        Assert.All(pieces, p => Assert.InRange(Tilt(p.transform), 0, 30.01f));
        // Run returns what was printed during the commands, including the voice that was played.
        Assert.Contains("puzzle_instruction", Run("tap main/Instruction", "wait 0.1"));
    }

    [Fact]
    public void APieceSnapsWithin100UnitsAndLocksElseKeepsItsTilt()
    {
        Run("tap easy", "wait 1");
        GameObject near = Pieces[0], far = Pieces[1];
        DestinationProperties dp = near.GetComponent<DestinationProperties>();
        // Dropped (40, 30) from its spot, which is 50 screen units away. The piece snaps to its
        // stored position, rotation and scale. Its Image is then disabled and its DragHandler
        // removed, so the later drag to (200, 200) leaves it in place.
        Drag(near, Spot(near) + new Vector3(40, 30));
        Assert.Equal(dp.initialPosition, near.transform.localPosition);
        Assert.True(near.transform.localRotation == dp.initialRotation && near.transform.localScale == dp.initialScale);
        Assert.False(near.GetComponent<Image>().enabled);
        Assert.False(near.GetComponent<DragHandler>());
        Vector3 placed = near.transform.position;
        Drag(near, new Vector3(200, 200));
        Assert.Equal(placed, near.transform.position);
        // Dropped 70 screen units above its spot, this piece stays about where it was released. It
        // keeps its initial tilt and its DragHandler.
        Vector3 away = Spot(far) + new Vector3(0, 70);
        Drag(far, away);
        Assert.InRange((Screen(far.transform.position) - away).magnitude, 0, 12);
        Assert.True(far.transform.localRotation == far.GetComponent<InitialProperties>().initialRotation);
        Assert.True(far.GetComponent<DragHandler>());
    }

    [Fact]
    public void APieceGrabbedOffCentreStaysInsideTheRectangle()
    {
        Run("tap easy", "wait 1");
        GameObject piece = Pieces[0];
        Rect rect = piece.GetComponent<DragHandler>().rect;
        // The press is 30 px right of the piece centre. Input is set directly instead of through a
        // drag command so that the press stays held across the three moves.
        Vector3 at = Screen(piece.transform.position) + new Vector3(30, 0);
        Input.mousePosition = at;
        Input.pressed = true;
        foreach (Vector3 step in new[] { at + new Vector3(20, 0), new Vector3(5000, 5000), new Vector3(-5000, -5000) })
        {
            Input.mousePosition = step;
            Run("wait 0.1");
            Vector3 p = piece.transform.position;
            Assert.True(p.x >= rect.xMin - 1e-3 && p.x <= rect.xMax + 1e-3 && p.y >= rect.yMin - 1e-3 && p.y <= rect.yMax + 1e-3);
        }
        // After the pull to (-5000, -5000), the piece's own position, not the pointer's, rests on
        // the rectangle's minimum corner. So the grab offset does not push it outside.
        Assert.Equal(rect.xMin, piece.transform.position.x, 3);
        Assert.Equal(rect.yMin, piece.transform.position.y, 3);
    }

    [Fact]
    public void ToggleSwitchesTheWoodAndWhiteBackgrounds()
    {
        Run("tap easy", "wait 1", "tap toggle_bg");
        Assert.False(Find("puzzlefull").transform.Find("bgwood").gameObject.activeSelf);
        Assert.True(Find("PuzzleContainer/white"));
        Run("tap toggle_bg");
        Assert.True(Find("puzzlefull/bgwood"));
        Assert.False(Find("PuzzleContainer").transform.Find("white").gameObject.activeSelf);
    }

    [Fact]
    public void APinchDropsTheHeldPieceAndBlocksTapsUntilItEnds()
    {
        Run("tap easy", "wait 1");
        GameObject piece = Pieces[0];
        Transform container = Find("PuzzleContainer").transform;
        float scale = container.localScale.x;
        Input.mousePosition = Screen(piece.transform.position);
        Input.pressed = true;
        Run("wait 0.1");
        // A held piece is shown untilted.
        Assert.True(piece.transform.localRotation == Quaternion.identity);
        // The two touches go from 200 px apart to 400 px apart, so the container's scale doubles
        // (400 / 200 = 2). The pinch also puts the held piece back to its initial tilt.
        Input.touches = new List<Vector2> { new Vector2(860, 540), new Vector2(1060, 540) };
        Run("wait 0.1");
        Input.touches = new List<Vector2> { new Vector2(760, 540), new Vector2(1160, 540) };
        Run("wait 0.1");
        Input.pressed = false;
        Assert.True(PinchToZoom.zooming);
        Assert.True(piece.transform.localRotation == piece.GetComponent<InitialProperties>().initialRotation);
        Assert.Equal(scale * 2, container.localScale.x, 3);
        // While zooming is set, this tap does not switch the background.
        Run("tap toggle_bg");
        Assert.True(Find("puzzlefull/bgwood"));
        // Once the touches end and a frame has run, zooming is cleared and the same tap switches
        // the background.
        Input.touches.Clear();
        Run("wait 0.1", "tap toggle_bg");
        Assert.False(PinchToZoom.zooming);
        Assert.False(Find("puzzlefull").transform.Find("bgwood").gameObject.activeSelf);
    }

    [Fact]
    public void TheLastPieceBringsThreePoufsTheEndVoiceThenTheMenu()
    {
        Run("tap easy", "wait 1");
        // Dropping each piece exactly on its spot completes the puzzle: three Pouf clones appear,
        // puzzle_end is played, and about five seconds later the menu is back.
        foreach (GameObject piece in Pieces)
            Drag(piece, Spot(piece));
        Run("wait 1.5");
        Assert.Equal(3, Find("puzzle/game").transform.children.Count(t => t.name == "Pouf(Clone)"));
        Assert.Contains("puzzle_end", Output);
        Run("wait 5");
        Assert.True(Find("games/menu"));
    }
}
