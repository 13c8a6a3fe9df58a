using System;
using System.Collections.Generic;

namespace Beltelio.Util {
  /// <summary>
  /// 型と名前ごとにオブジェクトの参照数を数える
  /// </summary>
  public class ReferenceCounter {

    private class Entry {
      public object Target;
      public int Count;
    }

    private readonly Dictionary<Type, Dictionary<string, Entry>> _entries = new Dictionary<Type, Dictionary<string, Entry>>();

    private Entry Find<T>(string key) {
      Dictionary<string, Entry> table;
      Entry entry;
      if (key != null && _entries.TryGetValue(typeof(T), out table) && table.TryGetValue(key, out entry)) {
        return entry;
      }
      return null;
    }

    public bool ContainsKey<T>(string key) {
      return Find<T>(key) != null;
    }

    public bool TryGetObject<T>(string key, out T value) {
      var entry = Find<T>(key);
      value = entry != null ? (T)entry.Target : default(T);
      return entry != null;
    }

    /// <summary>
    /// 追跡を始める (参照数 1)
    /// </summary>
    public void Track<T>(string key, T target) {
      Dictionary<string, Entry> table;
      if (!_entries.TryGetValue(typeof(T), out table)) {
        _entries[typeof(T)] = table = new Dictionary<string, Entry>();
      }
      if (table.ContainsKey(key)) {
        throw new InvalidOperationException(string.Format("'{0}' is already tracked.", key));
      }
      table[key] = new Entry { Target = target, Count = 1 };
    }

    public void AddRef<T>(string key) {
      var entry = Find<T>(key);
      if (entry == null) {
        throw new KeyNotFoundException(key);
      }
      entry.Count++;
    }

    /// <summary>
    /// 参照数を減らし、0 になったら追跡をやめて true を返す
    /// </summary>
    public bool Release<T>(string key, out T target) {
      target = default(T);
      var entry = Find<T>(key);
      if (entry == null || --entry.Count > 0) {
        return false;
      }
      _entries[typeof(T)].Remove(key);
      target = (T)entry.Target;
      return true;
    }

    public bool Release<T>(string key) {
      T target;
      return Release(key, out target);
    }
  }
}
