/*
 * One saved crop: signed x and z cell-centre offsets plus its Color32 data.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public struct CropChunkData
{
	public sbyte cropPosX;
	public sbyte cropPosZ;
	public Color32 cropUV;

	public static int DataLenght
	{
		get
		{
			return Marshal.SizeOf(typeof(CropChunkData));
		}
	}
}
