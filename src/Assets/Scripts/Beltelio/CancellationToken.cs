using System;
using System.Collections.Generic;

namespace Beltelio {
  /// <summary>
  /// 処理のキャンセルを伝える (参照型のトークン)
  /// </summary>
  public class CancellationToken {

    private static readonly CancellationToken _sNone = new CancellationToken(true);

    private readonly bool _isNone;
    private List<Action> _callbacks;

    public CancellationToken() {
    }

    private CancellationToken(bool isNone) {
      _isNone = isNone;
    }

    /// <summary>
    /// キャンセルされることのないトークン
    /// </summary>
    public static CancellationToken None { get { return _sNone; } }

    public bool IsCancellationRequested { get; private set; }

    public void Cancel() {
      if (_isNone || IsCancellationRequested) {
        return;
      }
      IsCancellationRequested = true;
      var callbacks = _callbacks;
      _callbacks = null;
      if (callbacks != null) {
        foreach (var callback in callbacks) {
          callback();
        }
      }
    }

    public void Register(Action callback) {
      if (callback == null) {
        throw new ArgumentNullException("callback");
      }
      if (_isNone) {
        return;
      }
      if (IsCancellationRequested) {
        callback();
        return;
      }
      if (_callbacks == null) {
        _callbacks = new List<Action>();
      }
      _callbacks.Add(callback);
    }

    public void ThrowIfCancellationRequested() {
      if (IsCancellationRequested) {
        throw new OperationCanceledException();
      }
    }
  }
}
