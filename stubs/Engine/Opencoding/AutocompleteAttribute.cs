// Stand-in for Opencoding.CommandHandlerSystem.AutocompleteAttribute: names a static method that lists a parameter's candidates.
using System;

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Parameter)]
	public class AutocompleteAttribute : Attribute
	{
		public readonly Type Type;
		public readonly string MethodName;

		public AutocompleteAttribute(Type type, string methodName)
		{
			Type = type;
			MethodName = methodName;
		}
	}
}
