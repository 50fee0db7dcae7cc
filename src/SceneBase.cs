using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen. A game posts SceneInited and observes ReadInstruction, which replays its
/// instruction.
/// </summary>
public class SceneBase : BGBehaviour
{
    public List<string> instruction;

    public void SceneInited()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.SceneInited);
    }

    public void InitObservers()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, GameEvents.ReadInstruction);
    }

    public void ReadInstruction()
    {
        if (instruction != null)
            ClipSonArray.create(instruction);
    }

    /// <summary>
    /// joue le son du bouton n ("clic" + n)
    /// </summary>
    public void sfxBt(int n)
    {
        sfx("clic" + n);
    }
}
