using UnityEngine;

/// <summary>
/// Default values are the first members, Stoped and None.
/// </summary>
public enum CoroutineRunState { Stoped, Running }
public enum CoroutineCommandState { None, Cancel, Request = None } // Request: the state a new coroutine starts in
