using UnityEngine;

/// <summary>
/// Root of the main scene, which the home screen loads once beside it and which stays loaded.
/// </summary>
public class MainGame : MonoBehaviour
{
    public static MainGame instance;

    void Awake()
    {
        instance = this;
    }
}
