// Stand-in for Opencoding.CommandHandlerSystem.AutocompleteAttribute: a marker only, as the console offers no completion.
using System;

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Parameter)]
	public class AutocompleteAttribute : Attribute
	{
		public AutocompleteAttribute(Type type, string methodName) { }
	}
}
