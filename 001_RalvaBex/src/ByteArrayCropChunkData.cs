/*
 * Copies a CropChunkData to or from a byte array at a given offset. It reinterprets one shared
 * static buffer through a pointer and moves DataLenght bytes with Array.Copy, so each call
 * overwrites whatever the previous call left in the buffer.
 */
using System;
using System.Runtime.InteropServices;

public class ByteArrayCropChunkData
{


    public static unsafe void CropChunkDataToBytes(CropChunkData value, byte[] array, int byteIndexCount)
    {
        fixed(byte* ptr = buffer)
        {
            *(CropChunkData*)ptr = value;
		}
        Array.Copy((Array)buffer, 0, (Array)array, byteIndexCount, ByteArrayCropChunkData.DataLenght);
    }

    public static unsafe CropChunkData BytesToCropChunkData(byte[] array, int byteIndexCount)
    {
        Array.Copy((Array)array, byteIndexCount, (Array)buffer, 0, ByteArrayCropChunkData.DataLenght);
        fixed(byte* ptr = buffer)
		{
			return *(CropChunkData*)ptr;
		}
    }

    public static int DataLenght
    {
        get
        {
            return Marshal.SizeOf(typeof(CropChunkData));
        }
    }
    private static byte[] buffer = new byte[ByteArrayCropChunkData.DataLenght];
}
