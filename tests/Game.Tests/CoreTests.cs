using System;
using System.Collections;
using Beltelio;
using Beltelio.Data;
using Beltelio.SemanticEvent;
using Beltelio.SemanticEvent.Runtime;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CoreTests : Play
	{
		static IEnumerator Wait(float seconds, Action<int> step)
		{
			step(1);
			yield return new WaitForSeconds(seconds);
			step(2);
		}

		static IEnumerator Throw()
		{
			yield return null;
			throw new InvalidOperationException("boom");
		}

		[Fact]
		public void OperationRunsOverGameTimeThenContinues()
		{
			int reached = 0, continued = 0;
			var op = ScriptRunner.Run(Wait(1f, s => reached = s)).ContinueWith(o => continued++);
			Assert.Equal(1, reached);
			Run(0.5f);
			Assert.False(op.IsCompleted);
			Run(0.6f);
			Assert.Equal(2, reached);
			Assert.Equal(OperationStatus.RanToCompletion, op.Status);
			Assert.Equal(1, continued);
		}

		[Fact]
		public void OperationFaultsAndCancels()
		{
			var faulted = ScriptRunner.Run(Throw());
			var token = new Beltelio.CancellationToken();
			int reached = 0;
			var canceled = ScriptRunner.Run(Wait(1f, s => reached = s), token);
			token.Cancel();
			Run(2f);
			Assert.Equal(OperationStatus.Faulted, faulted.Status);
			Assert.IsType<InvalidOperationException>(faulted.Exception);
			Assert.True(canceled.IsCanceled);
			Assert.Equal(1, reached);
		}

		class Row : IUnique<int>, IReplaceable<Row>
		{
			public int Id { get; set; }
			public string Name;
			public void Replace(Row other) { Name = other.Name; }
		}

		[Fact]
		public void DataTableIndexesAndReplacesByKey()
		{
			var table = new DataTable<Row>();
			table.Insert(new Row { Id = 1, Name = "a" });
			var first = table.Get(1);
			table.Insert(new Row { Id = 1, Name = "b" });
			table.Insert(new Row { Id = 2, Name = "c" });
			Assert.Equal(2, table.Count);
			Assert.Same(first, table.Get(1L));
			Assert.Equal("b", first.Name);
			table.CreateIndex(typeof(string), r => r.Name);
			Assert.Equal(2, table.Get("c").Id);
			Assert.True(table.DeleteByKey(2));
			Assert.Null(table.Get("c"));
		}
	
		class Handle
		{
			public string Calls = "";
			void ShowPlayers() { Calls += "players;"; }
			void ShowQuizAndTryAnswer(int quiz) { Calls += "quiz " + quiz + ";"; }
		}

		[Fact]
		public void SemanticEventPhrasesBecomeCalls()
		{
			var behaviors = new Compilation("when game start, show players", "show quiz and' try answer when begin answering.").Compile();
			var sites = Array.ConvertAll(behaviors, b => new CallSite(typeof(Handle), b, _ => { }));
			var handle = new Handle();
			foreach (var site in sites)
			{
				site.GetEventDelegate("begin answering", new object[] { 3 })(handle);
				site.GetEventDelegate("game start", new object[0])(handle);
				site.GetEventDelegate("turn start", new object[0])(handle);
			}
			Assert.Equal("players;quiz 3;", handle.Calls);
			Assert.Throws<FormatException>(() => new Compilation("show players").Compile());
		}
	}
}
