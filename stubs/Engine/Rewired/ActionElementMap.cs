// Stand-in for Rewired.ActionElementMap: the key bound to an action (the stand-in has no bindings, so none is ever returned).
using UnityEngine;

namespace Rewired
{
	public class ActionElementMap
	{
		public KeyCode keyCode { get; private set; }
	}
}
