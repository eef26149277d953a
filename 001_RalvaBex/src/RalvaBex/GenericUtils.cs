namespace RalvaBex
{
	// Utility functions that have no UnityEngine deps
	public static class GenericUtils
	{
		// In-place swap
		public static void Swap<T>(ref T lhs, ref T rhs){
			T temp = lhs;
			lhs = rhs;
			rhs = temp;
		}
		
		// Subsets allocate a new array
		public static T[] Subset<T>(T[] source, System.Collections.Generic.ICollection<int> subset){
			// An empty source comes back as the same instance, not a new array.
			if(source.Length == 0)
				return source;
			T[] result = new T[subset.Count];
			int j = 0;
			// Output order follows the collection's enumeration order.
			foreach(var i in subset){
				result[j++] = source[i];
			}
			return result;
		}

	}

}
