using UnityEngine;

namespace Beltelio.Diagnostics {
  /// <summary>
  /// デバッグ用の検査 (失敗は例外としてログに出し、処理は止めない)
  /// </summary>
  public static class Dbg {

    public static void Assert(bool condition, string message) {
      if (!condition) {
        Debug.LogException(new AssertFailedException(message, 2));
      }
    }
  }
}
