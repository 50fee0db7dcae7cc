using System.Collections.Generic;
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
        ClipSonArray csa = ClipSonArray.create(new List<string> { "hello", "delay1", "evenementX", "ding$fx" });
        csa.evenement = e => log.Add(e + " " + (Time.time - start));
        csa.finSon = () => log.Add("fin " + (Time.time - start));
        string printed = Run("wait 3");
        Assert.True(printed.IndexOf("joue son : sounds/voices/hello") < printed.IndexOf("joue son : sounds/sfx/ding"));
        Assert.Equal(2, log.Count);
        Assert.StartsWith("X ", log[0]);
        float eventAt = float.Parse(log[0].Substring(2)), endAt = float.Parse(log[1].Substring(4));
        Assert.InRange(eventAt, 1.5f, 1.65f);
        Assert.InRange(endAt - eventAt, 0.2f, 0.3f);
    }

    [Fact]
    public void NewClipSonArrayStopsTheOldOneWithoutItsEnd()
    {
        Wav("voices/hello", 0.5f);
        bool oldEnded = false, newEnded = false;
        ClipSonArray.create(new List<string> { "hello", "delay1", "hello" }).finSon = () => oldEnded = true;
        Run("wait 0.7");
        ClipSonArray.create(new List<string> { "hello" }).finSon = () => newEnded = true;
        Run("wait 3");
        Assert.False(oldEnded);
        Assert.True(newEnded);
    }
}
