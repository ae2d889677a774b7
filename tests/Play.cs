// The tests' side of the host: each test starts the game through the example's own scenes with
// its own PlayerPrefs file and a fixed random seed, drives it with the example's commands, and
// reads what a player would see (the output and `show`).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly Host host = new Host();
	readonly StringWriter output = new StringWriter();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid());

	protected Play()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		EngineHost.Output = output;
		OuyaSDK.Reset();
	}

	public void Dispose()
	{
		EngineHost.Output = Console.Out;
		File.Delete(prefs);
	}

	/// <summary>Starts (or starts again, keeping the saved stats) at "base", or opens the named scene.</summary>
	protected void Start(string scene = null, int frames = 90)
	{
		host.Start(scene);
		UnityEngine.Random.InitState(1);
		host.Wait(frames);
	}

	protected void Run(string script) { host.Run(script); }

	/// <summary>Saves stats or settings as an earlier run would have.</summary>
	protected void Saved(params (string key, object value)[] values)
	{
		File.WriteAllLines(prefs, values.Select(v => (v.value is int ? "int" : "string") + "\t" + v.key + "\t" + v.value));
	}

	protected string Prefs { get { return File.Exists(prefs) ? File.ReadAllText(prefs) : ""; } }

	/// <summary>Everything printed so far, then forgotten.</summary>
	protected string Output()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	/// <summary>What `show` prints now.</summary>
	protected string Screen()
	{
		Output();
		host.Show();
		return Output();
	}

	protected static T Find<T>(string name) where T : class { return Scenes.Find<T>(name); }
	protected static SceneManager Manager { get { return Find<SceneManager>("SceneManager"); } }
	protected static RoundInfo Round { get { return Find<RoundInfo>("RoundInfo"); } }

	/// <summary>From the main menu's top entry: moves down to an entry and selects it.</summary>
	protected void Choose(int entry)
	{
		for (int i = 0; i < entry; i++)
			Run("press Down");
		Run("press Space\nwait 60");
	}

	/// <summary>What `show` prints once the menu's highlight has settled.</summary>
	protected string Settled()
	{
		host.Wait(20);
		return Screen();
	}

	/// <summary>Lets the round's clock run out and the end-of-round wind-down pass.</summary>
	protected void FinishRound()
	{
		Round.secondsLeftInRound = 0.5f;
		host.Wait(400);
	}

	/// <summary>Steers player 1 with the keyboard's axes until it is near the point.</summary>
	protected void Steer(Vector3 target, int frames = 600)
	{
		for (int i = 0; i < frames && Vector3.Distance(Round.player1.transform.position, target) > 15; i++)
		{
			Vector3 dir = (target - Round.player1.transform.position).normalized;
			Input.SetAxis("Horizontal", dir.x);
			Input.SetAxis("Vertical", dir.y);
			host.Wait(1);
		}
		Input.SetAxis("Horizontal", 0);
		Input.SetAxis("Vertical", 0);
	}
}
