/*
 * Registers this type's static console command handlers on Awake and removes them on OnDestroy.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;


public class ConsoleCommandsMenu : MonoBehaviour
{

	void Awake()
	{
		CommandHandlers.RegisterCommandHandlers(typeof(ConsoleCommandsMenu));
	}

	private void OnDestroy()
	{
		CommandHandlers.UnregisterCommandHandlers(typeof(ConsoleCommandsMenu));
	}
}
