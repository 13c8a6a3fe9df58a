using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Beltelio.Threading {
  /// <summary>
  /// Post された処理をメインスレッドのフレームループで実行する同期コンテキスト
  /// </summary>
  public class UnitySynchronizationContext : SynchronizationContext {

    private readonly Queue<KeyValuePair<SendOrPostCallback, object>> _queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
    private readonly Thread _mainThread;

    public UnitySynchronizationContext() {
      _mainThread = Thread.CurrentThread;
      ScriptRunner.StartCoroutine(Pump());
    }

    public override void Post(SendOrPostCallback d, object state) {
      lock (_queue) {
        _queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
      }
    }

    public override void Send(SendOrPostCallback d, object state) {
      if (Thread.CurrentThread == _mainThread) {
        d(state);
        return;
      }
      using (var done = new ManualResetEvent(false)) {
        Exception error = null;
        Post(s => {
          try { d(s); }
          catch (Exception ex) { error = ex; }
          finally { done.Set(); }
        }, state);
        done.WaitOne();
        if (error != null) {
          throw new AggregateException(error);
        }
      }
    }

    public override SynchronizationContext CreateCopy() {
      return this;
    }

    private IEnumerator Pump() {
      for (;;) {
        Execute();
        yield return null;
      }
    }

    private void Execute() {
      KeyValuePair<SendOrPostCallback, object>[] items;
      lock (_queue) {
        if (_queue.Count == 0) {
          return;
        }
        items = _queue.ToArray();
        _queue.Clear();
      }
      foreach (var item in items) {
        try {
          item.Key(item.Value);
        }
        catch (Exception ex) {
          UnityEngine.Debug.LogException(ex);
        }
      }
    }
  }
}
