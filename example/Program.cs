// The host's part, as the engine would do it: boots the engine stand-in with the game's first scene
// object (App), runs frames in real time, reads a player's commands from standard input and prints
// the screen after each:
//   tap [PATH] METHOD [ARG]   call a public method (a button's handler) on the component at PATH
//                             under the top set, or on the top set itself; ARG is an int, a bool or
//                             a string. A loading popup on top blocks taps, as on the phone.
//   type PATH TEXT            type TEXT into the input field at PATH, a character at a time
//   back                      the phone's back button
//   wait SECONDS              keep running frames
//   show                      print the screen
//   quit
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	private const float kFrameSeconds = 1f / 30f;
	private const float kSettleSeconds = 1.5f;

	private static readonly Stopwatch Clock = Stopwatch.StartNew();
	private static double LastFrame;

	public static void Main()
	{
		BlockingCollection<string> commands = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Add(line);
			commands.Add("quit");
		}) { IsBackground = true }.Start();

		new GameObject("App").AddComponent<App>();
		Run(kSettleSeconds * 2);
		Print();
		while (!Application.isQuitRequested)
		{
			string command;
			if (!commands.TryTake(out command))
			{
				RunFrame();
				continue;
			}
			command = command.Trim();
			if (command.Length == 0)
				continue;
			if (command == "quit")
				break;
			try
			{
				Execute(command);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
			if (!command.StartsWith("wait"))
				Run(kSettleSeconds);
			Print();
		}
	}

	private static void RunFrame()
	{
		double wait = LastFrame + kFrameSeconds - Clock.Elapsed.TotalSeconds;
		if (wait > 0)
			Thread.Sleep(TimeSpan.FromSeconds(wait));
		double now = Clock.Elapsed.TotalSeconds;
		EngineHost.RunFrame((float)Math.Min(now - LastFrame, 0.1));
		LastFrame = now;
	}

	private static void Run(double seconds)
	{
		double until = Clock.Elapsed.TotalSeconds + seconds;
		while (Clock.Elapsed.TotalSeconds < until)
			RunFrame();
	}

	private static void Execute(string command)
	{
		string[] words = command.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "tap":
				Tap(rest);
				break;
			case "type":
				string[] parts = rest.Split(new[] { ' ' }, 2);
				Find<InputField>(Resolve(TopSet(), parts[0])).Type(parts.Length > 1 ? parts[1] : string.Empty);
				break;
			case "back":
				Input.PressKey(KeyCode.Escape);
				break;
			case "wait":
				Run(double.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "show":
				break;
			default:
				throw new ArgumentException("Unknown command " + words[0]);
		}
	}

	private static Set TopSet()
	{
		Set top = App.Inst.SetManager.CurrentSet;
		if (!top)
			throw new InvalidOperationException("No set is open");
		return top;
	}

	private static void Tap(string arguments)
	{
		Set top = TopSet();
		if (top is LoadingPopup)
			throw new InvalidOperationException("A loading popup blocks taps");
		string[] words = arguments.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		GameObject target = words.Length > 1 ? TryResolve(top.gameObject, words[0]) : null;
		if (target == null || FindMethod(target, words[1]) == null)
		{
			target = top.gameObject;
			words = arguments.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		}
		else
		{
			words = words.Skip(1).ToArray();
		}
		KeyValuePair<Component, MethodInfo> found = FindMethod(target, words[0]) ?? throw new MissingMethodException(target.name, words[0]);
		ParameterInfo[] parameters = found.Value.GetParameters();
		object[] args = parameters.Length == 0 ? new object[0] : new[] { Argument(parameters[0].ParameterType, words.Length > 1 ? words[1] : null) };
		found.Value.Invoke(found.Key, args);
	}

	private static KeyValuePair<Component, MethodInfo>? FindMethod(GameObject target, string name)
	{
		foreach (Component component in target.GetComponents<Component>())
		{
			MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			if (method != null)
				return new KeyValuePair<Component, MethodInfo>(component, method);
		}
		return null;
	}

	private static object Argument(Type type, string text)
	{
		if (type == typeof(PointerEventData))
			return new PointerEventData();
		if (text == null)
			throw new ArgumentException("The method needs an argument of type " + type.Name);
		return type == typeof(string) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	private static GameObject Resolve(Set set, string path)
	{
		return TryResolve(set.gameObject, path) ?? throw new ArgumentException("Nothing at " + path + " under " + set.name);
	}

	/// <summary>PATH is names joined with '/'; Name#N is the Nth child of that name, from 1.</summary>
	private static GameObject TryResolve(GameObject root, string path)
	{
		Transform current = root.transform;
		foreach (string step in path.Split('/'))
		{
			string[] nameAndIndex = step.Split('#');
			int index = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
			current = Children(current).Where(c => c.gameObject.name == nameAndIndex[0]).Skip(index - 1).FirstOrDefault();
			if (current == null)
				return null;
		}
		return current.gameObject;
	}

	private static T Find<T>(GameObject go) where T : Component
	{
		return go.GetComponent<T>() ?? throw new ArgumentException(go.name + " has no " + typeof(T).Name);
	}

	private static IEnumerable<Transform> Children(Transform t)
	{
		for (int i = 0; i < t.childCount; i++)
			yield return t.GetChild(i);
	}

	/// <summary>The open sets, then every active text and input field under them with its path.</summary>
	private static void Print()
	{
		List<Set> stack = App.Inst.SetManager.SetStack;
		Console.WriteLine("== " + string.Join(" > ", stack.Select(s => s.GetType().Name)));
		foreach (Set set in stack)
		{
			Console.WriteLine("[" + set.GetType().Name + "]");
			PrintTexts(set.transform, string.Empty);
		}
		Console.Out.Flush();
	}

	private static void PrintTexts(Transform parent, string prefix)
	{
		foreach (Transform child in Children(parent))
		{
			if (!child.gameObject.activeSelf)
				continue;
			string name = child.gameObject.name;
			List<Transform> sameName = Children(parent).Where(c => c.gameObject.name == name).ToList();
			string path = prefix + name + (sameName.Count > 1 ? "#" + (sameName.IndexOf(child) + 1) : string.Empty);
			Text text = child.GetComponent<Text>();
			if (text != null)
				Console.WriteLine("  " + path + ": " + text.text);
			InputField field = child.GetComponent<InputField>();
			if (field != null)
				Console.WriteLine("  " + path + " (input): " + field.text);
			PrintTexts(child, path + "/");
		}
	}
}
