// The player program: boots the game (Boot.Start) and reads commands from standard input:
// wait S | show | click PATH | input PATH TEXT | send PATH METHOD [ARG] | quit
using System;
using System.Globalization;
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
			Boot.Start();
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
					Target(rest).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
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
					if (p.Length < 2) return "error: send PATH METHOD [ARG]";
					var go = Target(p[0]);
					if (p.Length > 2) go.SendMessage(p[1], Argument(go, p[1], p[2]));
					else go.SendMessage(p[1]);
					Engine.Frame();
					return "ok";
				}
				default:
					return "error: unknown command " + parts[0];
			}
		}

		static GameObject Target(string path)
		{
			var go = Engine.Find(path);
			if (go == null) throw new ArgumentException("no object at " + path);
			return go;
		}

		// the argument converted to the type of the first one-parameter method of that name on the object
		static object Argument(GameObject go, string method, string text)
		{
			foreach (var c in go.GetComponents<Component>())
			{
				var m = c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
				if (m == null) continue;
				var t = m.GetParameters()[0].ParameterType;
				if (t.IsEnum) return Enum.Parse(t, text);
				if (t == typeof(string) || t == typeof(object)) return text;
				return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
			}
			return text;
		}

		public static string Show()
		{
			var sb = new StringBuilder();
			var page = NavigationHelper.Instance != null ? NavigationHelper.Instance.CurrentSceneType : null;
			sb.AppendLine("page: " + (page != null ? page.FullName : "(none)"));
			foreach (var root in Engine.Roots) Show(root.transform, root.name, sb);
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
			var input = t.GetComponent<UIInput>();
			if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
			var toggle = t.GetComponent<UIToggle>();
			if (toggle != null) sb.Append(" toggle=").Append(toggle.value);
			var bar = t.GetComponent<UIProgressBar>();
			if (bar != null) sb.Append(" bar=").Append(bar.value.ToString("0.##", CultureInfo.InvariantCulture));
			sb.AppendLine();
			for (int i = 0; i < t.childCount; i++)
			{
				var c = t.GetChild(i);
				Show(c, path + "/" + c.name, sb);
			}
		}
	}
}
