// Test helper: boots the player's own scene table in-process, in a temp data folder, and captures
// what the player prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class App : IDisposable
{
	static Dictionary<FieldInfo, object> initialStatics;
	readonly TextWriter consoleOut;
	readonly StringWriter output = new StringWriter();
	readonly string lang;
	public readonly string Dir;
	public Player Player { get; private set; }

	/// <summary>A fresh data folder (or a given one) and, unless boot is false, a first start of the app on it.</summary>
	public App(string dir = null, bool boot = true, string lang = "en_US.UTF-8")
	{
		Dir = dir ?? Path.Combine(Path.GetTempPath(), "inventory-test-" + Guid.NewGuid().ToString("N"));
		this.lang = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LANG", lang);
		consoleOut = Console.Out;
		Console.SetOut(output);
		if (boot) Boot();
		else
		{
			ResetStatics();
			Engine.Reset();
			Directory.CreateDirectory(Dir);
			Application.persistentDataPath = Dir;
		}
	}

	/// <summary>The app's static fields (the Instance properties among them) as a new process has them.</summary>
	static void ResetStatics()
	{
		var fields = typeof(AppManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		if (initialStatics == null) initialStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
		else foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
	}

	/// <summary>Starts the app (again) on the same folder.</summary>
	public void Boot()
	{
		ResetStatics();
		Player = new Player(Dir);
		Player.Boot();
	}

	/// <summary>Runs typed commands; returns what the player printed meanwhile.</summary>
	public string Run(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (var line in lines) Player.Run(line);
		return output.ToString().Substring(start);
	}

	public string Show() => Player.Show();
	public string Output => output.ToString();

	/// <summary>A tab's grid, scrolled to the bottom by hand (the player has no scroll command), goes back
	/// up on a tap on its scroll-to-top button.</summary>
	public void AssertScrollTopGoesUp<T>(string button) where T : MonoBehaviour
	{
		var tab = UnityEngine.SceneManagement.SceneManager.GetSceneAt(1).GetRootGameObjects()
			.Select(g => g.GetComponentInChildren<T>()).First(c => c != null);
		var scroll = (UnityEngine.UI.ScrollRect)typeof(T).GetField("scrollRectGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab);
		scroll.normalizedPosition = Vector2.zero;
		Run("click " + button);
		Assert.Equal(Vector2.one, scroll.normalizedPosition);
	}

	/// <summary>Fails with the first exception that a script threw.</summary>
	public void NoErrors()
	{
		if (Engine.Errors.Count > 0) throw new Exception("the app threw", Engine.Errors[0]);
	}

	public void Dispose()
	{
		Console.SetOut(consoleOut);
		Environment.SetEnvironmentVariable("LANG", lang);
		Engine.Reset();
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
