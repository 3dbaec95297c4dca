/*
 * Walks up the transform hierarchy to find the nearest component of type T, starting at the parent
 * by default or at the object itself when checkSelf is set, and returns null if no ancestor has
 * one.
 */
using UnityEngine;

public static class ComponeentUtility {

	public static T GetComponentInParrent<T>(this GameObject obj,bool checkSelf = false) where T : Component
	{
		if( !checkSelf )
		{
			Transform t  = obj.transform;
			if( t.parent != null )
			{
				obj = t.parent.gameObject;
			}else
			{
				return null;
			}
		}

		T result = obj.GetComponent<T>();
		while( result == null )
		{
			Transform pt = obj.transform.parent;
			if( pt == null )
			{
				return null;
			}
			result = pt.GetComponent<T>();
			obj = pt.gameObject;
		}

		return result;
	}

	public static T GetComponentInParrent<T>(this MonoBehaviour comp) where T : Component
	{
		return comp.gameObject.GetComponentInParrent<T>();
	}
}
