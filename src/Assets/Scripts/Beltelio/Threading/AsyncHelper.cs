using System;
using System.Collections;

namespace Beltelio.Threading {
  /// <summary>
  /// 同期処理を Operation として (次のフレームで) 実行する
  /// </summary>
  public static class AsyncHelper {

    public static Operation<TResult> RunAsOperation<TResult>(Func<TResult> func) {
      if (func == null) {
        throw new ArgumentNullException("func");
      }
      return ScriptRunner.Run<TResult>(RunFunc(func));
    }

    public static Operation RunAsOperation(Action action) {
      if (action == null) {
        throw new ArgumentNullException("action");
      }
      return ScriptRunner.Run(RunAction(action));
    }

    private static IEnumerator RunFunc<TResult>(Func<TResult> func) {
      yield return null;
      yield return func();
    }

    private static IEnumerator RunAction(Action action) {
      yield return null;
      action();
    }
  }
}
