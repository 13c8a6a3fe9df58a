// The tests' one helper: a fresh engine for each test (the engine is one static world, so tests run one at a time).
using System;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class Play : IDisposable
	{
		protected Play()
		{
			Engine.Reset();
		}

		protected static void Run(float seconds)
		{
			Engine.Run(seconds);
		}

		protected static void Until(Func<bool> done, float maxSeconds = 30f)
		{
			Assert.True(Engine.RunUntil(done, maxSeconds), "not reached in " + maxSeconds + " s of game time");
		}

		public virtual void Dispose()
		{
			Engine.Reset();
		}
	}
}
