/*
 * Plays a list of sound entries one after another. Each entry is one of four kinds: a voice clip,
 * an effect marked with "$fx", a pause written as "delay" plus seconds, or a named event written
 * as "evenement" plus a name. create silences current voices, stops pending delays and starts at
 * the first entry. Each finished clip calls playSound again through its finSon callback, so index
 * walks forward until the list ends and the sequence's own finSon fires. The static killed and
 * isPlaying flags are shared by every sequence, so kill stops whichever one is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;	//to use stacks and lists
using I2.Loc;
using UnityEngine.SceneManagement;

public class ClipSonArray
{

    public static List<ClipSonArray> csaList;
    private int index;

    public delegate void Evenement(string name);
    public delegate void FinSon();
	
	public List<string> csList;
	public FinSon finSon;
	public static bool killed;
	public Evenement evenement;
	public ClipSonArrayScripts csas;
    public static bool isPlaying;

    public ClipSonArray()
	{
	}
	

	/// <summary>
	/// killed is reset only after the old voices and delay coroutines have been stopped, so the new
	/// sequence is allowed to run. An empty list returns without playing anything and without ever
	/// calling finSon.
	/// </summary>
	public static ClipSonArray create(List<string> _csList)
	{
		ClipSon.killVoix(true);
		stopCoroutines();
		ClipSonArray retVal = new ClipSonArray();
        killed = false;
        retVal.csList = _csList;	
        if(retVal.csList.Count>0)
        {
            retVal.playSound();
        }
            

        return retVal;


    }




    public void playSound()
    {
        // After kill, any pending clip callback that lands here returns at once, which ends the
        // chain.
        if(killed)
        {
            return;
        }
        isPlaying = true;
        if(index<csList.Count)
        {
            // A delay entry waits in a coroutine. For example, "delay1.5" keeps the text after its
            // first 5 characters, "1.5", and waits 1.5 seconds. A coroutine needs a MonoBehaviour
            // to run on, so an existing ClipSonArrayScripts object is reused or a new one is
            // created.
            if(csList[index].IndexOf("delay")!= -1)
            {
                string nombreDroite = csList[index].Substring(5, csList[index].Length - 5);
                float delayTime = float.Parse(nombreDroite);
                index++;
                csas = UnityEngine.Object.FindObjectOfType(typeof(ClipSonArrayScripts)) as ClipSonArrayScripts;

                if ( csas == null )
                {
                    csas = new GameObject("ClipSonArrayScripts").AddComponent<ClipSonArrayScripts>();
                }

                csas.StartCoroutine(continueAfterDelay(delayTime));

            }
            else if(csList[index].IndexOf("evenement") != -1)
            {
                // For example, "evenementintro" passes "intro" to evenement. The next entry is
                // then played at once by a direct call, without waiting.
                string nombreDroite = csList[index].Substring(9, csList[index].Length - 9);
                index++;
                
                if (evenement != null )
                {
                    evenement.Invoke(nombreDroite);
                }
				playSound();
            }    
            else if(csList[index].IndexOf("$fx")!= -1)
            {
                // For example, "$fxpop" plays "pop" on the "sfx" channel. Every other entry is
                // played as a voice clip on "voix".
                string sonfx = csList[index].Replace("$fx", string.Empty);
                ClipSon cs = ClipSon.create( sonfx, "sfx");
                cs.finSon = playSound;
                index++;
            
            }
            else
            {

                 ClipSon cs = ClipSon.create(csList[index], "voix");
                cs.finSon = playSound;
                index++;
            }
        }
        else
        {
            // Past the last entry: clears isPlaying and notifies the caller.
            soundComplete();
        }
    }

    IEnumerator continueAfterDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        playSound();
    }

    private void soundComplete()
    {
        isPlaying = false;
        if (finSon != null)
            finSon.Invoke();
    }

	public 	static void stopCoroutines()
	{
        foreach (ClipSonArrayScripts csas in UnityEngine.Object.FindObjectsOfType(typeof(ClipSonArrayScripts)) as ClipSonArrayScripts[])
		{
			csas.StopAllCoroutines();
		}
	}
	
	/// <summary>
	/// Unlike create, this also destroys the coroutine host objects. Setting killed makes any later
	/// playSound callback return immediately.
	/// </summary>
	public static void kill()
	{
		ClipSon.killVoix(true);
		killed = true;
        foreach (ClipSonArrayScripts csas in UnityEngine.Object.FindObjectsOfType(typeof(ClipSonArrayScripts)) as ClipSonArrayScripts[])
		{
			csas.StopAllCoroutines();
			UnityEngine.Object.Destroy(csas.gameObject);
		}
        isPlaying = false;
	}
}
