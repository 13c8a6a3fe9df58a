using System.Collections.Generic;
using System.Reflection;

namespace Beltelio.SemanticEvent.Runtime
{
	/// <summary>
	/// Reuses the argument arrays of the action methods of a call site, one free list per length.
	/// </summary>
	class ParameterPool
	{
		readonly Dictionary<int, Stack<object[]>> _free = new Dictionary<int, Stack<object[]>>();

		public ParameterPool(List<MethodInfo> methods)
		{
			foreach (var method in methods)
			{
				int length = method.GetParameters().Length;
				if (length > 0 && !_free.ContainsKey(length))
				{
					_free.Add(length, new Stack<object[]>());
				}
			}
		}

		public object[] GetParameterArray(int length)
		{
			Stack<object[]> stack;
			if (_free.TryGetValue(length, out stack) && stack.Count > 0)
			{
				return stack.Pop();
			}
			return new object[length];
		}

		public void FreeParameterArray(object[] parameters)
		{
			if (parameters == null)
			{
				return;
			}
			System.Array.Clear(parameters, 0, parameters.Length);
			Stack<object[]> stack;
			if (!_free.TryGetValue(parameters.Length, out stack))
			{
				_free[parameters.Length] = stack = new Stack<object[]>();
			}
			stack.Push(parameters);
		}
	}
}
