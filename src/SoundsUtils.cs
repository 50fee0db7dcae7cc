public class SoundsUtils
{
    /// <summary>
    /// voix de félicitation au hasard
    /// </summary>
    public static string randomBravo()
    {
        return ClipSon.randomSound(new string[] { "bravo1", "bravo2", "bravo3" });
    }

    /// <summary>
    /// voix "essaie encore" au hasard
    /// </summary>
    public static string randomLoose()
    {
        return ClipSon.randomSound(new string[] { "loose1", "loose2" });
    }
}
