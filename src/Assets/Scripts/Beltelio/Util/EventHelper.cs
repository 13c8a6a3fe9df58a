using System;
using System.Threading;

namespace Beltelio.Util {
  /// <summary>
  /// スレッドセーフなイベントの登録・解除・発行
  /// </summary>
  public static class EventHelper {

    public static void SafeAddEventHandler<THandler>(ref THandler field, THandler handler) where THandler : class {
      THandler current = field, before;
      do {
        before = current;
        var combined = (THandler)(object)Delegate.Combine((Delegate)(object)before, (Delegate)(object)handler);
        current = Interlocked.CompareExchange(ref field, combined, before);
      } while (current != before);
    }

    public static void SafeRemoveEventHandler<THandler>(ref THandler field, THandler handler) where THandler : class {
      THandler current = field, before;
      do {
        before = current;
        var removed = (THandler)(object)Delegate.Remove((Delegate)(object)before, (Delegate)(object)handler);
        current = Interlocked.CompareExchange(ref field, removed, before);
      } while (current != before);
    }

    public static void SafeRaise(EventHandler handler, object sender) {
      if (handler != null) {
        handler(sender, EventArgs.Empty);
      }
    }

    public static void SafeRaise<TArgs>(EventHandler<TArgs> handler, object sender, TArgs args) where TArgs : EventArgs {
      if (handler != null) {
        handler(sender, args);
      }
    }
  }
}
