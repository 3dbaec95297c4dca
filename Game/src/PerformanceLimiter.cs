/*
 * In debug builds, blocks the main thread for m_sleepTime milliseconds once per frame, throttling
 * the frame rate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class PerformanceLimiter : MonoBehaviour {
	[SerializeField] private int m_sleepTime = 1000;
	
	IEnumerator Limit() {
		while (true) {
			Thread.Sleep(m_sleepTime);
			yield return null;
		}
	}
	
	void Start () {
		if (Debug.isDebugBuild) {
			StartCoroutine(Limit());
		}
	}
}
