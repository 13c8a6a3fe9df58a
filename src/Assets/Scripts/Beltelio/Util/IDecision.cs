namespace Beltelio.Util {
  /// <summary>
  /// DecisionTable の意思決定 (採用する条件の組と除外する条件の組)
  /// </summary>
  public interface IDecision {
    IDecision When(params long[] truths);
    IDecision Except(params long[] truths);
  }
}
