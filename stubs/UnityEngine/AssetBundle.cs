// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest and Caching (Unity engine): a bundle made by WWW holds the
// file it came from: where that file's text names types (space-separated), its prefab (and main asset) is a blank prefab
// carrying a component of each, named after the bundle's file (as an atlas is), else its main asset is the text; any other
// asset is a blank placeholder (missing art). Nothing is cached.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly byte[] data;
		Object prefab;
		public AssetBundle() : this(new byte[0]) { }
		internal AssetBundle(byte[] data) { this.data = data; }
		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(binary); }
		public Object mainAsset { get { return NamedPrefab() ?? new TextAsset(data); } }
		public string[] GetAllAssetNames() { return new[] { "main.prefab" }; }
		public Object LoadAsset(string name, Type type)
		{
			if (type != typeof(GameObject) && type != typeof(Object)) return (Object)UnityStandIn.Placeholders.New(type);
			return NamedPrefab() ?? new GameObject(name, false, true);
		}
		Object NamedPrefab()
		{
			var text = new TextAsset(data).text.Trim();
			if (prefab == null && System.Text.RegularExpressions.Regex.IsMatch(text, @"^[A-Za-z_][\w.]*(\s+[A-Za-z_][\w.]*)*$"))
				prefab = Resources.BlankPrefab(string.IsNullOrEmpty(name) ? null : name, text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
			return prefab;
		}
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object[] LoadAllAssets() { return new[] { mainAsset }; }
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(GameObject)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; }
		public Object asset { get; private set; }
	}

	public static class Caching
	{
		public static bool enabled { get; set; } = true;
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
		public static bool IsVersionCached(string url, int version) { return false; }
	}
}
