/*
 * Handles the scene group loader's load-save event. When the target template's active scene is
 * GameScene, it loads the save slot into the cache before letting the switch continue. Other
 * templates continue at once. If loading fails, it returns to the main menu, rechecks the save
 * files and never calls the callback.
 */
using System.Collections;
using UnityEngine;

public class WorldInitializationManager : MonoBehaviour
{
	const string C_sceneInitializerIdentifier = "WorldInitializationManager";

	private void Awake()
	{
		SceneGroupLoader.SwitchRaiseLoadSaveEvent += SceneGroupLoader_SwitchRaiseLoadSaveEvent;
	}

	private void OnDestroy()
	{
		SceneGroupLoader.SwitchRaiseLoadSaveEvent -= SceneGroupLoader_SwitchRaiseLoadSaveEvent;
	}

	private void SceneGroupLoader_SwitchRaiseLoadSaveEvent(SceneGroupTemplate toTemplate, System.Action callback)
	{
		if (toTemplate.ActiveScene == "GameScene")
			StartCoroutine(LoadSaveSlotRoutine(callback));
		else
			callback();
	}

	private IEnumerator LoadSaveSlotRoutine(System.Action callback)
	{
		bool isLoadingDataSlot = true;
		bool isLoadingSuccess = false;
		SaveGameDataManager.Instance.LoadDataSlotInToCache((success) =>
		{
			isLoadingDataSlot = false;
			isLoadingSuccess = success;
		});

		// The completion lambda clears this flag, so the loop polls each frame until the slot load
		// reports back.
		while (isLoadingDataSlot)
			yield return null;

		if (!isLoadingSuccess)
		{
			TSSceneManager.SwitchToTemplate(RFSSceneUtil.Instance.MainMenu, RFSSceneUtil.Instance.MainMenu);
			yield return SaveFileInformationManager.Instance.CheckCurrentDataFilesExists();
		}
		else
			callback();
	}
}
