/*
 * Names of the notifications sent between screens. Each name matches the observer method that
 * receives it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

public class GameEvents
{
    public static  string SceneInited = "SceneInited";
    public static string MenuInited = "MenuInited";
    public static string ReturnToMenu = "ReturnToMenu";
    public static string ReadInstruction = "ReadInstruction";
    public static string LoadMenu = "LoadMenu";
    public static string ParentalOK = "ParentalOK";
    public static string ParentalKO = "ParentalKO";
}
