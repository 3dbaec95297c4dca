/*
 * Provides one service registry per hierarchy. GetSceneRoot walks to the topmost transform and
 * returns its SceneRoot, adding one if it is absent. Start waits one frame, then broadcasts
 * StartScene to the whole hierarchy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneRoot : MonoBehaviour {

	/// <summary>
	/// At most one live service per interface type. A null entry counts as free and is replaced.
	/// </summary>
	private Dictionary<System.Type, ILogic> m_services = new Dictionary<System.Type, ILogic>();

	void Start () {
		StartCoroutine (DelayStartScene ());
	}

	public static SceneRoot GetSceneRoot(Transform caller) {
		Transform trans = caller;
		while (trans.parent != null) {
			trans = trans.parent;
		}
		SceneRoot res = trans.GetComponent<SceneRoot> ();
		if (res == null) {
			res = trans.gameObject.AddComponent<SceneRoot> ();
		}
		return res;
	}

	/// <summary>
	/// The key is T, not Obj's runtime type, and the cast throws if Obj is not an ILogic.
	/// </summary>
	public void RegisterService<T> (object Obj) where T:ILogic {
		System.Type key = typeof(T);
		ILogic existing = null;
		if (m_services.TryGetValue (key, out existing) && existing != null) {
			throw new System.Exception("Type " + key.ToString() + " already registerd");
		}
		m_services[key] = (ILogic)Obj;
	}

	public T GetService<T>() {
		System.Type key = typeof(T);
		ILogic service = null;
		if (m_services.TryGetValue (key, out service) && service != null) {
			// The cast goes through object because T has no ILogic constraint; it throws if the
			// stored service is not a T.
			return (T)(object)service;
		}
		throw new System.Exception("No service registerd for type " + key.ToString());
	}

	private IEnumerator DelayStartScene() {
		yield return null;
		BroadcastMessage ("StartScene", SendMessageOptions.DontRequireReceiver);
	}
}
