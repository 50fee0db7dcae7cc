/*
 * Plays one audio clip per GameObject. create spawns the object, tags it voix, sfx or ambiance,
 * and loads the clip from Resources, trying a language subfolder first. While the clip plays,
 * Update keeps the AudioSource volume at volume times the shared globalVolume, and destroys the
 * object once the clip stops, unless the application is paused. kill either destroys the object at
 * once or fades it one step per frame. The static kill helpers search the scene for every ClipSon
 * and filter by typeSon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class ClipSon : BGBehaviour
{
    private bool inited;
    private bool soundinited;
    public bool loop = false;
    private bool fadeout;
    private bool paused = false;
    public string typeSon;
    /// <summary>
    /// Scales the volume of every instance; mute saves it in oldGlobalVolume so unmuting can
    /// restore it.
    /// </summary>
    public static float globalVolume = 1f;
    public static float oldGlobalVolume = 1f;
    public static string defaultLang = "fr";
    public float volume = 1f;

    public void Start()
    {

    }

    /// <summary>
    /// indique la fin du son
    /// </summary>
    private void soundComplete()
    {
        if (this.finSon != null)
            finSon();
    }

    /// <summary>
    /// active ou non le mute du son
    /// </summary>
    /// <param name="isMute">
    /// si mute ou non.
    /// </param>
    public void mute(bool isMute = true)
    {
        if (isMute)
        {
            // Skipping when already zero keeps a second mute from overwriting the saved volume
            // with 0.
            if (ClipSon.globalVolume != 0)
                ClipSon.oldGlobalVolume = ClipSon.globalVolume;
            ClipSon.globalVolume = 0;
        }
        else
            ClipSon.globalVolume = ClipSon.oldGlobalVolume;
    }
    public delegate void FinSon();
    public FinSon finSon = null;
    public static ClipSon create(string soundName, string _type = "voix", float _volume = 1f, bool _loop = false)
    {
        // A new voice stops existing voices at once, without firing their finSon.
        if (_type == "voix")
            ClipSon.killVoix(false);
        GameObject go = new GameObject("clipson");
        ClipSon myClip = go.AddComponent<ClipSon>();
        myClip.typeSon = _type;
        myClip.volume = _volume;
        myClip.loop = _loop;
        // Any other type plays nothing and leaves inited false, so Update never destroys the
        // object; "ambiance" loads from the sfx folder.
        if (_type == "voix")
            myClip.playVoice(soundName);
        else if (_type == "sfx")
            myClip.playSFX(soundName);
        else if (_type == "ambiance")
            myClip.playSFX(soundName);
        return myClip;
    }
    public void playVoice(object sonname)
    {
        // Given a string array, plays one entry picked at random; any other object is played under
        // its string form.
        if (sonname is string[])
            sonname = ClipSon.randomSound(sonname as string[]);
        setUnitySound("sounds/voices/", "" + sonname);
    }
    public void playSFX(string sonname)
    {

        setUnitySound("sounds/sfx/", sonname);
    }
    public void setUnitySound(string path, string sonname)
    {
        inited = true;
        AudioClip myClip = null;
        // Example: with language "en", a voice tries sounds/voices/en/name and gets no unlocalized
        // fallback, while an sfx falls back to sounds/sfx/name.
        if (LocalizationManager.CurrentLanguageCode != ClipSon.defaultLang)
            myClip = Resources.Load(path + LocalizationManager.CurrentLanguageCode + "/" + sonname, typeof(AudioClip)) as AudioClip;
        if (myClip == null)
        {
            if (path.IndexOf("voices") == -1 || path.IndexOf("voices") != -1 && LocalizationManager.CurrentLanguageCode == ClipSon.defaultLang)
                myClip = Resources.Load(path + sonname, typeof(AudioClip)) as AudioClip;
        }
        name = sonname;
        if (myClip == null)
        {
            traceDebug("<color=#ff00ff>son manquant : " + path + sonname + " (" + LocalizationManager.CurrentLanguageCode + ")</color>");

            // A missing clip still reports completion after the frame ends, then destroys the
            // object.
            StartCoroutine(delayedSoundComplete());
            return;
        }
        traceDebug("joue son : " + path + sonname + " (" + LocalizationManager.CurrentLanguageCode + ")");

        gameObject.AddComponent<AudioSource>();
        gameObject.GetComponent<AudioSource>().clip = myClip;
        gameObject.GetComponent<AudioSource>().volume = volume * ClipSon.globalVolume;
        gameObject.GetComponent<AudioSource>().loop = loop;
        gameObject.GetComponent<AudioSource>().Play();
        // From here Update watches the AudioSource for the end of playback.
        soundinited = true;
    }

    private IEnumerator delayedSoundComplete()
    {
        yield return new WaitForEndOfFrame();
        soundComplete();
        Destroy(gameObject);
    }

    public static void killVoix(bool fade = true)
    {
        foreach (ClipSon so in GameObject.FindObjectsOfType(typeof(ClipSon)) as ClipSon[])
        {
            // Voices are killed with _kill true, so their finSon is not called.
            if (so.typeSon == "voix")
                so.kill(fade, true);
        }
    }

    public static void KillAmbiance(bool fade = true)
    {
        foreach (ClipSon so in GameObject.FindObjectsOfType(typeof(ClipSon)) as ClipSon[])
        {
            if (so.typeSon == "ambiance")
                so.kill(fade);
        }
    }

    public static void killSFX(bool fade = true)
    {
        foreach (ClipSon so in GameObject.FindObjectsOfType(typeof(ClipSon)) as ClipSon[])
        {
            if (so.typeSon == "sfx")
                so.kill(fade);
        }
    }

    public void setVolume(float vol)
    {

        volume = vol;
        gameObject.GetComponent<AudioSource>().volume = volume * ClipSon.globalVolume;
    }

    /// <summary>
    /// Without fade, destroys at once and calls finSon unless _kill is set. With fade, does one
    /// step and sets fadeout so Update repeats it; from volume 1 it takes 56 steps to drop below
    /// 0.01.
    /// </summary>
    public void kill(bool fade = true, bool _kill = false)
    {

        if (!fade)
        {
            if (!_kill)
                soundComplete();
            Destroy(gameObject);
        }
        else
        {
            fadeout = true;
            volume *= 0.92f;
            if (gameObject.GetComponent<AudioSource>())
                gameObject.GetComponent<AudioSource>().volume = volume * ClipSon.globalVolume;
            if (volume < 0.01)
            {
                CancelInvoke();
                Destroy(gameObject);
            }
        }
    }

    public void OnApplicationPause(bool p)
    {
        // While paused, a stopped source must not be mistaken for a finished clip.
        if (p)
            paused = true;
        else
            paused = false;
    }

    // Update is called once per frame
    public void Update()
    {

        if (inited && soundinited)
        {
            // A finished clip is destroyed with finSon called; otherwise the volume follows
            // globalVolume, or the fade goes on.
            if (!paused && !GetComponent<AudioSource>().isPlaying)
                this.kill(false);
            else if (!fadeout)
                gameObject.GetComponent<AudioSource>().volume = volume * ClipSon.globalVolume;
            else
                this.kill();
        }
        else
        {
            if (inited && !soundinited)
                this.kill(false);
        }
    }

    public static string randomSound(string[] soundsArray)
    {
        int len = soundsArray.Length;
        // The upper bound is exclusive, so the index runs from 0 to len minus 1; an empty array
        // has no valid index.
        int no = UnityEngine.Random.Range(0, len);
        return soundsArray[no];
    }
}
