using System.Collections;
using UnityEngine;

namespace Beltelio {
  /// <summary>
  /// MonoBehaviour を持たないコードからコルーチンを実行する (隠しホストの上で動く)
  /// </summary>
  public static class ScriptRunner {

    private static ScriptRunnerHost _sHost;

    private static MonoBehaviour Host {
      get {
        if (_sHost == null) {
          var obj = new GameObject("_ScriptRunner");
          obj.hideFlags = HideFlags.HideAndDontSave;
          Object.DontDestroyOnLoad(obj);
          _sHost = obj.AddComponent<ScriptRunnerHost>();
        }
        return _sHost;
      }
    }

    public static Coroutine StartCoroutine(IEnumerator routine) {
      return Host.StartCoroutine(routine);
    }

    public static Operation Run(IEnumerator routine) {
      return Host.Run(routine);
    }

    public static Operation Run(IEnumerator routine, CancellationToken cancellationToken) {
      return Host.Run(routine, cancellationToken);
    }

    public static Operation<TResult> Run<TResult>(IEnumerator routine) {
      return Host.Run<TResult>(routine);
    }

    public static Operation<TResult> Run<TResult>(IEnumerator routine, CancellationToken cancellationToken) {
      return Host.Run<TResult>(routine, cancellationToken);
    }

    private sealed class ScriptRunnerHost : MonoBehaviour {
    }
  }
}
