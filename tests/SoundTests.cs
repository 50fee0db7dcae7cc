/*
 * Tests of sound playback, using fake clips of set lengths that Wav registers, and the printed log
 * that Output and Run return. ClipSonArray plays a list of entries in turn, and a newer list or
 * kill() stops the current one without calling its finSon. ClipSon plays one clip from a folder
 * chosen by kind and language, and covers pausing, volume, mute, fade-out on kill and missing
 * clips.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void ClipSonArrayRunsVoiceDelayEventAndFxInOrderThenEnds()
    {
        Wav("voices/hello", 0.5f);
        Wav("sfx/ding", 0.2f);
        List<string> log = new List<string>();
        float start = Time.time;
        // "delay1" waits one second, "evenementX" calls evenement with "X", and "ding$fx" plays
        // from sfx. So the event comes at 0.5 + 1 = 1.5 s and the end about 0.2 s later, after
        // ding.
        ClipSonArray csa = ClipSonArray.create(new List<string> { "hello", "delay1", "evenementX", "ding$fx" });
        csa.evenement = e => log.Add(e + " " + (Time.time - start));
        csa.finSon = () => log.Add("fin " + (Time.time - start));
        string printed = Run("wait 3");
        Assert.True(printed.IndexOf("joue son : sounds/voices/hello") < printed.IndexOf("joue son : sounds/sfx/ding"));
        Assert.Equal(2, log.Count);
        Assert.StartsWith("X ", log[0]);
        // Substring(2) drops "X " and Substring(4) drops "fin ", which leaves the elapsed seconds.
        float eventAt = float.Parse(log[0].Substring(2)), endAt = float.Parse(log[1].Substring(4));
        Assert.InRange(eventAt, 1.5f, 1.65f);
        Assert.InRange(endAt - eventAt, 0.2f, 0.3f);
    }

    [Fact]
    public void NewClipSonArrayOrKillStopsTheOldOneWithoutItsEnd()
    {
        Wav("voices/hello", 0.5f);
        bool oldEnded = false, newEnded = false, killedEnded = false;
        // At 0.7 s the first list is in its delay when a new list replaces it. The third list is
        // stopped the same way by kill(). Only the list that was left alone reaches finSon.
        ClipSonArray.create(new List<string> { "hello", "delay1", "hello" }).finSon = () => oldEnded = true;
        Run("wait 0.7");
        ClipSonArray.create(new List<string> { "hello" }).finSon = () => newEnded = true;
        Run("wait 3");
        ClipSonArray.create(new List<string> { "hello", "delay1" }).finSon = () => killedEnded = true;
        Run("wait 0.7");
        ClipSonArray.kill();
        Run("wait 3");
        Assert.False(oldEnded || killedEnded);
        Assert.True(newEnded);
    }

    [Fact]
    public void ClipSonFoldersAndLanguage()
    {
        Wav("voices/hi", 0.2f); Wav("voices/en/hi", 0.4f); Wav("voices/fronly", 0.2f); Wav("sfx/pop", 0.2f);
        // Gives null when the object has no AudioSource.
        string clip(ClipSon c) => c.GetComponent<AudioSource>()?.clip.name;
        Assert.Equal("sounds/voices/hi", clip(ClipSon.create("hi")));
        Assert.Equal("sounds/sfx/pop", clip(ClipSon.create("pop", "sfx")));
        // With "en", voices come from voices/en but sfx does not change. A voice with no English
        // file gets no clip and does not fall back to voices/fronly, and the missing message names
        // the language.
        LocalizationManager.CurrentLanguageCode = "en";
        Assert.Equal("sounds/voices/en/hi", clip(ClipSon.create("hi")));
        Assert.Equal("sounds/sfx/pop", clip(ClipSon.create("pop", "sfx")));
        Assert.Null(clip(ClipSon.create("fronly")));
        Assert.Contains("son manquant : sounds/voices/fronly (en)", Output);
    }

    [Fact]
    public void ClipSonOneVoiceEndsUnlessPaused()
    {
        Wav("voices/a", 0.5f); Wav("sfx/b", 0.5f);
        int ends = 0;
        ClipSon old = ClipSon.create("a");
        old.finSon = () => ends += 100;
        Run("wait 0.1");
        // Creating "a" again at 0.1 s removes the first voice without its finSon (which would add
        // 100). The new one ends after its 0.5 s and calls finSon once. The paused sfx outlives
        // its 0.5 s length and is gone 0.1 s after resuming.
        ClipSon a = ClipSon.create("a"), p = ClipSon.create("b", "sfx");
        a.finSon = () => ends++;
        p.SendMessage("OnApplicationPause", true);
        Run("wait 0.4");
        Assert.True(!old && a);
        Run("wait 0.2");
        Assert.True(ends == 1 && !a && p);
        p.SendMessage("OnApplicationPause", false);
        Run("wait 0.1");
        Assert.False(p);
    }

    [Fact]
    public void ClipSonVolumeMuteFadeAndMissing()
    {
        Wav("sfx/b", 5f);
        ClipSon c = ClipSon.create("b", "sfx", 0.5f);
        AudioSource s = c.GetComponent<AudioSource>();
        // 0.8 × global 0.5 gives 0.4. Mute brings this to 0 and unmute gives 0.4 again.
        ClipSon.globalVolume = 0.5f;
        c.setVolume(0.8f);
        float[] v = { s.volume, 0, 0 };
        c.mute();
        Run("wait 0.1");
        v[1] = s.volume;
        c.mute(false);
        Run("wait 0.1");
        v[2] = s.volume;
        // The volumes are static, so they are reset here before other tests run.
        ClipSon.globalVolume = ClipSon.oldGlobalVolume = 1;
        Assert.Equal(new[] { 0.4f, 0, 0.4f }, v);
        bool ended = false;
        c.finSon = () => ended = true;
        // With global volume back at 1, the volume just after kill is 0.8 × 0.92 = 0.736. Each
        // frame multiplies it by 0.92 again (0.677, then 0.623), and the killed clip never calls
        // finSon.
        c.kill();
        for (int i = 0; i < 3; i++, Engine.Frame())
            Assert.Equal(0.8 * System.Math.Pow(0.92, i + 1), s.volume, 4);
        Run("wait 2");
        Assert.False(c || ended);
        int n = 0;
        // A missing clip calls finSon on the next frame rather than in create, so a callback set
        // after create still runs. The object is then destroyed.
        ClipSon m = ClipSon.create("none", "sfx");
        m.finSon = () => n++;
        Assert.Contains("son manquant : sounds/sfx/none (fr)", Output);
        Assert.Equal(0, n);
        Engine.Frame();
        Assert.Equal(1, n);
        Assert.False(m);
    }
}
