namespace Beltelio.Util {
  /// <summary>
  /// DecisionTable の条件 (真偽それぞれのビット)
  /// </summary>
  public interface ICondition {
    long IsTrue { get; }
    long IsFalse { get; }
  }
}
