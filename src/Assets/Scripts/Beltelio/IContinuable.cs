using System;

namespace Beltelio {
  /// <summary>
  /// 完了後の処理を登録できる非同期処理
  /// </summary>
  public interface IContinuable<T> {
    T ContinueWith(Action<T> action);
    T OnCompleted(Action<T> action);
  }
}
