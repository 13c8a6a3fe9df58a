/*
 * Operation that carries a typed result taken from a value the wrapped routine yields. StartNew
 * runs the routine through the base HookRoutine with Return as the hook. When a yielded value is a
 * TResult and the checker accepts it, Return stores it, and HookRoutine stops the routine and
 * completes the operation. Result then returns the stored value, throws the failure, or throws if
 * the operation is still running. The typed ContinueWith and OnCompleted register on the base
 * callback lists and cast the operation back.
 */
using System;
using System.Collections;
using UnityEngine;
using Beltelio.Collections;

namespace Beltelio {

  /**
   * 将来の処理結果を表す
   *
   * TResult : 将来の処理結果型
   */
  public sealed class Operation<TResult> : Operation, IContinuable<Operation<TResult>> {

    /// <summary>
    /// Stays default(TResult) until Return accepts a value, so a routine that ends without an
    /// accepted value completes with the default.
    /// </summary>
    private TResult _result;

    private Operation() {
    }

    private Operation(Exception promiseError, TResult result) : base(promiseError) {
      _result = result;
    }

    /**
    単純完了済の操作
    */
    private static Operation<TResult> _sCompleted;
    /// <summary>
    /// Lazily created once per closed TResult type. It has already run to completion with
    /// default(TResult).
    /// </summary>
    public static new Operation<TResult> Completed {
      get {
        if (_sCompleted == null) {
          _sCompleted = new Operation<TResult>(null, default(TResult));
        }
        return _sCompleted;
      }
    }

    /**
  　失敗済の操作
    */
    private static Operation<TResult> _sFaulted;
    /// <summary>
    /// Because the status is Faulted, reading Result on this instance throws an AggregateException
    /// that wraps the generic failure.
    /// </summary>
    public static new Operation<TResult> Faulted {
      get {
        if (_sFaulted == null) {
          _sFaulted = new Operation<TResult>(new Exception("Operation failed."), default(TResult));
        }
        return _sFaulted;
      }
    }

    /**
  　キャンセルされた操作
    */
    private static Operation<TResult> _sCanceled;
    /// <summary>
    /// Reading Result on this instance throws the OperationCanceledException itself, without
    /// wrapping.
    /// </summary>
    public static new Operation<TResult> Canceled {
      get {
        if (_sCanceled == null) {
          _sCanceled = new Operation<TResult>(new OperationCanceledException(), default(TResult));
        }
        return _sCanceled;
      }
    }

    /// <summary>
    /// 完了して結果が生成された場合
    /// </summary>
    public static Operation<TResult> Complete(TResult result) {
      return new Operation<TResult>(null, result);
    }

    /// <summary>
    /// 実行中に失敗した場合
    /// </summary>
    public new static Operation<TResult> Fault(Exception error) {
      return new Operation<TResult>(error, default(TResult));
    }

    /// <summary>
    /// 処理の結果を取得する
    /// <para>
    /// 取得時に 例外 が発生していれば throw するが、
    /// その際にキャンセルが原因だった場合はAggregateExceptionでラップされない。
    /// </para>
    /// </summary>
    /// <value>The result.</value>
    public TResult Result {
      get {
        // The exception is checked before the status, so a faulted or canceled operation always
        // throws here.
        if (Exception != null) {
          if (Exception is OperationCanceledException) {
            throw Exception;
          }
          throw new AggregateException(Exception);
        }
        // WaitingForChildrenToComplete is not rejected here, so ContinueWith callbacks, which run
        // in that state, can already read Result.
        if (Status == OperationStatus.Created ||
            Status == OperationStatus.Running ||
            Status == OperationStatus.WaitingToRun) {
          throw new InvalidOperationException("The operation is not completed.");
        }
        return _result;
      }
    }

    /// <summary>
    /// 自分自身が成功して完了した時に実行する操作を登録する
    /// </summary>
    new public Operation<TResult> ContinueWith(Action<Operation<TResult>> action) {

      if (action == null) {
        throw new ArgumentNullException("action");
      }

      // The base method returns this, so the as cast yields the same instance, and the callback's
      // argument is always this instance as well.
      return base.ContinueWith(op => action((Operation<TResult>)op)) as Operation<TResult>; // 変換
    }

    /// <summary>
    /// 完了した場合に、その状況に関わらず、add した操作を実行する
    /// </summary>
    new public Operation<TResult> OnCompleted(Action<Operation<TResult>> action) {

      if (action == null) {
        throw new ArgumentNullException("action");
      }

      return base.OnCompleted(op => action((Operation<TResult>)op)) as Operation<TResult>;
    }

    internal static Operation<TResult> StartNew(MonoBehaviour behaviour, IEnumerator routine, CancellationToken cancellationToken, Func<TResult, bool> returnChecker) {

      var result = new Operation<TResult>();
      // The lambda captures result, so Return stores the accepted value on this same instance.
      // Unity runs the wrapper up to its first yield inside StartCoroutine, so the operation may
      // already be finished when this call returns.
      var coroutine = behaviour.StartCoroutine(result.HookRoutine(routine, obj => result.Return(obj, returnChecker), cancellationToken));

      // The handle is stored only after that first synchronous step.
      result.SetInnerCoroutine(coroutine);

      // If the first step already finished the operation, its final status is kept, and otherwise
      // the status is set to WaitingToRun.
      if (!result.IsCompleted) {
        result.Status = OperationStatus.WaitingToRun;
      }

      return result;
    }

    /// <summary>
    /// OperationIEnumerator で yield return された値が TResult          型の場合
    /// ある条件を満たしたら結果を返す
    /// </summary>
    /// <param name="current">Current.</param>
    /// <param name="returnChecker">Return checker.</param>
    private bool Return(object current, Func<TResult, bool> returnChecker) {
      bool ok = false;

      // HookRoutine has already unwrapped a Progress, so a value sent with Progress.With can
      // become the result.
      if (current != null && current is TResult) {
        var result = (TResult)current;
        ok = returnChecker(result);
        // Only an accepted value is stored, and returning true makes HookRoutine stop the routine
        // as a success.
        if (ok) {
          _result = result;
        }
      }
      return ok;
    }
  }
}
