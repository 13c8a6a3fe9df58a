// Stand-in for UnityEngine.Camera (Unity engine): renders nothing; keeps its settings and does the screen/viewport/world conversions as plain math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public override string ToString() { return "Origin: " + o + ", Dir: " + d; }
	}

	public class Camera : Behaviour
	{
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get { foreach (var c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; }
		}
		public static Camera[] allCameras
		{
			get
			{
				var l = new List<Camera>();
				foreach (var o in Object.FindObjectsOfType(typeof(Camera))) { var c = (Camera)o; if (c.isActiveAndEnabled) l.Add(c); }
				return l.ToArray();
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}
		public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

		public void Render() { }

		// Half extents of the view at distance z from the camera.
		Vector2 HalfSize(float z)
		{
			float hh = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hh * aspect, hh);
		}
		Vector3 Pos { get { return transform.position; } }
		Quaternion Rot { get { return transform.rotation; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 hs = HalfSize(v.z);
			return Pos + Rot * new Vector3((v.x * 2f - 1f) * hs.x, (v.y * 2f - 1f) * hs.y, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(Rot) * (p - Pos);
			Vector2 hs = HalfSize(l.z);
			return new Vector3(hs.x != 0f ? (l.x / hs.x + 1f) * 0.5f : 0.5f, hs.y != 0f ? (l.y / hs.y + 1f) * 0.5f : 0.5f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? Rot * Vector3.forward : near - Pos;
			return new Ray(near, dir);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}
}
