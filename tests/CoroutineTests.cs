/*
 * Drives the coroutine helpers directly. The test steps SyncCoroutine.WaitForAll by hand with
 * MoveNext while it flips the run states of two created coroutines. CoroutineUtil.DelayCall runs
 * on a bare MonoBehaviour while Engine.RunFrame is pumped.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The coroutine helpers the menus and sounds wait with.</summary>
public class CoroutineTests
{
	[Fact]
	public void WaitForAllEndsOnlyWhenEveryCoroutineHasStopped()
	{
		var sync = new SyncCoroutine();
		var states = new[] { sync.Create(), sync.Create() }.Select(c => c.State).ToArray();
		foreach (var state in states) state.RunState = CoroutineRunState.Running;
		bool called = false;
		var wait = sync.WaitForAll(() => called = true);

		// Stopping the second coroutine first shows that one stopped coroutine is not enough,
		// whichever one it is.
		states[1].RunState = CoroutineRunState.Stoped;
		Assert.True(wait.MoveNext());
		Assert.False(called);
		states[0].RunState = CoroutineRunState.Stoped;
		Assert.False(wait.MoveNext());
		Assert.True(called);
	}

	[Fact]
	public void DelayCallWaitsTheGivenTime()
	{
		var go = new GameObject("Delay");
		try
		{
			bool called = false;
			CoroutineUtil.DelayCall(go.AddComponent<MonoBehaviour>(), () => called = true, 1f);
			for (int i = 0; i < 15; i++) Engine.RunFrame();
			Assert.False(called);
			for (int i = 0; i < 20; i++) Engine.RunFrame();
			Assert.True(called);
		}
		finally { Object.DestroyImmediate(go); }
	}
}
