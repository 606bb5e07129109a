using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's scene and the console are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts and ends with an empty scene; Output records what is printed meanwhile.
/// </summary>
public abstract class Scene : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Scene()
    {
        EngineHost.Clear();
        Console.SetOut(output);
    }

    protected string Output
    {
        get { return output.ToString(); }
    }

    protected static string TempDir()
    {
        return Directory.CreateTempSubdirectory().FullName;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame();
        }
    }

    public virtual void Dispose()
    {
        EngineHost.Clear();
        Console.SetOut(console);
    }
}
