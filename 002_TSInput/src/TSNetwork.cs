using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

/// <summary>
/// IPv4 helpers for the Steam lobby code. Addresses are held as uints with the first part in the
/// highest byte, as Steam's game server calls take them.
/// </summary>
public static class TSNetwork
{
    /// <summary>
    /// The first IPv4 address of a running network adapter, else the loopback address.
    /// </summary>
    public static string LocalIPAddress
    {
        get
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus != OperationalStatus.Up || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        return address.Address.ToString();
                }
            }
            return IPAddress.Loopback.ToString();
        }
    }

    /// <summary>
    /// Reports no remote address: the callback gets an empty string.
    /// </summary>
    public static void GetRemoteIPAddress(Action<string> callback, bool forceRefresh)
    {
        callback(string.Empty);
    }

    public static uint IPStringToUInt(string ipAddress)
    {
        byte[] parts = IPAddress.Parse(ipAddress).GetAddressBytes();
        return (uint)parts[0] << 24 | (uint)parts[1] << 16 | (uint)parts[2] << 8 | parts[3];
    }

    public static string IPUIntToString(uint ipAddress)
    {
        return new IPAddress(new byte[] { (byte)(ipAddress >> 24), (byte)(ipAddress >> 16), (byte)(ipAddress >> 8), (byte)ipAddress }).ToString();
    }
}
