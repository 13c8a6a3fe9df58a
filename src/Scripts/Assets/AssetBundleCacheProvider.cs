using System;
using System.IO;
using UnityEngine;

namespace Beltelio.Assets
{
    /// <summary>
    /// Keeps asset bundles as files under the cache folder: one folder a bundle, holding "version"
    /// (its version and expiry time) and "data" (the bundle bytes). Loading renews the expiry.
    /// </summary>
    public class AssetBundleCacheProvider : IAssetBundleCacheProvider
    {
        private string Root
        {
            get { return Path.Combine(Application.temporaryCachePath, "AssetBundles"); }
        }

        private string GetFolder(string assetBundleName)
        {
            return Path.Combine(Root, assetBundleName);
        }

        private bool TryReadInfo(string assetBundleName, out int version, out DateTime expiry, out TimeSpan sliding)
        {
            version = 0;
            expiry = DateTime.MinValue;
            sliding = TimeSpan.Zero;
            var path = Path.Combine(GetFolder(assetBundleName), "version");
            if (!File.Exists(path)) return false;
            var parts = File.ReadAllText(path).Split(' ');
            if (parts.Length != 3) return false;
            version = int.Parse(parts[0]);
            expiry = new DateTime(long.Parse(parts[1]), DateTimeKind.Utc);
            sliding = new TimeSpan(long.Parse(parts[2]));
            return true;
        }

        private void WriteInfo(string assetBundleName, int version, TimeSpan sliding)
        {
            var expiry = DateTime.UtcNow + sliding;
            File.WriteAllText(Path.Combine(GetFolder(assetBundleName), "version"),
                string.Format("{0} {1} {2}", version, expiry.Ticks, sliding.Ticks));
        }

        public bool Contains(string assetBundleName, int version)
        {
            int cached;
            DateTime expiry;
            TimeSpan sliding;
            return TryReadInfo(assetBundleName, out cached, out expiry, out sliding) &&
                   cached == version && expiry > DateTime.UtcNow;
        }

        public AssetBundle Load(string assetBundleName)
        {
            int version;
            DateTime expiry;
            TimeSpan sliding;
            var data = Path.Combine(GetFolder(assetBundleName), "data");
            if (!TryReadInfo(assetBundleName, out version, out expiry, out sliding) || !File.Exists(data))
            {
                return null;
            }

            WriteInfo(assetBundleName, version, sliding);
            return AssetBundle.LoadFromMemory(File.ReadAllBytes(data));
        }

        public void Store(string assetBundleName, int version, byte[] data, TimeSpan slidingExpiration)
        {
            Directory.CreateDirectory(GetFolder(assetBundleName));
            File.WriteAllBytes(Path.Combine(GetFolder(assetBundleName), "data"), data);
            WriteInfo(assetBundleName, version, slidingExpiration);
        }

        public void Delete(string assetBundleName)
        {
            var folder = GetFolder(assetBundleName);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        public void DeleteAll()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }

        public void Trim()
        {
            if (!Directory.Exists(Root)) return;
            foreach (var folder in Directory.GetDirectories(Root))
            {
                var name = Path.GetFileName(folder);
                int version;
                DateTime expiry;
                TimeSpan sliding;
                if (!TryReadInfo(name, out version, out expiry, out sliding) || expiry <= DateTime.UtcNow)
                {
                    Delete(name);
                }
            }
        }
    }
}
