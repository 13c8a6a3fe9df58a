/*
 * Extension methods that start a routine on a MonoBehaviour as a Unity coroutine wrapped in an
 * Operation, so the caller can cancel it, follow its status or read a result. Each overload fills
 * in defaults and forwards to Operation.StartNew or Operation<TResult>.StartNew.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Beltelio {
  public static class CoroutineMonoBehaviourExtensions {

    // 緊急用です
    // Progress型を返す拡張も書きたいのだけど、両方に定義すると曖昧になってしまう
    public static Coroutine StartCoroutine(this MonoBehaviour behaviour, IEnumerator routine, CancellationToken cancellationToken) {
      // DefaultFalseChecker rejects every yielded value, so the routine ends only when its
      // MoveNext returns false.
      var op = Operation.StartNew(behaviour, routine, cancellationToken, DefaultFalseChecker);
      // The returned handle is the Unity coroutine running the wrapper, so yielding on it also
      // waits for the wrapper's callbacks.
      return op.AsCoroutine(); // こちらはキャンセルする時に使う
    }

    public static Operation Run(this MonoBehaviour behaviour, IEnumerator routine) {
      return Run(behaviour, routine, CancellationToken.None);
    }

    public static Operation Run(this MonoBehaviour behaviour, IEnumerator routine, CancellationToken cancellationToken) {
      return Operation.StartNew(behaviour, routine, cancellationToken, DefaultFalseChecker);
    }

    public static Operation<TResult> Run<TResult>(this MonoBehaviour behaviour, IEnumerator routine) {
      // DefaultTrueChecker accepts the first non-null yielded value that is a TResult, so the
      // routine stops there and that value becomes Result.
      return Run<TResult>(behaviour, routine, CancellationToken.None, DefaultTrueChecker);
    }

    ///<summary>
    /// IEnumerator から得られた TResult 型の yield に 指定の 条件を満たしたら Result を確定させ結果が得られた状態にする
    ///</summary>
    public static Operation<TResult> Run<TResult>(this MonoBehaviour behaviour, IEnumerator routine, CancellationToken cancellationToken) {
      return Run<TResult>(behaviour, routine, cancellationToken, DefaultTrueChecker);
    }

    public static Operation<TResult> Run<TResult>(this MonoBehaviour behaviour, IEnumerator routine, Func<TResult, bool> returnsWhen) {
      return Run<TResult>(behaviour, routine, CancellationToken.None, returnsWhen);
    }

    public static Operation<TResult> Run<TResult>(this MonoBehaviour behaviour, IEnumerator routine, CancellationToken cancellationToken, Func<TResult, bool> returnsWhen) {
      return Operation<TResult>.StartNew(behaviour, routine, cancellationToken, returnsWhen);
    }


    // MEMO : 副作用を避けるため値型に対するキャストを行っていないため
    private static bool DefaultTrueChecker<T>(T value) {
      // The value is only accepted and never cast or inspected.
      return true;
    }

    private static bool DefaultFalseChecker<T>(T value) {
      return false;
    }
  }
}
