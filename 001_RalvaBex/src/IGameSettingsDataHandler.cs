using System;
using System.Collections.Generic;

/// <summary>
/// Applies a GameSettingObject after the user confirms the selection.
/// </summary>
public interface IGameSettingsDataHandler
{
	void OnPreviewSettings(List<GameSettingObject> changedSettings);

	void OnApplySettings(List<GameSettingObject> changedSettings);

	/// <summary>
	/// Replies through the response callback instead of a return value.
	/// </summary>
	void OnRequestSettingsEvent(Action<List<GameSettingObject>> response);
}
