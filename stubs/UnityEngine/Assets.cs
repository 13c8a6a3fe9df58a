// Stand-in for Unity's asset classes (Unity engine): Sprite, Shader, Material, AudioClip, TextAsset, AnimationClip as blank art that keeps its state.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string p, Color c) { props[p] = c; }
		public Color GetColor(string p) { object v; return props.TryGetValue(p, out v) && v is Color ? (Color)v : Color.white; }
		public void SetFloat(string p, float f) { props[p] = f; }
		public void SetTexture(string p, Texture t) { props[p] = t; }
		public Texture GetTexture(string p) { object v; return props.TryGetValue(p, out v) ? v as Texture : null; }
	}

	public class AudioClip : Object
	{
		public int samples { get; internal set; }
		public int frequency { get; internal set; } = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public override string ToString() { return text; }
	}

	public class AnimationClip : Object
	{
		internal readonly System.Collections.Generic.List<AnimationEvent> events = new System.Collections.Generic.List<AnimationEvent>();
		public float length { get; set; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}
}
