// The player program: boots the game (Boot.Start) and reads commands from standard input:
// wait S | show | click PATH | input PATH TEXT | send PATH METHOD [ARG...] | press X Y | move X Y [S] | release |
// restart | quit. A path step NAME[N] is the Nth child of that name (from 0). --data DIR serves another server data folder.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityStandIn;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var data = Array.IndexOf(args, "--data");
			Boot.Start(data >= 0 && data + 1 < args.Length ? Path.GetFullPath(args[data + 1]) : null);
			Console.WriteLine("ready: game server at " + Boot.Server.Uri);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line == "quit") break;
				try { Console.WriteLine(Run(line)); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			Boot.Server.Dispose();
			return 0;
		}

		public static string Run(string line)
		{
			var parts = line.Split(new[] { ' ' }, 2);
			var rest = parts.Length > 1 ? parts[1] : "";
			switch (parts[0])
			{
				case "wait":
					Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
					return "ok: t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture);
				case "show":
					return Show();
				case "click":
					if (!Tap(Target(rest))) return "error: not shown, or its collider off: " + rest;
					Engine.Frame();
					return "ok";
				case "input":
				{
					var p = rest.Split(new[] { ' ' }, 2);
					var input = Target(p[0]).GetComponent<UIInput>();
					if (input == null) return "error: no UIInput at " + p[0];
					input.value = p.Length > 1 ? p[1] : "";
					input.Submit();
					Engine.Frame();
					return "ok";
				}
				case "send":
				{
					var p = rest.Split(new[] { ' ' }, 3);
					if (p.Length < 2) return "error: send PATH METHOD [ARG...]";
					var go = Target(p[0]);
					if (p.Length < 3) go.SendMessage(p[1]);
					else if (!CallWith(go, p[1], p[2].Split(' '))) go.SendMessage(p[1], Argument(go, p[1], p[2]));
					Engine.Frame();
					return "ok";
				}
				// the device's finger: pressed, moved (over S seconds of game time, a step a frame) and released at a screen position
				case "press":
					Input.mousePosition = Point(rest);
					Input.mouseHeld = true;
					Engine.Frame();
					return "ok";
				case "move":
				{
					var p = rest.Split(' ');
					Vector3 from = Input.mousePosition, to = Point(p[0] + " " + p[1]);
					int frames = p.Length > 2 ? Math.Max(1, (int)Math.Round(float.Parse(p[2], CultureInfo.InvariantCulture) / Engine.FrameTime)) : 1;
					for (int i = 1; i <= frames; i++)
					{
						Input.mousePosition = Vector3.Lerp(from, to, (float)i / frames);
						Engine.Frame();
					}
					return "ok";
				}
				case "release":
					Input.mouseHeld = false;
					Engine.Frame();
					return "ok";
				// the app closed and started again on the same device: its PlayerPrefs kept
				case "restart":
					Boot.Start(Boot.DataDir, true);
					return "ok: game server at " + Boot.Server.Uri;
				default:
					return "error: unknown command " + parts[0];
			}
		}

		// a tap, as NGUI gives it: OnClick to an object that is shown and whose collider, where it has one, is on
		public static bool Tap(GameObject go)
		{
			var collider = go.GetComponent<Collider>();
			var collider2D = go.GetComponent<Collider2D>();
			if (!go.activeInHierarchy || (collider != null && !collider.enabled) || (collider2D != null && !collider2D.enabled)) return false;
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return true;
		}

		// the object at a path of names from a root; NAME[N] is the Nth child of that name
		static GameObject Target(string path)
		{
			Transform t = null;
			foreach (var step in path.Trim('/').Split('/'))
			{
				var open = step.EndsWith("]") ? step.LastIndexOf('[') : -1;
				var name = open > 0 ? step.Substring(0, open) : step;
				var n = open > 0 ? int.Parse(step.Substring(open + 1, step.Length - open - 2)) : 0;
				var named = (t == null ? Engine.Roots.Select(r => r.transform) : Enumerable.Range(0, t.childCount).Select(t.GetChild)).Where(c => c.name == name);
				t = named.Skip(n).FirstOrDefault();
				if (t == null) throw new ArgumentException("no object at " + path);
			}
			return t.gameObject;
		}

		static Vector3 Point(string text)
		{
			var p = text.Split(' ');
			return new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), 0f);
		}

		// a method of that name taking as many parameters as there are arguments (more than one), called with them converted
		static bool CallWith(GameObject go, string method, string[] args)
		{
			if (args.Length < 2) return false;
			foreach (var c in go.GetComponents<Component>())
			{
				var m = Methods(c.GetType()).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				if (m == null) continue;
				m.Invoke(c, m.GetParameters().Select((x, i) => Convert(x.ParameterType, args[i])).ToArray());
				return true;
			}
			return false;
		}

		// a component's methods, its base classes' private ones too (as SendMessage finds them)
		static System.Collections.Generic.IEnumerable<System.Reflection.MethodInfo> Methods(Type t)
		{
			for (; t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) yield return m;
		}

		// an argument as the parameter's type takes it (an object parameter takes a whole number as an int)
		static object Convert(Type t, string text)
		{
			int n;
			if (t == typeof(object) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return n;
			if (t.IsEnum) return Enum.Parse(t, text);
			if (t == typeof(string) || t == typeof(object)) return text;
			if (t == typeof(Vector2)) { var v = text.Split(','); return new Vector2(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture)); }	// X,Y (a drag's delta)
			return System.Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
		}

		// the argument converted to the type of the first one-parameter method of that name on the object
		static object Argument(GameObject go, string method, string text)
		{
			foreach (var c in go.GetComponents<Component>())
			{
				var m = Methods(c.GetType()).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
				if (m == null) continue;
				return Convert(m.GetParameters()[0].ParameterType, text);
			}
			return text;
		}

		public static string Show()
		{
			var sb = new StringBuilder();
			var page = NavigationHelper.Instance != null ? NavigationHelper.Instance.CurrentSceneType : null;
			sb.AppendLine("page: " + (page != null ? page.FullName : "(none)"));
			var roots = Engine.Roots.Select(r => r.transform).ToList();
			foreach (var root in roots) Show(root, Step(root, roots), sb);
			return sb.ToString().TrimEnd();
		}

		static void Show(Transform t, string path, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf) return;
			sb.Append(path);
			var label = t.GetComponent<UILabel>();
			if (label != null) sb.Append(" label=\"").Append(label.text).Append('"');
			var sprite = t.GetComponent<UISprite>();
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" sprite=").Append(sprite.spriteName);
			var sprite2D = t.GetComponent<UI2DSprite>();
			if (sprite2D != null && sprite2D.sprite2D != null) sb.Append(" sprite=").Append(sprite2D.sprite2D.name);
			var input = t.GetComponent<UIInput>();
			if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
			var toggle = t.GetComponent<UIToggle>();
			if (toggle != null) sb.Append(" toggle=").Append(toggle.value);
			var bar = t.GetComponent<UIProgressBar>();
			if (bar != null) sb.Append(" bar=").Append(bar.value.ToString("0.##", CultureInfo.InvariantCulture));
			sb.AppendLine();
			var children = Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
			foreach (var c in children) Show(c, path + "/" + Step(c, children), sb);
		}

		// an object's step in a path: its name, with [N] where the name repeats among its siblings (as Target reads it)
		static string Step(Transform t, System.Collections.Generic.List<Transform> siblings)
		{
			var named = siblings.Where(s => s.name == t.name).ToList();
			return named.Count > 1 ? t.name + "[" + named.IndexOf(t) + "]" : t.name;
		}
	}
}
