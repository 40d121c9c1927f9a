using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world: no objects, empty PlayerPrefs in memory, a fixed random seed,
/// the main build's scenes (the host's own) with scene 0 loaded; standard output is kept in Out. A test fails
/// when a script threw.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter Out = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest(bool gui3d = false)
	{
		Console.SetOut(Out);
		GoogleIAB.Reset();
		Game.Start(gui3d, 1, null);
		Engine.Run(1);
	}

	string prefsFile;

	/// <summary>Starts the main build again with its PlayerPrefs kept in a file between runs: the first call starts
	/// a world that saves to the file, a later one a fresh world that reads what was saved.</summary>
	protected void Restart()
	{
		if (prefsFile == null)
		{
			prefsFile = Path.GetTempFileName();
			File.Delete(prefsFile);
		}
		Game.Start(false, 1, prefsFile);
		Engine.Run(1);
	}

	public virtual void Dispose()
	{
		if (prefsFile != null) File.Delete(prefsFile);
		Console.SetOut(console);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>A host command, as typed.</summary>
	protected string Do(string command) { return Game.Command(command); }

	protected void Wait(float seconds) { Engine.RunSeconds(seconds); }

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>The screen as the host's show prints it.</summary>
	protected string Screen() { return Game.Show(); }
}
