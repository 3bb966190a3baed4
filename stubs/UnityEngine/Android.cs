// Stand-in for the Unity engine: the bridge to Android's Java classes. Here it only records each
// call in AndroidJavaObject.calls ("pay(0.99)"); nothing ever calls back, so billing answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {

	public class AndroidJavaObject : IDisposable {
		/// <summary>Every Call made on any Java object, as "methodName(arg, arg)".</summary>
		public static readonly List<string> calls = new List<string>();

		readonly string className;

		public AndroidJavaObject (string className, params object[] args) {
			this.className = className;
		}

		public void Call (string methodName, params object[] args) {
			calls.Add(Format(methodName, args));
		}

		/// <summary>A static field; an object-typed one (such as UnityPlayer.currentActivity) is a stand-in Java object.</summary>
		public FieldType GetStatic<FieldType> (string fieldName) {
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(FieldType)) && typeof(FieldType) != typeof(AndroidJavaClass)) {
				return (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);
			}
			return default(FieldType);
		}

		static string Format (string methodName, object[] args) {
			List<string> parts = new List<string>();
			if (args != null) {
				foreach (object a in args) parts.Add(Convert.ToString(a, CultureInfo.InvariantCulture));
			}
			return methodName + "(" + string.Join(", ", parts) + ")";
		}

		public void Dispose () {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base(className) {
		}
	}
}
