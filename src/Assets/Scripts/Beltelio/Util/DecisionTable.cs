/*
 * Rule table that runs actions according to the results of boolean conditions. Each condition gets
 * two bit flags, one for true and one for false. Execute evaluates every condition into one
 * bitmask for each decision and runs the actions, in the order they were added, whose Accept
 * passes. Accept passes when no Except set is fully present and either there are no When sets or
 * at least one When set is fully present. Callers build these sets from the flags that
 * ICondition.IsTrue and ICondition.IsFalse expose.
 */
using System;
using System.Collections.Generic;
using Beltelio.Diagnostics;

namespace Beltelio.Util {
  public class DecisionTable {

    /// <summary>
    /// Each condition uses two bits of a long, so 31 conditions fill 62 of its 64 bits.
    /// </summary>
    const int ConditionNumberLimit = 31; // 2^31 をビット列で表現したい, sizeof(uint) * 8 - 1 でも可

    private int _truthNumber;
    private List<Condition> _conditions = new List<Condition>();
    private List<Decision> _decisions = new List<Decision>();

    public DecisionTable() {

    }

    public ICondition AddCondition(Func<bool> evaluator) {

      if (evaluator == null) {
        throw new ArgumentNullException("evaluator");
      }

      BeginAddCondition();

      // Each condition takes two consecutive bits: the first gets 1 for true and 2 for false, and
      // the second gets 4 and 8.
      var condition = new Condition(evaluator, NewTruth(), NewTruth());

      EndAddCondition(condition);

      return condition;
    }

    public IDecision MakeDecision(Action action) {

      if (action == null) {
        throw new ArgumentNullException("action");
      }

      var decision = new Decision(action);

      _decisions.Add(decision);

      return decision;
    }

    public void Execute() {

      // 全ての意思決定を対象についか
      var count = _decisions.Count;
      for (var i = 0; i < count; ++i) {

        var decision = _decisions[i];

        // The mask is recomputed for each decision, so every evaluator runs once per decision, and
        // an action can change what later decisions see.
        var truth = GetTruth();

        // 正当性を調べる
        if (decision.Accept(truth)) {

          // 実行する
          decision.Execute();
        }
      }
    }

    private long GetTruth() {

      long result = 0;

      var count = _conditions.Count;

      // 条件分岐を評価していく
      for (var i = 0; i < count; ++i) {

        var v =  _conditions[i].Evaluate();

        result |= v; // 重ねていく
      }

      return result;
    }

    private void BeginAddCondition() {
      // Checked before any bits are handed out, so a rejected condition uses none.
      if (_conditions.Count == ConditionNumberLimit) {
        throw new InvalidOperationException(string.Format("Cannot have more than {0} conditions.", ConditionNumberLimit));
      }
    }

    private void EndAddCondition(Condition condition) {
      _conditions.Add(condition);
    }

    private long NewTruth() {
      return 1L << _truthNumber++;
    }

    private class Condition : ICondition {

      private readonly long _true;
      private readonly long _false;

      private readonly Func<bool> _evaluator;

      public Condition(Func<bool> evaluator, long @true, long @false) {
        _true = @true;
        _false = @false;
        _evaluator = evaluator;
      }

      long ICondition.IsTrue {
        get { return _true; }
      }

      long ICondition.IsFalse {
        get { return _false; }
      }

      public long Evaluate() {
        ICondition self = this;
        return _evaluator() ? self.IsTrue : self.IsFalse;
      }
    }

    private class Decision : IDecision {

      private Action _onExecuted;

      List<long> _acceptTruths = new List<long>();
      List<long> _exceptTruths = new List<long>();

      public Decision(Action onExecuted) {
        _onExecuted = onExecuted;
      }

      IDecision IDecision.When(params long[] truths) {
        var truth = CombineTruth(truths);
        _acceptTruths.Add(truth);
        return this;
      }

      IDecision IDecision.Except(params long[] truths) {
        var truth = CombineTruth(truths);
        _exceptTruths.Add(truth);
        return this;
      }

      /// <summary>
      /// Flags passed in one call are ORed into a single set that must be fully present, while
      /// separate calls make separate alternatives.
      /// </summary>
      private static long CombineTruth(long[] truths) {
        long result = 0;
        var count = truths.Length;
        for (int i = 0; i < count; ++i) {
          result |= truths[i];
        }
        return result;
      }

      public bool Accept(long truth) {

        int count;

        // 不正解
        count = _exceptTruths.Count;
        for (int i = 0; i < count; ++i) {
          var t = _exceptTruths[i];
          // For example, Except(1, 8) gives the set 9, which rejects the decision only when the
          // first condition is true and the second is false.
          if ((truth & t) == t) {
            return false;
          }
        }

        // 正解の統合
        count = _acceptTruths.Count;
        // With no When sets, every mask that no Except set excludes is accepted.
        if (count == 0) {
          return true;
        }
        else {

          var any = false;

          for (int i = 0; i < count; ++i) {
            var t = _acceptTruths[i];
            if ((truth & t) == t) {
              any = true;
              break;
            }
          }
          return any;
        }
      }

      public void Execute() {
        _onExecuted();
      }
    }
  }
}
