// Stand-in helper (no engine counterpart): a dictionary that an Instantiate copy, being a field-by-field
// clone, gets its own copy of on first use instead of sharing its original's.
using System.Collections.Generic;

namespace UnityEngine
{
	internal struct OwnDictionary<K, V>
	{
		Dictionary<K, V> d;
		int owner;

		public Dictionary<K, V> Of(Object o)
		{
			if (d == null || owner != o.GetInstanceID())
			{
				d = d == null ? new Dictionary<K, V>() : new Dictionary<K, V>(d);
				owner = o.GetInstanceID();
			}
			return d;
		}
	}
}
