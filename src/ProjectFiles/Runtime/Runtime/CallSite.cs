/*
 * Binds one SemanticBehavior to the methods of a target type and hands out delegates for named
 * events or state transitions. The constructor resolves each action reference to the first
 * instance method, public or non-public, whose name splits into words that are similar one by one
 * to the action's words. Actions that match no method are dropped. GetEventDelegate and
 * GetStateChangeDelegate match incoming names against the behavior's events in the same way and
 * remember each hit or miss per name. They return either a delegate that invokes every resolved
 * method or the caller's default action. Argument arrays come from _parameterPool and are filled
 * using _bitFlags, both shared across calls.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using Beltelio.SemanticEvent;
using Beltelio.SemanticEvent.Runtime;
using Beltelio.SemanticEvent.Syntax;

namespace Beltelio.SemanticEvent.Runtime
{
	class CallSite
	{
		Type _targetType;
		SemanticBehavior _behavior;
		Action<object> _defaultCall;
		List<MethodInfo> _actionMethods;
		/// <summary>
		/// Names already matched: event keys are "$" plus the event string, and transition keys
		/// look like "$from-&gt;$to".
		/// </summary>
		HashSet<string> _invokedEvents = new HashSet<string>();
		/// <summary>
		/// Names that matched nothing; this set is consulted only when the name is not already in
		/// _invokedEvents.
		/// </summary>
		HashSet<string> _failedEvents = new HashSet<string>();
		/// <summary>
		/// Marks arguments already assigned during one SelectParameters call, one flag per index of
		/// the parameters array (65535 flags).
		/// </summary>
		BitArray _bitFlags = new BitArray(ushort.MaxValue);
		ParameterPool _parameterPool;

		public CallSite(Type type, SemanticBehavior behavior, Action<object> defaultCall)
		{
			_targetType = type;
			_behavior = behavior;
			_defaultCall = defaultCall;

			var cacheList = new List<string>();

			var targetMethods = type.GetMethods(
				BindingFlags.Public | BindingFlags.NonPublic |
				BindingFlags.Instance);

			_actionMethods = _behavior.Actions.Select(
				actionRef => new { reference = actionRef, method = targetMethods.FirstOrDefault(m => this.IsActionMatch(actionRef, m.Name, cacheList)) })
				.Where(a => a.method != null)
				.Select(a => a.method)
				.ToList();
			_parameterPool = new ParameterPool(_actionMethods);
		}

		/// <summary>
		/// Event and state strings may list alternatives separated by "|".
		/// </summary>
		static readonly char[] _sSeparator = "|".ToCharArray();

		bool IsActionMatch(ActionReference actionRef, string name, List<string> cacheList)
		{
			// Each word of the reference is split again, so a single word "OnClick" still yields
			// "On" and "Click".
			var words = actionRef.Words.SelectMany(s => SplitStringForMatch(s, cacheList)).ToList();
			return AreWordsMatch(name, cacheList, words);
		}

		bool AreWordsMatch(string name, IList<string> cacheList, IList<string> words)
		{
			// The two word lists must have the same count, and each pair must pass
			// StringHelper.IsSimilarTo.
			var subWords = this.SplitStringForMatch(name, cacheList);
			if (subWords.Length != words.Count)
			{
				return false;
			}
			for (int i = 0; i < subWords.Length; i++)
			{
				if (!StringHelper.IsSimilarTo(subWords[i], words[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Splits a name into words at case and character-class changes, using cacheList as scratch
		/// space. Examples: "OnClick" gives On, Click; "HTTPServer" gives HTTP, Server; "on_click"
		/// gives on, click; "Step2" gives Step, 2.
		/// </summary>
		string[] SplitStringForMatch(string name, IList<string> cacheList)
		{
			#region Acquire words

			// A one-character name is its own single word.
			if (name.Length == 1)
			{
				return new string[] { name };
			}

			int startIndex = 0;
			var prevState = new { low = char.IsLower(name, 0), up = char.IsUpper(name, 0), let = char.IsLetter(name, 0), alnum = char.IsLetterOrDigit(name, 0) };
			for (int index = 1; index < name.Length; ++index)
			{
				var state = new { low = char.IsLower(name, index), up = char.IsUpper(name, index), let = char.IsLetter(name, index), alnum = char.IsLetterOrDigit(name, index) };

				// A word ends when lower case is followed by non-lower case, when a letter or
				// digit is followed by anything else, when letter turns to digit or digit to
				// letter, or at the last capital of an acronym that is followed by a capitalised
				// word.
				if (
					(prevState.low && !state.low) ||
					(prevState.alnum && !state.alnum) ||
					(prevState.let != state.let && prevState.alnum) ||
					(prevState.up && state.up && index + 1 < name.Length && char.IsLower(name, index + 1))
					)
				{
					cacheList.Add(name.Substring(startIndex, index - startIndex));
					// When the split falls on a separator such as '_', the next word starts after
					// it.
					startIndex = state.alnum ? index : index + 1;
				}

				// The last word is added when the final character is reached, provided the
				// character before it is a letter or digit.
				if (index == name.Length - 1)
				{
					if (startIndex <= index && prevState.alnum)
					{
						cacheList.Add(name.Substring(startIndex, index - startIndex + 1));
					}
				}

				prevState = state;
			}

			#endregion

			// The words are copied out and the shared list is cleared, so callers can reuse one
			// list across many splits.
			var words = cacheList.ToArray();
			cacheList.Clear();
			return words;
		}

		internal Action<object> GetEventDelegate(string @event, object[] parameters)
		{
			// With no resolved methods there is nothing to run, so matching is skipped.
			if (_actionMethods.Count == 0)
			{
				return _defaultCall;
			}

			bool isMatched = _invokedEvents.Contains("$" + @event);
			bool isFailed = !isMatched && _failedEvents.Contains(@event);

			if (!isMatched && !isFailed)
			{
				// For example, "Open | Start" gives "Open " and " Start", which are trimmed before
				// matching; a match on either one is enough.
				var targetEvents = @event.Split(_sSeparator, StringSplitOptions.RemoveEmptyEntries);
				var cacheList = new List<string>();

				foreach (var evt in _behavior.Events)
				{
					var words = evt.MainPhrase.Words.SelectMany(w => SplitStringForMatch(w, cacheList)).ToList();
					// Only EventReference events apply here; Leave and Enter events are matched in
					// GetStateChangeDelegate.
					if (evt.Type == StatementType.EventReference)
					{
						foreach (var targetEvent in targetEvents)
						{
							if (AreWordsMatch(targetEvent.Trim(), cacheList, words))
							{
								isMatched = true;
								_invokedEvents.Add("$" + @event);
								break;
							}
						}
						if (isMatched) break;
					}
				}
			}

			if (isMatched)
			{
				// The delegate captures this call's parameters array.
				return obj =>
				{
					this.Call(obj, parameters);
				};
			}
			else
			{
				// The miss is recorded so the next request with the same name returns the default
				// without matching.
				_failedEvents.Add(@event);
				return _defaultCall;
			}
		}

		internal Action<object> GetStateChangeDelegate(string currentState, string fromState, string toState, object[] parameters)
		{
			if (_actionMethods.Count == 0)
			{
				return _defaultCall;
			}

			// For example, from "Idle" to "Run" gives the key "$Idle->$Run".
			var targetEventName = string.Format("${0}->${1}", fromState, toState);
			bool isMatched = _invokedEvents.Contains(targetEventName);
			bool isFailed = !isMatched && _failedEvents.Contains(targetEventName);

			if (!isMatched && !isFailed)
			{
				var srcStates = fromState.Split(_sSeparator, StringSplitOptions.RemoveEmptyEntries);
				var dstStates = toState.Split(_sSeparator, StringSplitOptions.RemoveEmptyEntries);
				var cacheList = new List<string>();

				foreach (var evt in _behavior.Events)
				{
					var words = evt.MainPhrase.Words.SelectMany(w => SplitStringForMatch(w, cacheList)).ToList();
					IList<string> words2 = null;
					if (evt.SubPhrase != null)
					{
						words2 = evt.SubPhrase.Words.SelectMany(w => SplitStringForMatch(w, cacheList)).ToList();
					}
					// For Leave, the main phrase must match a source state, and the sub phrase, if
					// present, must match a destination state.
					if (evt.Type == StatementType.Leave)
					{
						foreach (var srcState in srcStates)
						{
							if (AreWordsMatch(srcState, cacheList, words))
							{
								if (words2 == null)
								{
									isMatched = true;
								}
								else
								{
									foreach (var dstState in dstStates)
									{
										if (AreWordsMatch(dstState, cacheList, words2))
										{
											isMatched = true;
											break;
										}
									}
								}
								if (isMatched)
								{
									_invokedEvents.Add(targetEventName);
									break;
								}
							}
						}
					}
					else if (evt.Type == StatementType.Enter)
					{
						foreach (var dstState in dstStates)
						{
							if (AreWordsMatch(dstState, cacheList, words))
							{
								if (words2 == null)
								{
									isMatched = true;
								}
								else
								{
									foreach (var srcState in srcStates)
									{
										if (AreWordsMatch(srcState, cacheList, words2))
										{
											isMatched = true;
											break;
										}
									}
								}
								if (isMatched)
								{
									_invokedEvents.Add(targetEventName);
									break;
								}
							}
						}
					}
					if (isMatched) break;
				}
			}

			if (isMatched)
			{
				return obj =>
				{
					this.Call(obj, parameters);
				};
			}
			else
			{
				_failedEvents.Add(targetEventName);
				return _defaultCall;
			}
		}

		void Call(object target, object[] parameters)
		{
			foreach (MethodInfo method in _actionMethods)
			{
				if (method.IsStatic)
				{
					target = null;
				}
				if (method.IsConstructor)
				{
					return;
				}

				var parms = this.SelectParameters(method, parameters);

				try
				{
					var result = method.Invoke(target, parms);
					// A method that returns an IEnumerator has that enumerator passed to
					// ScriptRunner.Run.
					if (result is IEnumerator)
					{
						ScriptRunner.Run((IEnumerator)result);
					}
				}
				finally
				{
					// The argument array goes back to the pool even when Invoke throws.
					_parameterPool.FreeParameterArray(parms);
				}
			}
		}

		/// <summary>
		/// メソッドとパラメータが似ているパラメータを選択する
		/// </summary>
		/// <param name="method">対象メソッド</param>
		/// <param name="parameters">利用できるパラメータリスト</param>
		/// <returns>メソッドに与えられる配列</returns>
		object[] SelectParameters(MethodInfo method, object[] parameters)
		{
			// Each method parameter takes the first unused argument whose runtime type is
			// assignable to it, and null arguments are never chosen. For example, with arguments
			// ("a", 3), a method (int x, object o) gets x=3 and o="a".
			var methodParams = method.GetParameters();
			if (methodParams.Length == 0)
			{
				// Invoke accepts a null argument array for a method that takes no parameters.
				return null;
			}
			else
			{
				var parms = _parameterPool.GetParameterArray(methodParams.Length);
				for (int i = 0; i < methodParams.Length; ++i)
				{
					var param = methodParams[i];
					var type = param.ParameterType;
					for (int j = 0; j < parameters.Length; ++j)
					{
						if (_bitFlags[j])
						{
							continue;
						}
						var obj = parameters[j];
						if (obj != null)
						{
							var t = obj.GetType();
							if (type.IsAssignableFrom(t))
							{
								parms[i] = obj;
								_bitFlags[j] = true;
								break;
							}
						}
					}
				}
				// The flags are cleared so the next call starts with every argument available.
				_bitFlags.SetAll(false);
				return parms;
			}
		}
	}
}
