// Stand-in for the Unity engine: the Java bridge (AndroidJavaObject/AndroidJavaClass). No device: calls are recorded and logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AndroidJavaObject {
		// Every call made, e.g. "android.content.Intent.setAction(android.content.Intent.ACTION_SEND)".
		public static List<string> calls = new List<string>();
		public string className { get; private set; }

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			record("new " + className, args);
		}
		internal AndroidJavaObject(string className, bool quiet) { this.className = className; }

		public void Call(string methodName, params object[] args) { record(className + "." + methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return result<T>(record(className + "." + methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return result<T>(record(className + "." + methodName, args)); }
		// A static field reads back as its qualified name.
		public T GetStatic<T>(string fieldName) { return result<T>(className + "." + fieldName); }
		public override string ToString() { return className; }

		static string record(string call, object[] args) {
			call += "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a == null ? "null" : a.ToString())) + ")";
			calls.Add(call);
			Debug.Log("AndroidJava: " + call);
			return call;
		}
		static T result<T>(string value) {
			if (typeof(T) == typeof(string)) {
				return (T)(object)value;
			}
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) {
				return (T)(object)new AndroidJavaObject(value, true);
			}
			// Calls typed as int, bool or any other value type give default here (0, false),
			// whereas Unity returns the Java method's actual result.
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
