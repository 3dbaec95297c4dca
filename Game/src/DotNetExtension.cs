/*
 * Extension helpers for copying a stack with the same top-to-bottom order and for copying array
 * elements one by one between given start indices.
 */
using System.Collections.Generic;

public static class DotNetExtension {

	public static Stack<T> Clone<T>(this Stack<T> stack)
	{
		T[] array = stack.ToArray();
		int length = array.Length;
		Stack<T> ret = new Stack<T>(array.Length);
		for( int i =0; i<length; i ++ )
		{
			// ToArray lists the top first, so pushing in reverse restores the order. A stack
			// pushed 1,2,3 gives [3,2,1], which is pushed back as 1,2,3.
			ret.Push( array[length-i-1] );
		}

		return ret;
	}

	public static void ArrayCopy<T>(T[] source, int sourceStartIndex,
		T[] dest,int destStartIndex, int count )
	{
		for( int i=0; i<count; i ++)
		{
			dest[i+destStartIndex] = source[i+sourceStartIndex];
		}
	}
}
