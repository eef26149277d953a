// Stand-in for Opencoding.CommandHandlerSystem.CommandHandlerAttribute: marks a console command by Name.
using System;

namespace Opencoding.CommandHandlerSystem
{
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandHandlerAttribute : Attribute
	{
		public string Name { get; set; }
	}
}
