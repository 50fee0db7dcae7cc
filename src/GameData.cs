/*
 * Holds shared game settings. dataJson is parsed lazily from the "gameData" text resource on first
 * read, and GameMenu overwrites it and the colors.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameData
{
    private static JSONObject _dataJson;
    static public JSONObject dataJson
    {
        get
        {
            if (_dataJson==null)
                _dataJson = JSONObject.Create(Resources.Load<TextAsset>("gameData").text);

            return _dataJson;
        }

        set
        {
            _dataJson = value;
        }
    }

    /// <summary>
    /// GameMenu sets this to null, or to a localized or exported buy link.
    /// </summary>
    static public string buyGameLink = "http://www.publisher.example";
    static public Color colorLight = Color.HSVToRGB(0.20277777f, 0.25f, 0.93f);
    static public Color colorNormal = Color.HSVToRGB(0.2f, 0.88f, 0.78f);
    static public Color colorDark = Color.HSVToRGB(0.20555556f, 0.89f, 0.5f);
    static public Color colorMenu = Color.HSVToRGB(0.20555556f, 0.89f, 0.5f);
}
