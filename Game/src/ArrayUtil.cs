/*
 * Compares two arrays element by element with IEquatable; two nulls count as equal, while one null
 * or differing lengths count as unequal.
 */
using System;

public static class ArrayUtil {
	public static bool ElementWiseEqual<T>(T[] lhs, T[] rhs) where T: IEquatable<T>
	{
		if( lhs == null && rhs == null )
		{
			return true;
		}

		if( lhs == null || rhs == null )
		{
			return false;
		}

		if( lhs.Length != rhs.Length )
		{
			return false;
		}

		for( int i =0; i<lhs.Length; i ++)
		{
			if( !lhs[i].Equals( rhs[i] ))
			{
				return false;
			}
		}

		return true;
	}
}
