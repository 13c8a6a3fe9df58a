/*
 * Value a routine yields to report a progress fraction, optionally together with a second value.
 * HookRoutine copies Value into Operation.Progress and treats Current as the yielded value.
 */
using System;
using UnityEngine;

namespace Beltelio {
  public struct Progress {

    private readonly float _progress;
    private object _current;

    public Progress(float progress) {
      // The fraction is clamped to the range 0 to 1.
      _progress = Mathf.Clamp01(progress);
      _current = null;
    }

    internal float Value { get { return _progress; } }

    /// <summary>
    /// Gets the current
    /// </summary>
    internal object Current { get { return _current; } }

    /// <summary>
    /// 進捗状況と一緒に戻り値を返す
    /// </summary>
    /// <param name="yield">Yield.</param>
    public Progress With(object yield) {
      // Returns a new struct with the same fraction, and the original stays unchanged.
      return new Progress(_progress) { _current = yield };
    }
  }
}
