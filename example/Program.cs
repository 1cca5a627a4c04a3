// The host's part: builds a scene in code as a Unity scene would hold it, then runs one frame of
// 1/60 s for each line of standard input and prints what a player would see of the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>One scene: what it holds (Build) and what a player sees of it (Report).</summary>
public abstract class ExampleScene
{
	public abstract string Name { get; }
	/// <summary>The build index; scenes that no code loads by index keep -1.</summary>
	public virtual int BuildIndex { get { return -1; } }
	public abstract void Build();
	public abstract string Report();

	/// <summary>Every scene of the example, registered with the stand-in's SceneManager.</summary>
	public static List<ExampleScene> RegisterAll()
	{
		List<ExampleScene> scenes = typeof(ExampleScene).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(ExampleScene)) && !t.IsAbstract)
			.Select(t => (ExampleScene)Activator.CreateInstance(t)).OrderBy(s => s.Name).ToList();
		int free = 100;
		foreach (ExampleScene s in scenes) Host.AddScene(s.BuildIndex >= 0 ? s.BuildIndex : free++, s.Name, s.Build);
		return scenes;
	}

	/// <summary>Sets one frame's input from a line's words (after its repeat count): names held,
	/// AXIS=value (an underscore stands for a space: Mouse_X=2), mouse=X,Y and touch=X,Y.</summary>
	public static void SetInput(IEnumerable<string> words)
	{
		List<string> held = new List<string>();
		Dictionary<string, float> axes = new Dictionary<string, float>();
		List<Touch> touches = new List<Touch>();
		Vector3 mouse = Input.mousePosition;
		foreach (string word in words)
		{
			string[] kv = word.Split('=');
			if (kv.Length == 1) { held.Add(word); continue; }
			float[] v = kv[1].Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			if (kv[0] == "mouse") mouse = new Vector3(v[0], v[1], 0);
			else if (kv[0] == "touch") touches.Add(new Touch { fingerId = touches.Count, position = new Vector2(v[0], v[1]), phase = TouchPhase.Stationary });
			else axes[kv[0].Replace('_', ' ')] = v[0];
		}
		Input.SetFrame(held, axes, mouse, touches);
	}

	static int Main(string[] args)
	{
		List<ExampleScene> scenes = RegisterAll();
		ExampleScene first = args.Length > 0 ? scenes.FirstOrDefault(s => s.Name == args[0]) : null;
		if (first == null)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- SCENE  (scenes: " + string.Join(", ", scenes.Select(s => s.Name)) + ")");
			return 1;
		}
		Host.Reset();
		Host.Load(first.Name);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			List<string> words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			int repeat = 1;
			if (words.Count > 0 && int.TryParse(words[0], out int n)) { repeat = n; words.RemoveAt(0); }
			for (int i = 0; i < repeat; i++)
			{
				SetInput(words);
				Host.Frame(1f / 60f);
			}
			ExampleScene shown = scenes.FirstOrDefault(s => s.Name == SceneManager.GetActiveScene().name) ?? first;
			Console.WriteLine("t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " " + shown.Report());
		}
		return 0;
	}
}
