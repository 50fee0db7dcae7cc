using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player afresh for each test, with its own data folder, and keeps what it prints.</summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly string data = Directory.CreateTempSubdirectory().FullName;
    static readonly string sounds = Path.Combine(AppContext.BaseDirectory, "Resources", "sounds");

    protected GameTest()
    {
        Console.SetOut(output);
        Application.persistentDataPath = data;
        I2.Loc.LocalizationManager.CurrentLanguageCode = "fr";
        Player.Start();
    }

    public void Dispose()
    {
        if (Directory.Exists(sounds))
            Directory.Delete(sounds, true);
        Directory.Delete(data, true);
    }

    protected string Output => output.ToString();

    /// <summary>Runs player commands; returns what they printed.</summary>
    protected string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string c in commands)
            Player.Run(c);
        return Output.Substring(start);
    }

    /// <summary>The one active object the player's commands would reach by that name; else null.</summary>
    protected static GameObject Find(string path) => Player.find(path);

    /// <summary>Writes a silent 8 kHz mono 8-bit sound of that length under Resources/sounds.</summary>
    protected static void Wav(string name, float seconds)
    {
        int n = (int)(8000 * seconds);
        string file = Path.Combine(sounds, name + ".wav");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using BinaryWriter w = new BinaryWriter(File.Create(file));
        w.Write("RIFF".ToCharArray()); w.Write(36 + n); w.Write("WAVEfmt ".ToCharArray());
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
        w.Write("data".ToCharArray()); w.Write(n); w.Write(new byte[n]);
    }
}
