using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the host for one test: its own PlayerPrefs file, the title scene loaded, and
/// the host's typed commands.
/// </summary>
public class Session {

	public readonly string prefsFile;

	public Session(string prefsFile = null) {
		this.prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", this.prefsFile);
		Runtime.Reset();
		ClearStaticEvents();
		Program.Start();
	}

	/// <summary>
	/// A new process starts with no listeners: drops the static events' handlers that the ended
	/// objects left behind.
	/// </summary>
	static void ClearStaticEvents() {
		foreach(Type type in typeof(MenuController).Assembly.GetTypes()) {
			foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if(typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral && !type.ContainsGenericParameters) {
					field.SetValue(null, null);
				}
			}
		}
	}

	/// <summary>A start on saved data: PlayerPrefs keys and values in pairs, as the file keeps them.</summary>
	public static Session WithPrefs(params string[] keysAndValues) {
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		string text = "";
		for(int i = 0; i + 1 < keysAndValues.Length; i += 2) {
			if(keysAndValues[i + 1] != null) {
				text += keysAndValues[i] + "\t" + keysAndValues[i + 1] + "\n";
			}
		}
		File.WriteAllText(file, text);
		return new Session(file);
	}

	/// <summary>A label as `show` prints it.</summary>
	public static string Label(string text, string name) {
		return "label \"" + text + "\"  (" + name + ")";
	}

	/// <summary>Runs each command as typed into the host and returns what it printed.</summary>
	public string Do(params string[] commands) {
		StringWriter output = new StringWriter();
		foreach(string command in commands) {
			Program.Execute(command, output);
		}
		return output.ToString();
	}

	/// <summary>The title's login, then the main menu of the game scene.</summary>
	public string Login() {
		return Do("tap UI/Title_login/LoginBtn", "wait 3");
	}

	/// <summary>A restart of the program on the same saved data.</summary>
	public Session Restart() {
		Application.Quit();
		return new Session(prefsFile);
	}
}

/// <summary>
/// Tests that also fail on a script exception, which the engine prints to the console as Unity's
/// does.
/// </summary>
public abstract class NoScriptException : IDisposable {

	readonly StringWriter console = new StringWriter();
	readonly TextWriter stderr = Console.Error;

	protected NoScriptException() {
		Console.SetError(console);
	}

	public void Dispose() {
		Console.SetError(stderr);
		Assert.DoesNotContain("Exception", console.ToString());
	}
}
