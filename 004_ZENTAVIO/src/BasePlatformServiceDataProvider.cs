using UnityEngine;
using System.Collections;
namespace ZENTAVIO
{
	/// <summary>
	/// Base data provider for loading and saving.
	/// </summary>
	public abstract class BasePlatformServiceDataProvider
	{
		/// <summary>
		/// Listing messages that you can check after trying to save or load data.
		/// </summary>
		public enum DataProviderMessage
		{
			NoError,
			SaveNotEnoughFreeSpace,
			SaveError,
			LoadingError,
			LoadingNoFileFound
		}


		/// <summary>
		/// Nothing in this base class ever changes these two fields from NoError. A subclass that
		/// wants failures reported through IsNoSaveDataError or IsNoLoadingDataError must set them
		/// itself.
		/// </summary>
		protected DataProviderMessage latestSaveMessage=DataProviderMessage.NoError;
		protected  DataProviderMessage latestLoadingMessage=DataProviderMessage.NoError;

		/// <summary>
		/// Load data for this player async.
		/// </summary>
		/// <param name="playerIdentifier">Player identifier.</param>
		/// <param name="onFinished">Callback on finished loading.</param>
		public Coroutine GetDataAsync(string playerIdentifier, System.Action<PlatformServiceData> onFinished)
		{
			// forceReload is false here, so a provider with a cache may return data it already
			// holds instead of reading it again.
			return GetDataAsync(playerIdentifier,onFinished,false);
		}

		/// <summary>
		/// Load data for this player async.
		/// </summary>
		/// <param name="playerIdentifier">Player identifier.</param>
		/// <param name="onFinished">Callback on finished loading.</param>
		/// <param name="forceReload">If set to <c>true</c>, force reloading the data from disk or remote resources.</param>
		public Coroutine GetDataAsync(string playerIdentifier, System.Action<PlatformServiceData> onFinished,bool forceReload)
		{
			// The routine runs on PSI's coroutine host. A caller can yield on the returned
			// Coroutine to wait until onFinished has run.
			return PSI.StartCoroutinePSI(GetDataAsyncRoutine(playerIdentifier,onFinished,forceReload));
		}
		/// <summary>
		/// The default reports "no data" by passing null, in the same frame. It calls onFinished
		/// without a null check, so callers must supply one.
		/// </summary>
		protected virtual IEnumerator GetDataAsyncRoutine (string playerIdentifier, System.Action<PlatformServiceData> onFinished, bool forceReload)
		{
			onFinished(null);
			yield break;
		}
		/// <summary>
		/// Save data for this player async.
		/// </summary>
		/// <param name="playerIdentifier">Player identifier.</param>
		/// <param name="onFinishedSaving">Callback on finished saving.</param>
		public Coroutine SaveDataAsync(string playerIdentifier, System.Action<bool> onFinishedSaving)
		{
			return PSI.StartCoroutinePSI(SaveDataAsyncRoutine(playerIdentifier,onFinishedSaving));
		}
	
		/// <summary>
		/// The default saves nothing and reports false.
		/// </summary>
		protected virtual IEnumerator SaveDataAsyncRoutine (string playerIdentifier, System.Action<bool> onFinishedSaving)
		{
			onFinishedSaving(false);
			yield break;
		}

		/// <summary>
		/// Clear the data of the player with playerIdentifier.
		/// </summary>
		/// <param name="playerIdentifier">Player identifier.</param>
		/// <param name="callback">Callback.</param>
		public Coroutine DeleteDataAsync(string playerIdentifier, System.Action<bool> callback)
		{
			return PSI.StartCoroutinePSI(DeleteDataAsyncRoutine(playerIdentifier,callback));
		}

		/// <summary>
		/// The default has nothing to remove and reports true.
		/// </summary>
		protected virtual IEnumerator DeleteDataAsyncRoutine (string playerIdentifier, System.Action<bool> callback)
		{
			callback(true);
			yield break;
		}


		/// <summary>
		/// Check if there was any error the last time Save was called. If this returns true it means there was no error during save. 
		/// </summary>
		/// <value><c>true</c> if this instance is no save data error; otherwise, <c>false</c>.</value>
		public bool IsNoSaveDataError
		{
			get
			{
				return latestSaveMessage==DataProviderMessage.NoError;
			}
		}

		/// <summary>
		/// Gets the save data message to see if there was any error the last time Save was called.
		/// </summary>
		public DataProviderMessage GetSaveDataError(){
			return latestSaveMessage;
		}

		/// <summary>
		/// Check if there was any error the last time GetDataAymc was called. If this returns true it means the data was successfully gotten. 
		/// </summary>
		/// <value><c>true</c> if this instance is no loading data error; otherwise, <c>false</c>.</value>
		public bool IsNoLoadingDataError
		{
			get
			{
				return latestLoadingMessage==DataProviderMessage.NoError;
			}
		}

		/// <summary>
		/// Gets the loading data message to see if there was any error the last time GetDataAymc was called.
		/// </summary>
		public DataProviderMessage GetLoadingDataError(){
			return latestLoadingMessage;
		}

	}
}
