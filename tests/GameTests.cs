/*
 * Plays three mini-games end to end through player commands. Open starts one from its menu page,
 * and each test then plays every round, checking that wrong answers print a failure sound and keep
 * the round. Right answers must turn the round's progress cell to #A2C617FF, and the last round
 * must lead back to games/menu.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// The page number picks which game button clone is tapped; it is tapped twice, one second
    /// apart, before three seconds of loading.
    /// </summary>
    void Open(int page) => Run("tap bt_play", "wait 6", $"tap gameButton(Clone)[{page}]/button", "wait 1", $"tap gameButton(Clone)[{page}]/button", "wait 3");

    static Image Cell(int i) => Find("cell" + i).GetComponent<Image>();

    [Fact]
    public void FindMeAsksSixItemsAndMovesOnOnlyOnTheAskedOne()
    {
        Open(1);
        for (int i = 0; i < 6; i++)
        {
            // The item asked for is taken from the last findme_ sound printed. Items whose names
            // end in $fx must have been announced from sfx rather than voices.
            string asked = Regex.Matches(Output, @"sounds/(voices|sfx)/findme_(\w+) ").Last().Groups[2].Value;
            string item = Find("findme_tofind").transform.children.First(t => t.name.Replace("$fx", "") == asked).name;
            if (item.EndsWith("$fx"))
                Assert.EndsWith("sounds/sfx/findme_" + asked, Regex.Matches(Output, @"sounds/\w+/findme_\w+").Last().Value);
            string other = Find("findme_tofind").transform.children.First(t => t.name != item).name;
            // Each wrong tap, on another item or on the puzzlefull background, prints bad1 once,
            // so two taps give two, and the cell keeps its unanswered colour.
            Assert.Contains("bad1", Run("tap " + other, "tap puzzlefull"));
            Assert.Equal(2, Regex.Matches(Run("tap " + other, "tap puzzlefull"), "bad1").Count);
            Assert.Equal("#DFECB2FF", Cell(i).color.ToString());
            if (i == 0)
                Assert.Contains(((string)Find("cell5").GetComponent<SimpleUiButton>().info).Replace("$fx", " "), Run("tap cell5"));
            string printed = Run("tap " + item, "wait 0.3");
            Assert.Contains("findme_" + asked + "_ok", printed);
            Assert.Equal("#A2C617FF", Cell(i).color.ToString());
            Assert.Equal("pictos_" + asked, Find($"cell{i}/picto").GetComponent<Image>().sprite.name);
            Assert.True(Find("findme").transform.Find("Pouf(Clone)"));
        }
        Run("wait 1.5");
        Assert.True(Find("games/menu"));
    }

    [Fact]
    public void HowManyCountsLitCirclesAndMovesOnAtTheRightNumber()
    {
        Open(2);
        Assert.Equal(Enumerable.Range(1, 10).Select(n => "" + n), Find("numbers").transform.GetComponentsInChildren<Text>().Select(t => t.text));
        for (int q = 0; q < 6; q++)
        {
            // Exactly one group is active for each question, and its child count is the right
            // answer.
            Transform group = Find("howmany_prefab").transform.children.Single(g => g.gameObject.activeSelf);
            int n = group.childCount;
            Assert.Contains("howmany_" + group.name, Output);
            Image circle = group.GetChild(0).GetComponent<Image>();
            Assert.Equal(0, circle.color.a);
            // circle0 is tapped twice, yet it must end lit (alpha 0 to 1) with a single pouf on
            // its position.
            Run("tap " + group.name + "/circle0", "tap " + group.name + "/circle0");
            Assert.Equal(1, circle.color.a);
            Assert.Single(Find("howmany").transform.children, t => t.name == "Pouf(Clone)" && ((Vector2)(t.position - circle.transform.position)).magnitude < 1e-3);
            // n % 10 + 1 is never n for n from 1 to 10: 3 gives 4 and 10 gives 1.
            int wrong = n % 10 + 1;
            Assert.Matches($"num{wrong} .*\n(.*\n)*.*loose", Run(Tap(wrong), "wait 0.2"));
            Assert.Same(group, Find("howmany_prefab").transform.children.Single(g => g.gameObject.activeSelf));
            Assert.Matches($"num{n} .*\n(.*\n)*.*bravo", Run(Tap(n), "wait 0.3"));
            Assert.Equal("#A2C617FF", Cell(q).color.ToString());
            // After a right answer the circles are counted aloud, with 1.3 s allowed per number
            // plus 1.5 s; for n = 4 that is 6.7 s, and num1 to num4 must be voiced in order.
            string counted = Run($"wait {1.3f * n + 1.5f}");
            Assert.Equal(Enumerable.Range(1, n).Select(k => "num" + k), Regex.Matches(counted, @"voices/(num\d+) ").Select(m => m.Groups[1].Value));
            Assert.All(group.GetComponentsInChildren<Blink>(), b => Assert.Equal(Vector3.one, b.transform.localScale));
        }
        Assert.Contains("howmany_end", Output);
        Run("wait 1.5");
        Assert.True(Find("games/menu"));
    }

    /// <summary>
    /// Number 1 is the original numbers/number object; number k from 2 upward is clone index k - 2.
    /// </summary>
    static string Tap(int n) => n == 1 ? "tap numbers/number" : $"tap number(Clone)[{n - 2}]";

    [Fact]
    public void IntrudersTwistAwayFillTheProgressAndEndInTheMenu()
    {
        Open(3);
        string[] names = { "penguin", "umbrella", "snowman" };
        for (int i = 0; i < 3; i++)
        {
            // Tapping an intruder is never wrong. It must start twisting, fill its cell's picto
            // and show a pouf, and it disappears with a bravo within another 0.6 s.
            Assert.DoesNotContain("bad1", Run("tap " + names[i], "wait 0.3"));
            Assert.True(Find(names[i]).GetComponent<_2dxFX_Twist>().Distortion > 0);
            Assert.Equal("pictos_" + names[i], Find($"cell{i}/picto").GetComponent<Image>().sprite.name);
            Assert.True(Find("mask").transform.parent.Find("Pouf(Clone)"));
            Assert.Contains("bravo", Run("wait 0.6"));
            Assert.False(Find(names[i]));
            if (i == 0)
                Assert.Contains("bad1", Run("tap puzzlefull"));
        }
        Assert.Contains("intruders_end", Output);
        Run("wait 1.5");
        Assert.True(Find("games/menu"));
    }
}
