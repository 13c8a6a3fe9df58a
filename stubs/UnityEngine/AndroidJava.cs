// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject (Unity engine's bridge to Java on Android) and the
// player's com.unity3d.player.UnityPlayer: there is no JVM; a Java class is the .NET type of the same full name that a
// plug-in's stand-in declares, its methods called by name.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly Type type;
		readonly object instance;

		public AndroidJavaObject(string className, params object[] args)
			: this(JavaClass(className), null)
		{
			instance = Activator.CreateInstance(type, args);
		}

		protected AndroidJavaObject(Type type, object instance)
		{
			this.type = type;
			this.instance = instance;
		}

		protected static Type JavaClass(string className)
		{
			var t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
			if (t == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		object Invoke(object target, string method, object[] args)
		{
			var m = type.GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length && x.IsStatic == (target == null));
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + method);
			var result = m.Invoke(target, args);
			return result != null && !(result is string) && !result.GetType().IsPrimitive ? new AndroidJavaObject(result.GetType(), result) : result;
		}

		public void Call(string methodName, params object[] args) { Invoke(instance, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(instance, methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(null, methodName, args); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(JavaClass(className), null) { }
	}
}

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		// a message from Java to a script: the method of that name on the active object of that name, with one string
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			var go = UnityEngine.GameObject.Find(gameObjectName);
			if (go != null) go.SendMessage(methodName, message, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}
}
