using System;

namespace FENRIREX
{
	[Serializable]
	public class TSPlayableAudioObjectDefinition : TSPlayableObjectDefinition
	{
		/// <summary>
		/// The sound's name, played and stopped through FENRIREXSettings.
		/// </summary>
		public string audioName;

		internal override void UpdateName(int index)
		{
			if (!string.IsNullOrEmpty(this.audioName))
			{
				// A sound "Click" at index 1 gives "Click (1)".
				this.dynamicName	= string.Format("{0} ({1})", this.audioName, index);
			}
			else
			{
				base.UpdateName(index);
			}
		}
	}
}
