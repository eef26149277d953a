/*
 * Writes an int into a byte array at an offset through a shared static scratch buffer and reads it
 * back with BitConverter, both in native byte order, so values round-trip on one platform.
 */
using System;
using System.Runtime.InteropServices;

public class ByteArrayIntConverter
{
	public static void IntToBytes(int value, byte[] array, int byteIndexCount) 
	{
        unsafe
        {
            fixed (byte* b = buffer)
                *((int*)b) = value;
        }

        Array.Copy(buffer, 0, array, byteIndexCount, DataLenght);
	}

    public static int BytesToInt(byte[] source, int sourceIndex)
    {
        return BitConverter.ToInt32(source, sourceIndex);
    }

    private static byte[] buffer = new byte[DataLenght];

    public static int DataLenght { get { return Marshal.SizeOf(typeof(int)); } }
}
