namespace Beltelio {
  public enum OperationStatus {
    Created,
    WaitingToRun,
    Running,
    WaitingForChildrenToComplete,
    RanToCompletion,
    Canceled,
    Faulted,
  }
}
