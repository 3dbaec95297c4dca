using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

/**
 * Coroutine helper
 */
public class CoroutineState
{
	public CoroutineState()
	{
	}
	
	public CoroutineCommandState CommandState {
		get; set;
	}
	
	
	public CoroutineRunState RunState {
		get; set;
	}
}

/**
 * A wapper class for coroutine
 */
public class StatefullCoroutine
{

	public StatefullCoroutine()
	{
		State = new CoroutineState();
	}

	public CoroutineState State { get ; set;}

	/// <summary>
	/// Only starts the coroutine. RunState is never set here, so the coroutine must update State
	/// itself.
	/// </summary>
	public void Start(MonoBehaviour context, IEnumerator coroutine)
	{
		context.StartCoroutine(coroutine);
	}
	
	/// <summary>
	/// Waits until no coroutine reports RunState Running any more. A null or empty list ends at
	/// once and the callback never runs.
	/// </summary>
	public static IEnumerator WaitForAll(IList<StatefullCoroutine> coroutines, Action callBack = null)
	{
		if( coroutines == null || coroutines.Count <= 0 )
		{
			yield break;
		}
		
		bool todo = true;
		while( todo )
		{
			todo = false;
			foreach( StatefullCoroutine sc in coroutines )
			{
				if( sc.State.RunState == CoroutineRunState.Running )
				{
					todo = true;
				}
			}
			
			if( todo )
			{
				yield return null;
			}
		}
		
		if( callBack != null )
		{
			callBack();
		}
	}


}

/**
 * A Statefull coroutine maker
 */ 
public class SyncCoroutine
{
	private List<StatefullCoroutine> m_coroutines = new List<StatefullCoroutine>();
	
	/// <summary>
	/// Every created coroutine is kept for WaitForAll; the list is never cleared.
	/// </summary>
	public StatefullCoroutine Create()
	{
		StatefullCoroutine ret = new StatefullCoroutine();
		m_coroutines.Add( ret );
		return ret;
	}

	public IEnumerator WaitForAll(Action callBack = null)
	{
		return StatefullCoroutine.WaitForAll (m_coroutines, callBack);
	}
}


/**
 * Misc coroutine utilities
 */
public class CoroutineUtil
{
	private CoroutineUtil()
	{
	}

	private static CoroutineUtil instance = new CoroutineUtil();

	public static void DelayCall(MonoBehaviour context, Action callback, float time)
	{
		DebugUtil.Log("DelayCall:Instance calldown");
		instance.DelayCallInstance(context, callback, time);
	}

	private void DelayCallInstance(MonoBehaviour context, Action callback, float time)
	{
		DebugUtil.Log("DelayCall:start");
		context.StartCoroutine(DelayCallCoroutine(callback, time));
	}
	
	/// <summary>
	/// The callback runs time seconds after the call.
	/// </summary>
	private IEnumerator DelayCallCoroutine(Action callback, float time)
	{
		DebugUtil.Log("DelayCallCoroutine:time:" + time);
		yield return new WaitForSeconds(time);
		
		DebugUtil.Log("DelayCallCoroutine:callback");
		callback();
	}
}
