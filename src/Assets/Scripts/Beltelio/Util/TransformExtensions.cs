using UnityEngine;

namespace Beltelio.Util {
  public static class TransformExtensions {

    /// <summary>
    /// 親に対する位置・回転・拡大を初期値に戻す
    /// </summary>
    public static void Reset(this Transform transform) {
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
      transform.localScale = Vector3.one;
    }
  }
}
