/*
 * Adapts an Action to IDisposable for use with using. Each Dispose call runs the action again, and
 * a null action does nothing.
 */
using System;

namespace Beltelio {
  /// <summary>
  /// 使い捨てのリソースを 'using' で破棄したい時に使います
  /// </summary>
  public class Disposable : IDisposable {

    private Action _onDisposed;

    public Disposable(Action onDisposed) {
      _onDisposed = onDisposed;
    }

    void IDisposable.Dispose() {
      if (_onDisposed != null) {
        _onDisposed();
      }
    }
  }
}
