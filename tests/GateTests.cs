/*
 * Checks the parental gate that stands before outside links. Tapping a guarded object shows a
 * product of two digits from 6 to 9, and only typing that product prints an OpenURL for the link.
 * Answer drives the gate and returns what was printed as it closes. The tests cover the French and
 * English buy buttons, wrong digits, background taps, credit links, objects shown only in French,
 * and the debug console's ten-line buffer.
 */
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GateTests : GameTest
{
    static string Operation => Find("txtOpperation").GetComponent<Text>().text;

    /// <summary>Opens the gate with a tap on the object and types the answer, or wrong digits.</summary>
    string Answer(string opener, bool right = true, string extra = "")
    {
        Run("tap " + opener, "wait 1");
        // Both factors are 6 to 9, so the product is always two digits (36 to 81), which lets the
        // digit buttons below be tapped from product[0] and product[1].
        Match m = Regex.Match(Operation, "^<color=#A2C617>([6-9])</color> x <color=#A2C617>([6-9])</color> = $");
        Assert.True(m.Success, Operation);
        // Within one second the operation panel must have slid to y 0.
        Assert.Equal(0, Find("operation").transform.localPosition.y, 1);
        // 11 is never a product of two digits from 6 to 9, so it is always a wrong answer.
        string product = right ? (int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value)).ToString() : "11";
        Run("tap bt" + product[0], "tap bt" + product[1]);
        if (extra != "")
            Run("tap bt" + extra);
        // A third digit must not appear; the text still ends with the two typed digits.
        Assert.EndsWith("<color=#A2C617>" + product[0] + "</color><color=#A2C617>" + product[1] + "</color>", Operation);
        string printed = Run("wait 1.5");
        // The gate must be closed 1.5 s later, whether the answer was right or wrong.
        Assert.False(PGate.parental);
        return printed;
    }

    [Fact]
    public void FrenchBuyButtonOpensTheTranslatedLinkBehindTheGate()
    {
        Run("tap bt_play", "wait 1.5");
        Assert.Equal("Acheter le jeu complet", Find("btAchat/label").GetComponent<Text>().text);
        Assert.Equal("bt_achat", Find("btAchat").GetComponent<Image>().sprite.name);
        Assert.False(Find("btAchat_export"));
        Assert.Contains("OpenURL https://store.example.com/fr/game", Answer("btAchat"));
    }

    [Fact]
    public void WrongDigitsOrTheBackgroundOpenNothingAndAThirdDigitIsIgnored()
    {
        Run("tap bt_play", "wait 1.5");
        Assert.DoesNotContain("OpenURL", Answer("btAchat", false));
        // A tap on fond must close the gate without opening anything.
        Run("tap btAchat", "wait 1", "tap fond", "wait 0.1");
        Assert.False(PGate.parental);
        Assert.Contains("OpenURL", Answer("btAchat", true, "5"));
        // Across the whole test only the right answer opened a link.
        Assert.Single(Regex.Matches(Output, "OpenURL"));
    }

    [Fact]
    public void EnglishShowsTheExportButtonOpeningTheExportLink()
    {
        Run("tap lang_en", "tap bt_play", "wait 1.5");
        Assert.Contains("lang en", Output);
        Assert.False(Find("btAchat"));
        Text label = Find("btAchat_export/label").GetComponent<Text>();
        Assert.Equal("The full game", label.text);
        Assert.Equal("#65800EFF", label.color.ToString());
        Assert.Contains("OpenURL https://shop.example.com/game", Answer("btAchat_export"));
    }

    [Fact]
    public void CreditLinksOpenOnlyBehindTheGateAndFrenchOnlyObjectsHideInEnglish()
    {
        Run("tap bt_play", "wait 1.5", "tap infos", "wait 1.5");
        Assert.True(Find("fr_only"));
        Assert.DoesNotContain("OpenURL", Run("tap credit_studio", "wait 1", "tap fond", "wait 1"));
        // Carriage returns are removed so that the trailing \n, which marks the end of the URL,
        // matches on either line ending.
        Assert.Contains("OpenURL https://studio.example.org/fr\n", Answer("credit_studio").Replace("\r", ""));
        Assert.Contains("OpenURL https://music.example.net/fr/android", Answer("credit_music"));
        Run("tap lang_en", "tap infos/Back", "wait 1.5", "tap infos", "wait 1.5");
        Assert.False(Find("fr_only"));
    }

    [Fact]
    public void DebugConsoleKeepsTheLastTenLinesAndItsToggleHidesThem()
    {
        for (int i = 1; i <= 12; i++)
            DebugConsole.instance.traceDebug("line", i);
        Text text = Find("DebugConsole/Text/Text").GetComponent<Text>();
        Assert.StartsWith("line 3\n", text.text);
        Assert.EndsWith("\nline 12", text.text);
        Assert.Equal(10, text.text.Split('\n').Length);
        Run("tap toggle");
        Assert.False(text.gameObject.activeInHierarchy);
        Run("tap toggle");
        Assert.True(text.gameObject.activeInHierarchy);
    }
}
