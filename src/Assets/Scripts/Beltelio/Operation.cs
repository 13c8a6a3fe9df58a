/*
 * Coroutine-backed operation that tracks a routine's status, exception and progress and runs
 * registered callbacks when it ends. StartNew starts HookRoutine on a MonoBehaviour, and
 * HookRoutine steps the wrapped routine itself. Before each step it checks the cancellation token,
 * it turns exceptions into Faulted or Canceled, it reads Progress values, and it asks a return
 * handler whether a yielded value ends the routine. On a successful end it runs the ContinueWith
 * callbacks, which may still make it Faulted, then marks it RanToCompletion. It runs the
 * OnCompleted callbacks whatever the outcome. Callback lists come from ObjectPool and go back to
 * it after use.
 */
using System;
using System.Collections;
using UnityEngine;
using Beltelio.Collections;

namespace Beltelio {
  public class Operation : IContinuable<Operation> {

    /// <summary>
    /// Unity handle of the HookRoutine coroutine, which StartNew sets. It stays null for operations
    /// built directly from an outcome.
    /// </summary>
    private Coroutine _innerCoroutine;
    private Exception _exception;
    private OperationStatus _status;

    /// <summary>
    /// Success-only callbacks. The list is taken from the pool on the first registration and
    /// returned once the callbacks have run.
    /// </summary>
    private Beltelio.Collections.ReusableList<Action<Operation>> _continueList;
    /// <summary>
    /// Callbacks for any outcome, pooled the same way.
    /// </summary>
    private Beltelio.Collections.ReusableList<Action<Operation>> _completionList;

    protected Operation() {
      _status = OperationStatus.Created;
    }

    /// <summary>
    /// A null error means success, an OperationCanceledException or a subclass means canceled, and
    /// any other exception means faulted.
    /// </summary>
    protected Operation(Exception promiseError) {

      _exception = promiseError;

      if (_exception == null) {
        _status = OperationStatus.RanToCompletion;
      }
      else if (_exception is OperationCanceledException) {
        _status = OperationStatus.Canceled;
      }
      else {
        _status = OperationStatus.Faulted;
      }
    }

    // 静的変数が自分自身の型を持つ静的プロパティを持つ

    private static readonly Operation _sCompleted = new Operation(null);
    /// <summary>
    /// Shared, already-finished instances that carry no coroutine.
    /// </summary>
    private static readonly Operation  _sFaulted = new Operation(new Exception("Operation failed."));
    private static readonly Operation _sCanceled = new Operation(new OperationCanceledException());

    public static Operation Completed { get { return _sCompleted; } }

    public static Operation Faulted { get { return _sFaulted; } }

    public static Operation Canceled { get { return _sCanceled; } }

    /// <summary>
    /// 完了して結果が生成された場合（型は結果から）
    /// </summary>
    public static Operation<TResult> Complete<TResult>(TResult result) {
      return Operation<TResult>.Complete(result);
    }

    public static Operation Fault(Exception error) {
      if (error == null) {
        throw new ArgumentNullException("error");
      }
      return new Operation(error);
    }

    /// <summary>
    /// 処理がキャンセルされていればtrue
    /// </summary>
    public bool IsCanceled {
      get { return _status == OperationStatus.Canceled; }
    }

    /// <summary>
    /// 処理が完了していればtrue
    /// <para>
    /// キャンセルされても、処理が例外を発生させた時もtrue
    /// </para>
    /// </summary>
    public bool IsCompleted {
      get {
        return _status == OperationStatus.Canceled ||
               _status == OperationStatus.Faulted ||
               _status == OperationStatus.RanToCompletion;
      }
    }

    public OperationStatus Status {
      get { return _status; }
      protected set { _status = value; }
    }

    public float Progress { get; private set; }

    public Exception Exception { get { return _exception; } }

    /// <summary>
    /// WaitingForChildrenToComplete counts as success because continuations run in that state
    /// before RanToCompletion is set.
    /// </summary>
    public bool Success {
      get {
        return _status == OperationStatus.RanToCompletion ||
               _status == OperationStatus.WaitingForChildrenToComplete;
      }
    }

    public Coroutine AsCoroutine() {
      return _innerCoroutine;
    }

    // continue も complete も自分自身を返す点は同じであるため
    // 戻り値型に自分自身を指定する
    public Operation ContinueWith(Action<Operation> action) {

      if (action == null) {
        throw new ArgumentNullException("action");
      }

      // Only an operation that has run to completion calls the action at once. Otherwise the
      // action is queued, and it runs only if the routine later ends successfully.
      if (_status == OperationStatus.RanToCompletion) {
        action(this);
      }
      else {
        if (_continueList == null) {
          _continueList = ObjectPool<Beltelio.Collections.ReusableList<Action<Operation>>>.Obtain();
        }
        _continueList.Add(action);
      }

      return this;
    }

    public Operation OnCompleted(Action<Operation> action) {

      if (action == null) {
        throw new ArgumentNullException("action");
      }

      // An operation that already ended in any way calls the action at once.
      if (IsCompleted) {
        action.Invoke(this);
      }
      else {
        if (_completionList == null) {
          _completionList = ObjectPool<Beltelio.Collections.ReusableList<Action<Operation>>>.Obtain();
        }
        _completionList.Add(action);
      }

      return this;
    }


    /**********************************************************************
     ▲ public
    ▼ internal
    **********************************************************************/


    protected internal static Operation StartNew(MonoBehaviour behaviour, IEnumerator routine, CancellationToken cancellationToken, Func<object, bool> returnChecker) {

      var result = new Operation();

      var coroutine = behaviour.StartCoroutine(result.HookRoutine(routine, returnChecker, cancellationToken));

      result.SetInnerCoroutine(coroutine);

      if (!result.IsCompleted) {
        result._status = OperationStatus.WaitingToRun;
      }

      return result;
    }

    /// <summary>
    /// Steps the routine by hand rather than handing it to Unity, because C# forbids yield return
    /// inside a try block with a catch. This way each MoveNext can be wrapped in try/catch, and the
    /// status can change between steps.
    /// </summary>
    protected IEnumerator HookRoutine(IEnumerator coroutine, Func<object, bool> returnHandler, CancellationToken cancellationToken) {

      for (;;) {

        // The token is checked before every step, the first included, so cancellation takes effect
        // when the coroutine next resumes, never in the middle of a step.
        if (cancellationToken.IsCancellationRequested) {
          _status = OperationStatus.Canceled;
          _exception = new OperationCanceledException();
          break;
        }

        try {
          _status = OperationStatus.Running;

          if (!coroutine.MoveNext()) {
            // 実行終了の場合のみ WaitingForChildrenToComplete
            _status = OperationStatus.WaitingForChildrenToComplete;
            break;
          }
          else {
            _status = OperationStatus.WaitingToRun;
          }
        }
        catch (Exception ex) {

          _exception = ex;

          if (_exception is OperationCanceledException) {
            _status = OperationStatus.Canceled;
          }
          else {
            _status = OperationStatus.Faulted;
            // An AggregateException is replaced by its InnerException and is not logged, while
            // other failures are logged with the routine's text.
            if (_exception is AggregateException) {
              _exception = _exception.InnerException;
            }
            else {
              Debug.LogWarning(string.Format("Coroutine Failed: {0}", coroutine));
              Debug.LogException(ex);
            }
          }
          break;
        }

        var current = coroutine.Current;

        // A Progress updates the fraction, and the value it carries is what the return handler
        // sees.
        if (current != null && current is Progress) {
          var yield = (Progress)current;
          Progress = yield.Value;
          current = yield.Current;
        }

        // An accepted value ends the routine without further MoveNext calls and counts as success.
        if (current != null && returnHandler != null && returnHandler(current)) {
          _status = OperationStatus.WaitingForChildrenToComplete;
          returnHandler = null;
          current = null;
          break;
        }
        current = null;
        // Unity receives the value exactly as the routine yielded it, Progress wrapper included,
        // not the unwrapped value.
        yield return coroutine.Current;
      }

      // Continuations run only after a successful end. ExecuteContinuation may switch the status
      // to Faulted, which the second check sees, so a throwing continuation leaves the operation
      // Faulted.
      if (_status == OperationStatus.WaitingForChildrenToComplete) {
        Progress = 1;
        ExecuteContinuation();
      }
      if (_status == OperationStatus.WaitingForChildrenToComplete) {
        _status = OperationStatus.RanToCompletion;
      }

      // Completion callbacks run after the status is final, for success, failure and cancellation
      // alike.
      ExecuteCompletion();
    }

    protected internal void SetInnerCoroutine(Coroutine coroutine) {
      _innerCoroutine = coroutine;
    }
    

    private void ExecuteContinuation() {

      if (_continueList != null) {

        try {

          // The try block surrounds the whole loop, so the first continuation that throws stops
          // the rest.
          var count = _continueList.Count;

          for (var i = 0; i < count; ++i) {
            var continuation = _continueList[i];
            continuation(this);
          }
        }
        catch(Exception ex) {
          _exception = ex;
          _status = OperationStatus.Faulted;
          if (_exception is AggregateException) {
            _exception = _exception.InnerException;
          }
          else {
            Debug.LogException(_exception);
          }
        }
        finally {
          // The list goes back to the pool even after a failure.
          ObjectPool<Beltelio.Collections.ReusableList<Action<Operation>>>.Return(_continueList);
          _continueList = null;
        }
      }
    }

    private void ExecuteCompletion() {
      if (_completionList != null) {

        var count = _completionList.Count;

        for (var i = 0; i < count; ++i) {

          var completion = _completionList[i];

          // Each completion is guarded on its own, so a throwing callback is only logged, the
          // others still run, and the status stays as it is.
          try {
            completion(this);
          }
          catch (Exception ex) {
            Debug.LogException(ex);
          }
        }

        ObjectPool<Beltelio.Collections.ReusableList<Action<Operation>>>.Return(_completionList);
        _completionList = null;

        // A continuation list that never ran, as after a failure or cancellation, goes back to the
        // pool here too.
        if (_continueList != null) {
          ObjectPool<Beltelio.Collections.ReusableList<Action<Operation>>>.Return(_continueList);
          _continueList = null;
        }
      }
    }
  }
}
