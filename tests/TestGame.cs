using System;
using System.Collections.Generic;
using System.IO;
using controller;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Random numbers a test chooses: Value gives them in turn, the last one repeating; Range gives min.</summary>
public class FixedRandom : IRandom
{
    private readonly Queue<float> m_values;
    private float m_last;

    public FixedRandom(params float[] values)
    {
        m_values = new Queue<float>(values);
        m_last = values.Length > 0 ? values[values.Length - 1] : 0;
    }

    public float Value()
    {
        return m_values.Count > 0 ? m_values.Dequeue() : m_last;
    }

    public int Range(int min, int max)
    {
        return min;
    }
}

public static class TestGame
{
    /// <summary>A game built from the real parts, as EngineLink joins them.</summary>
    public static KnightsInc New(IRandom random = null, int knights = 2, int funds = 40, INameGenerator names = null)
    {
        return new KnightsInc(() => new KnightsParty(knights, 8, names ?? new NameController()),
                              () => new TurnController(),
                              () => new QuestManager(random ?? new FixedRandom(0.5f)),
                              () => new KnightsIncBank(funds));
    }
}

/// <summary>
/// The host program with the engine stand-in reset: a test types the same commands as a player and
/// reads what they print. A new Screen with keepSave is a restart that reads the last save.
/// </summary>
public sealed class Screen : IDisposable
{
    private static readonly string s_prefs = Path.Combine(Path.GetTempPath(), "knightsinc-test-prefs.json");
    private readonly StringWriter m_out = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    public Screen(bool keepSave = false)
    {
        Host.Reset();
        view.EventHandler.Clear();
        view.QuestPopUp.IsOpened = false;
        if (!keepSave)
        {
            File.Delete(s_prefs);
        }
        Host.PrefsPath = s_prefs;
        Console.SetOut(m_out);
        Scenes.Start();
        Host.Step(0);
    }

    /// <summary>From the splash to the game's rooms; the tips of a first game are skipped unless asked for.</summary>
    public Screen InGame(bool tips = false)
    {
        Run("wait 5.1");
        if (!tips)
        {
            PlayerPrefs.SetInt("PlayHowToPlay", 0);
        }
        Run("click MainMenu/Continue", "wait 0.1");
        return this;
    }

    /// <summary>What the commands printed.</summary>
    public string Run(params string[] commands)
    {
        int start = m_out.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
        return m_out.ToString().Substring(start);
    }

    public string Show()
    {
        return Run("show");
    }

    public KnightsInc Game { get { return EngineLink.GetInstance().GameInstance; } }

    public void Dispose()
    {
        Console.SetOut(m_console);
    }
}
