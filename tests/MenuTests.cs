/*
 * Tests of the home screen and the game menu, driven through the base class's Run script ("tap",
 * "wait", "drag"), with assertions on scene objects found by path. Menu pages sit 360 units apart
 * along the x of scroll/content: page n is at -n·360, so the last of the four pages is at -1080.
 * The row of icons in iconselection marks the current page: #A2C617FF on the current one and
 * #DFECB2FF on the others.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static Transform Content => Find("scroll/content").transform;
    static Color Icon(int i) => Find("iconselection").transform.GetChild(i).GetComponent<Image>().color;
    /// <summary>
    /// Counts live MainGame objects, so tests can check that going back home does not create a
    /// second one.
    /// </summary>
    static int Mains => Object.FindObjectsOfType(typeof(MainGame)).Length;

    [Fact]
    public void StartShowsHomeWithMainOnceThenPlayLoadsTheMenuAfterTheTransition()
    {
        // No Run call comes before this, so the home screen is what GameTest starts on.
        Assert.True(Find("home/bt_play"));
        Assert.Equal(1, Mains);
        Assert.Contains("app_title", Output);
        // At 0.3 s the transition is showing and home still exists. By 0.8 s in total the menu has
        // replaced it.
        Run("tap bt_play", "wait 0.3");
        Assert.True(Find("main/Transition1").activeSelf);
        Assert.True(Find("home"));
        Run("wait 0.5");
        Assert.True(Find("games/menu"));
        Assert.False(Find("home"));
    }

    [Fact]
    public void MenuShowsTranslatedPagesAndScrollsFromTheLastPage()
    {
        Run("tap bt_play", "wait 0.7");
        string[] names = { "Puzzle", "Trouve-moi", "Combien ?", "Les intrus" };
        string[] pictures = { "menu_puzzle", "menu_findme", "menu_howmany", "menu_intruders" };
        for (int i = 0; i < 4; i++)
        {
            Transform button = Content.GetChild(i).GetChild(0);
            Assert.Equal(names[i], button.Find("Text").GetComponent<Text>().text);
            Assert.Equal(pictures[i], button.GetComponent<Image>().sprite.name);
        }
        Assert.Equal(4, Find("iconselection").transform.childCount);
        // The menu opens on its last page (index 3, x = -1080) with icon 3 lit. Six seconds later
        // it has scrolled back to page 0.
        Assert.Equal(-3 * 360f, Content.localPosition.x, 1);
        Assert.Equal("#A2C617FF", Icon(3).ToString());
        Run("wait 6");
        Assert.Equal(0, Content.localPosition.x, 1);
        Assert.Equal("#A2C617FF", Icon(0).ToString());
        Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal("#DFECB2FF", Icon(i).ToString()));
    }

    [Fact]
    public void SideGameScrollsCentredGameOpensAndItsPageIsRemembered()
    {
        // A tap on a game that is not centred only scrolls to it (x = -360). A second tap on the
        // now-centred game opens it behind the transition.
        Run("tap bt_play", "wait 6", "tap gameButton(Clone)[1]/button", "wait 1.5");
        Assert.Equal(-360, Content.localPosition.x, 1);
        Run("tap gameButton(Clone)[1]/button", "wait 0.3");
        Assert.True(Find("main/Transition1").activeSelf);
        Run("wait 1.5");
        Assert.True(Find("findme_tofind"));
        Run("tap main/Back", "wait 1.5");
        Assert.Equal(-360, Content.localPosition.x, 1);
        // After a restart the menu comes back to page 1, and so does a round trip through infos.
        // The page chosen last is kept, and the menu does not scroll to page 0.
        Player.Start();
        Run("tap bt_play", "wait 6", "tap infos", "wait 1.5", "tap infos/Back", "wait 1.5");
        Assert.Equal(-360, Content.localPosition.x, 1);
        Assert.Equal("#A2C617FF", Icon(1).ToString());
    }

    [Fact]
    public void MenuWithoutAMenuColourStillWiresItsButtons()
    {
        // Renames the "menu" key in the gameData.json copied next to the test binaries, so the
        // menu colour is missing. The finally block writes the file back even if Run throws, so
        // other tests still get the real data.
        string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "gameData.json");
        string json = File.ReadAllText(file);
        File.WriteAllText(file, json.Replace("\"menu\"", "\"unused\""));
        try
        {
            Run("tap bt_play", "wait 1.5", "tap menu/Back", "wait 4");
        }
        finally
        {
            File.WriteAllText(file, json);
        }
        // Getting home again shows that the Back button was still wired.
        Assert.True(Find("home/bt_play"));
    }

    [Fact]
    public void DraggingTheContentSnapsToTheNearestPage()
    {
        // Drag targets are screen points. Releasing at x 500 snaps to page 1, at 1100 to page 0,
        // and at 1800 the content stays at page 0 because there is no page before it.
        Run("tap bt_play", "wait 6", "drag content 500 600", "wait 4");
        Assert.Equal(-360, Content.localPosition.x, 1);
        Run("drag content 1100 600", "wait 4");
        Assert.Equal(0, Content.localPosition.x, 1);
        Run("drag content 1800 600", "wait 4");
        Assert.Equal(0, Content.localPosition.x, 1);
    }

    [Fact]
    public void BackGoesHomeWithoutASecondMainAndInfosComesBackToTheMenu()
    {
        Run("tap bt_play", "wait 1.5", "tap menu/Back", "wait 4");
        Assert.True(Find("home/bt_play"));
        Assert.Equal(1, Mains);
        Run("tap bt_play", "wait 1.5", "tap infos", "wait 1.5");
        Assert.True(Find("infos/credit_studio"));
        // While infos is open the shared back button is hidden, and infos/Back is used instead.
        Assert.False(InterfGame.instance.back.gameObject.activeSelf);
        Run("tap infos/Back", "wait 1.5");
        Assert.True(Find("games/menu"));
    }
}
