// Stand-in for the Unity engine: MonoBehaviour (the base of the game's scripts: messages by name,
// coroutines, Invoke) and the yield instructions that coroutines wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class MonoBehaviour : Behaviour {
		internal bool awoken;      // Awake has run
		internal bool isOn;        // OnEnable has run and OnDisable not since
		internal bool started;     // Start has run
		internal bool startQueued; // waiting for Start before its first Update

		public Coroutine StartCoroutine (IEnumerator routine) {
			return Runtime.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName) {
			return StartNamed(methodName, null, false);
		}

		public Coroutine StartCoroutine (string methodName, object value) {
			return StartNamed(methodName, value, true);
		}

		Coroutine StartNamed (string methodName, object value, bool hasValue) {
			MethodInfo m = Runtime.FindMethod(GetType(), methodName, hasValue ? value : null, hasValue);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine;
			try {
				routine = (IEnumerator)m.Invoke(this, args);
			} catch (TargetInvocationException e) {
				Runtime.LogException(e.InnerException ?? e);
				return null;
			}
			return Runtime.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine (string methodName) { Runtime.StopCoroutines(this, methodName); }
		public void StopAllCoroutines () { Runtime.StopCoroutines(this, null); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Runtime.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke (string methodName) { Runtime.CancelInvoke(this, methodName); }

		public static void print (object message) { Debug.Log(message); }
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	/// <summary>A running coroutine; another coroutine can yield it to wait for its end.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Child, Async }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		internal Wait wait;
		internal int resumeFrame;
		internal double resumeTime;
		internal AsyncOperation asyncOp;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine (MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}
	}

	/// <summary>A scene load in progress (Application.LoadLevelAsync): progress rises over a few frames, then isDone.</summary>
	public class AsyncOperation : YieldInstruction {
		internal string sceneName;
		internal float elapsed;
		float _progress;
		bool _isDone;

		public float progress { get { return _progress; } internal set { _progress = value; } }
		public bool isDone { get { return _isDone; } internal set { _isDone = value; } }
	}
}
