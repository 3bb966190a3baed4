using System;
using System.IO;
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
		Program.Start();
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
