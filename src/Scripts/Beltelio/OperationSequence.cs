/*
 * Runs a chain of asynchronous steps one after another on ScriptRunner; each step is a function
 * that receives the previous step's operation and returns the next one. The sequence records every
 * operation it started and exposes the whole run as one Operation through an implicit conversion.
 * Map and Reduce wait for that run and then turn the recorded operations into a result. They do
 * this at once when the run has already completed, or in a new coroutine otherwise. The extension
 * class applies the same reduce pattern to a single operation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Beltelio
{
	public class OperationSequence
	{
		private Operation _runOp;
		private bool _continueOnFailed;
		/// <summary>
		/// Holds the operations in the order they were started, leaving out null steps and null
		/// results; Map and Reduce pass an array copy of it to the caller's function.
		/// </summary>
		private List<Operation> _opList = new List<Operation>();

		private OperationSequence(Func<Operation, Operation>[] sequence, bool continueOnFailed)
		{
			_runOp = ScriptRunner.Run(RunSequence(sequence));
			_continueOnFailed = continueOnFailed;
		}

		public static OperationSequence Run(params Func<Operation, Operation>[] sequence)
		{
			return new OperationSequence(sequence, false);
		}
		
		public static OperationSequence Run(bool continueOnFailed, params Func<Operation, Operation>[] sequence)
		{
			return new OperationSequence(sequence, continueOnFailed);
		}

		public Operation<TResult[]> Map<TResult>(Func<Operation[], TResult[]> mapper)
		{
			if (mapper == null) {
				throw new ArgumentNullException("selector");
			}

			if (_runOp.IsCompleted) {
				return Operation<TResult[]>.Complete(mapper(_opList.ToArray()));
			}

			return ScriptRunner.Run<TResult[]>(MapImpl(mapper));
		}

		/// <summary>
		/// Waits for the sequence, then yields the mapped array as the coroutine's final value.
		/// </summary>
		private IEnumerator MapImpl<TResult>(Func<Operation[], TResult[]> mapper)
		{
			yield return _runOp.AsCoroutine();
			yield return mapper(_opList.ToArray());
		}

		public Operation<TResult> Reduce<TResult>(Func<Operation[], TResult> reducer)
		{
			if (reducer == null) {
				throw new ArgumentNullException("reducer");
			}

			if (_runOp.IsCompleted) {
				return Operation<TResult>.Complete(reducer(_opList.ToArray()));
			}

			return ScriptRunner.Run<TResult>(ReduceFunc(reducer));
		}

		private IEnumerator ReduceFunc<TResult>(Func<Operation[], TResult> reducer)
		{
			yield return _runOp.AsCoroutine();
			yield return reducer(_opList.ToArray());
		}

		public Operation<TResult> Reduce<TResult>(Func<Operation[], Operation<TResult>> reducer)
		{
			if (reducer == null) {
				throw new ArgumentNullException("reducer");
			}

			if (_runOp.IsCompleted) {
				return reducer(_opList.ToArray());
			} 

			return ScriptRunner.Run<TResult>(ReduceOp(reducer));
		}

		/// <summary>
		/// Waits for the sequence and then for the operation the reducer returns. On success its
		/// Result is yielded; a fault or cancellation is rethrown; any other unsuccessful status
		/// ends without a value.
		/// </summary>
		private IEnumerator ReduceOp<TResult>(Func<Operation[], Operation<TResult>> reducer)
		{
			yield return _runOp.AsCoroutine();
			var reduceOp = reducer(_opList.ToArray());
			yield return reduceOp.AsCoroutine();

			if (reduceOp.Success) {
				yield return reduceOp.Result;
			} else {
				if (reduceOp.Status == OperationStatus.Faulted) {
					throw new AggregateException(reduceOp.Exception);
				} else if (reduceOp.Status == OperationStatus.Canceled) {
					throw new OperationCanceledException();
				}
				
				yield break;
			}
		}

		public Operation AsOperation() { return this; }

		/// <summary>
		/// Each non-null step is called with the last non-null operation (null for the first step),
		/// and its operation is awaited before the next step runs. Example with continueOnFailed
		/// true and three steps where the second faults: the third still runs and receives the
		/// faulted operation, and _opList holds all three. The run succeeds only if the third step
		/// succeeds, because only the last operation's status is checked after the loop.
		/// </summary>
		private IEnumerator RunSequence(IEnumerable<Func<Operation, Operation>> sequence)
		{
			Operation previous = null;

			foreach (var proc in sequence) {
				if (proc == null) {
					continue;
				}

				var op = proc(previous);

				if (op != null) {
					_opList.Add(op);
					yield return op.AsCoroutine();

					// Without continueOnFailed, the first unsuccessful step stops the sequence;
					// cancellation surfaces as OperationCanceledException, and any other failure
					// wraps the step's exception.
					if (!_continueOnFailed && !op.Success) {
						if (op.Status == OperationStatus.Canceled) {
							throw new OperationCanceledException();
						} else {
							throw new AggregateException(op.Exception);
						}
					}

					previous = op;
				}
			}

			if (previous != null) {
				if (previous.Status == OperationStatus.Faulted) {
					throw new AggregateException(previous.Exception);
				} else if (previous.Status == OperationStatus.Canceled) {
					throw new OperationCanceledException();
				}
			}
		}
		
		/// <summary>
		/// Lets a sequence be passed wherever an Operation is expected; AsOperation relies on this
		/// conversion.
		/// </summary>
		public static implicit operator Operation(OperationSequence sequnce) {
			return sequnce._runOp;
		}
	}

	public static class OperationSequenceExtensions
	{
		public static Operation<TResult> Reduce<TOperation, TResult>(this TOperation operation, Func<TOperation, Operation<TResult>> reducer)
			where TOperation : Operation
		{
			if (operation == null) {
				throw new ArgumentNullException("operation");
			}
			if (reducer == null) {
				throw new ArgumentNullException("reducer");
			}

			return ScriptRunner.Run<TResult>(SingleReduce<TOperation, TResult>(operation, reducer));
		}

		/// <summary>
		/// If the reducer returns the operation it was given, that operation is not awaited twice;
		/// a null from the reducer ends the coroutine without a value.
		/// </summary>
		private static IEnumerator SingleReduce<TOperation, TResult>(TOperation operation, Func<TOperation, Operation<TResult>> reducer)
			where TOperation : Operation
		{
			yield return operation.AsCoroutine();
			
			var reduceOp = reducer(operation);

			if (reduceOp != null) {
				if (reduceOp != operation) {
					yield return reduceOp.AsCoroutine();
				}

				if (reduceOp.Success) {
					yield return reduceOp.Result;
				} else {
					if (reduceOp.Status == OperationStatus.Faulted) {
						throw new AggregateException(reduceOp.Exception);
					} else if (reduceOp.Status == OperationStatus.Canceled) {
						throw new OperationCanceledException();
					}
					
					yield break;
				}
			}
		}

		public static Operation Reduce<TOperation>(this TOperation operation, Func<TOperation, Operation> reducer)
			where TOperation : Operation
		{
			if (operation == null) {
				throw new ArgumentNullException("operation");
			}
			if (reducer == null) {
				throw new ArgumentNullException("reducer");
			}

			return ScriptRunner.Run(SingleReduce(operation, reducer));
		}

		/// <summary>
		/// Works like the generic form, except that success ends with no value, so only a failure
		/// status is carried over.
		/// </summary>
		private static IEnumerator SingleReduce<TOperation>(TOperation operation, Func<TOperation, Operation> reducer)
			where TOperation : Operation
		{
			yield return operation.AsCoroutine();
			
			var reduceOp = reducer(operation);

			if (reduceOp != null) {
				if (reduceOp != operation) {
					yield return reduceOp.AsCoroutine();
				}

				if (reduceOp.Success) {
					yield break;
				} else {
					if (reduceOp.Status == OperationStatus.Faulted) {
						throw new AggregateException(reduceOp.Exception);
					} else if (reduceOp.Status == OperationStatus.Canceled) {
						throw new OperationCanceledException();
					}
					
					yield break;
				}
			}
		}
	}
}
