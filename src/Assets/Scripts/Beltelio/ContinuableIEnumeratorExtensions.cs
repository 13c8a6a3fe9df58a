/*
 * Chains an IEnumerator with a second enumerator or a callback into one enumerator that first
 * replays everything the first yields and then runs the second step. Each method is an iterator,
 * so nothing runs until the caller first calls MoveNext on the result, and that includes the null
 * checks.
 */
using System;
using System.Collections;

namespace Beltelio {
  public static class ContinuableIEnumeratorExtensions {

    /// <summary>
    /// first, and after are run sequentially.
    /// </summary>
    public static IEnumerator ContinueWith(this IEnumerator first, IEnumerator routine) {

      if (first == null) {
        throw new ArgumentNullException("first");
      }

      while (first.MoveNext()) {
        yield return first.Current;
      }

      // A null routine is accepted, and the result then ends as soon as first is exhausted.
      if (routine != null) {
        while (routine.MoveNext()) {
          yield return routine.Current;
        }
      }
      yield break;
    }

    /// <summary>
    /// first, and action are run sequentially.
    /// </summary>
    public static IEnumerator ContinueWith(this IEnumerator first, Action action) {

      if (first == null) {
        throw new ArgumentNullException("first");
      }

      while (first.MoveNext()) {
        yield return first.Current;
      }

      // The action runs inside the final MoveNext, after first is exhausted and before that call
      // returns false.
      if (action != null) {
        action();
      }
    }

    /// <summary>
    /// first, and action are run sequentially.
    /// </summary>
    public static IEnumerator ContinueWith<TArg>(this IEnumerator first, Action<TArg> action, TArg arg) {

      if (first == null) {
        throw new ArgumentNullException("first");
      }

      while (first.MoveNext()) {
        yield return first.Current;
      }

      if (action != null) {
        action(arg);
      }
    }

    /// <summary>
    /// after run after first.
    /// </summary>
    public static IEnumerator After(this IEnumerator after, Action first) {

      if (after == null) {
        throw new ArgumentNullException("after");
      }
      if (first == null) {
        throw new ArgumentNullException("first");
      }

      // The action runs on the first MoveNext, before after yields anything, and it runs even if
      // after yields nothing.
      first();

      while (after.MoveNext()) {
        yield return after.Current;
      }
    }
  }
}
