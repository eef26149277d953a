using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
namespace ZENTAVIO
{

	/// <summary>
	/// Default data providers, handles saving and loading from the user device. Works on every platform.
	/// </summary>
	public class FilePlatformServiceDataProvider : BasePlatformServiceDataProvider
	{
		/// <summary>
		/// Holds one PlatformServiceData per player identifier. Loading fills it, and saving only
		/// writes identifiers that are present here.
		/// </summary>
		private Dictionary<string,PlatformServiceData> cachedData=new Dictionary<string, PlatformServiceData>();

		protected override IEnumerator GetDataAsyncRoutine (string playerIdentifier, System.Action<PlatformServiceData> onFinished, bool forceReload=false)
		{
			string pathFile = DataPath(playerIdentifier);

			PlatformServiceData data=null;

			// Disk is read when the player is not cached or forceReload is set. Otherwise the
			// cached instance is returned, so every caller shares and edits the same object.
			if(!cachedData.ContainsKey(playerIdentifier)|forceReload)
			{
				try {
				
					// With no file, a blank record is created with only the profile identifier
					// set. It is cached so that a later save creates the file.
					if (File.Exists(pathFile) ==false) {
						data=new PlatformServiceData(playerIdentifier);
						//Add this new data to the cache.
						cachedData[playerIdentifier]=data;
						
						if (onFinished!=null)
							onFinished(data);
						yield break;
					}

					//first, convert the file to a byte array and decrypt it
					byte[] bytes = File.ReadAllBytes (pathFile);

					// Must use the same DataKey and the same key derivation as Encrypt, or the
					// decoded text will not parse.
					byte[] bytesDecoded = Decrypt(bytes,DataKey);
					
					//now, convert byte array into the object and cache it

					string dataDecoded=System.Text.Encoding.UTF8.GetString(bytesDecoded);
					data = JsonUtility.FromJson<PlatformServiceData> (dataDecoded);

					// Falls back to a blank record, so this routine never hands null to
					// onFinished.
					if (data==null)
						data=new PlatformServiceData(playerIdentifier);

					cachedData[playerIdentifier]=data;

				}  catch (System.Exception ex) {
					// Any read, decrypt or parse failure is logged and replaced by a cached blank
					// record. A following save then overwrites the unreadable file with that blank
					// data.
					ZENTAVIO.PSIDebug.LogException (ex);
				
					data=new PlatformServiceData(playerIdentifier);
					cachedData[playerIdentifier]=data;
				}
			}
			else{
				data=cachedData[playerIdentifier];
			}

			if (onFinished != null)
				onFinished(data);

			yield break;
		}

		protected override IEnumerator SaveDataAsyncRoutine (string playerIdentifier, System.Action<bool> onFinishedSaving)
		{
			// Nothing was loaded for this player, so there is nothing to write. Reports true
			// without touching disk.
			if (!cachedData.ContainsKey (playerIdentifier)) {
				if (onFinishedSaving != null)
					onFinishedSaving (true);
				yield break;
			}
			try {
				var data=cachedData[playerIdentifier];
				
				//convert the data to JSON, the JSON to a byte array, and then encrypt that
				string jsonD = JsonUtility.ToJson (data);
				
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes (jsonD);
				
				byte[] encryptedJson = Encrypt (bytes, DataKey);
				// Replaces the whole file, or creates it.
				File.WriteAllBytes (DataPath(playerIdentifier), encryptedJson);
				if (onFinishedSaving != null)
					onFinishedSaving (true);
			} catch (System.Exception ex) {
				ZENTAVIO.PSIDebug.LogException (ex);
				if(onFinishedSaving!=null)
					onFinishedSaving(false);
			}

			yield break;
			
		}



		/// <summary>
		/// Gets all the player IDs from the file names in the save folder.
		/// </summary>
		/// <returns>The player indentifiers from file names.</returns>
		internal virtual string[] GetPlayerIndentifiersFromFileNames(){
			List<string> pids=new List<string>();

			//Get files with the format: gamedata_{0}.dat
			string[] fileNames=Directory.GetFiles(Application.persistentDataPath);

			foreach(string fileName in fileNames){

				var fi=Path.GetFileName(fileName);
				// Both parts are matched anywhere in the name, and the identifier is what remains
				// after removing them, e.g. "gamedata_p1.dat" -> "p1". This must stay in step with
				// the format in DataPath.
				if( fi.Contains("gamedata_") && fi.Contains(".dat")){

					fi=fi.Replace("gamedata_","");
					fi=fi.Replace(".dat","");
					pids.Add (fi);
				}

			}
			return pids.ToArray ();
			

		}

		/// <summary>
		/// Returns the name of the file of the player identifier.
		/// </summary>
		/// <param name="playerIdentifier"></param>
		/// <returns></returns>
		private string DataPath(string playerIdentifier){
			// The identifier is placed into the file name as given, e.g. "p1" ->
			// ".../gamedata_p1.dat".
			return string.Format("{0}/gamedata_{1}.dat", Application.persistentDataPath,playerIdentifier);
		}

		private string DataKey{
			get{
				return "YOUR_DATA_KEY";
			}
		}
		

		#region encryption
		private static byte[] Salt {
			get {
				return new byte [8] {
					0,
					0,
					0,
					0,
					0,
					0,
					0,
					0
				};
			}
		}
		public static byte[] Encrypt(byte[] bytes, string passPhrase)
		{
			var saltStringBytes = Salt;
			
			// Derives 16 key bytes and then 8 IV bytes (RC2's 64-bit block) from the same derive
			// stream. Decrypt must repeat exactly this sequence and iteration count.
			var keyBytes = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, 1000);
			var key = keyBytes.GetBytes(16);
			var iv = keyBytes.GetBytes(8);
			var symmetricKey = new RC2CryptoServiceProvider(); //This one is chosen to qvoid the encrypted save file being too long.
			
			symmetricKey.Key = key;
			symmetricKey.IV = iv;
			var stream = new MemoryStream();
			var encrypter = new CryptoStream(stream, symmetricKey.CreateEncryptor(), CryptoStreamMode.Write);
			encrypter.Write(bytes, 0, bytes.Length);
			// Close flushes the final padded block. ToArray still works on the closed
			// MemoryStream.
			encrypter.Close();
			
			var encrypted = stream.ToArray();
			
			return encrypted;
		}

		public static byte[] Decrypt(byte[] bytes, string passPhrase)
		{
			var saltStringBytes = Salt;
			
			var keyBytes = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, 1000);
			var key = keyBytes.GetBytes(16);
			var iv = keyBytes.GetBytes(8);
			var symmetricKey = new RC2CryptoServiceProvider();
			symmetricKey.Key = key;
			symmetricKey.IV = iv;
			var stream = new MemoryStream();
			var decrypter = new CryptoStream(stream, symmetricKey.CreateDecryptor(), CryptoStreamMode.Write);
			decrypter.Write(bytes, 0, bytes.Length);
			// Close finishes the last block and removes padding. A mismatched key or a damaged
			// file can throw here, and the load routine catches that.
			decrypter.Close();
			
			var decrypted = stream.ToArray();
			
			return decrypted;
		}
		#endregion
	}
}
