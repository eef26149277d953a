/*
 * Contract for a save-game part that loads and saves either string or byte data, as UsesStringData
 * tells. It also has matching Editor methods to pack, unpack and create default data.
 */
using System;

public interface ISaveGameDataHandler
{
	void LoadedStringData(string data);
	void LoadByteData(byte[] data, int startIndex, int endIndex);
	void LoadDefaultData();
	string SaveStringData(ref Action mainThreadUpdateCallback);
	void SaveByteData(byte[] data, ref int dataIndex);

	bool UsesStringData { get; }

	void EditorUnPackStringData(string data);
	void EditorUnpackByteData(byte[] data);
	void EditorCreateDefaultData();
	string EditorPackStringData();
	byte[] EditorPackByteData();
}
