using UnityEngine.UI;
using I2.Loc;

public class Trad
{
    /// <summary>
    /// met la traduction du terme dans le texte
    /// </summary>
    public static void loc(Text text, string term)
    {
        text.text = LocalizationManager.GetTranslation(term);
    }
}
