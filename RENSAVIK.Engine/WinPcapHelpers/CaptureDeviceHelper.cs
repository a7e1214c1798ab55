using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using SharpPcap;
using System.Net.NetworkInformation;
using SharpPcap.LibPcap;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace RENSAVIK.Engine.WinPcapHelpers
{
    public static class CaptureDeviceHelper
    {
        static Dictionary<PhysicalAddress, ICaptureDevice> _devices = new Dictionary<PhysicalAddress, ICaptureDevice>();
        static Dictionary<IPAddress, ICaptureDevice> _deviceToTargetIp = new Dictionary<IPAddress, ICaptureDevice>();
        static List<NetworkDevice> _networkDevices = new List<NetworkDevice>();

        static readonly object _devicesLocker = new object();

        [DllImport("iphlpapi.dll", CharSet = CharSet.Auto)]
        public static extern int GetBestInterface(UInt32 DestAddr, out UInt32 BestIfIndex);
        public static PhysicalAddress GetMacByDestination(IPAddress destination)
        {
            byte[] baDstAddress = destination.GetAddressBytes();
            UInt32 uDstAddress = System.BitConverter.ToUInt32(baDstAddress, 0);
            UInt32 ifIndex = UInt32.MaxValue;
            GetBestInterface(uDstAddress, out ifIndex);
            if (ifIndex != UInt32.MaxValue)
            {
                return GetInterfaceMacByNumber(ifIndex);
            }
            else
                return null;
        }

        private static PhysicalAddress GetInterfaceMacByNumber(uint deviceNumber)
        {
            PhysicalAddress result = null;
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            var networkInterface = interfaces.Where(i => i.Supports(NetworkInterfaceComponent.IPv4) && i.GetIPProperties().GetIPv4Properties().Index == deviceNumber).FirstOrDefault();

            if (networkInterface != null)
            {
                result = networkInterface.GetPhysicalAddress();
            }

            return result;
        }

        private static IPAddress GetIpAddressFromString(string hostTraceTo)
        {
            IPAddress result;
            if (!IPAddress.TryParse(hostTraceTo, out result)) // If this is a hostname,
            {
                result = ResolveIpByName(hostTraceTo);

            }
            return result;
        }

        private static IPAddress ResolveIpByName(string hostTraceTo)
        {
            try
            {
                IPHostEntry host = Dns.GetHostEntry(hostTraceTo);
                if (host != null)
                    return host.AddressList[0];
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error in DNS resolving. {0}", ex.Message);
                
            }
            return null;
        }

        public static ICaptureDevice GetDeviceByMacAddress(PhysicalAddress mac)
        {
            ICaptureDevice result = null;
            lock (_devicesLocker)
            {
                if (!_devices.TryGetValue(mac, out result))
                {
                    foreach (LibPcapLiveDevice device in LibPcapLiveDeviceList.Instance)
                    {
                        var wasOpened = device.Opened;
                        if (!device.Opened)
                            try { device.Open(DeviceModes.None, -1); } catch (PcapException) { continue; } // pseudo-devices (dbus, bluetooth ...) cannot be opened
                        if (mac.Equals(device.MacAddress) && device.LinkType == PacketDotNet.LinkLayers.Ethernet)
                        {
                            if (device.Addresses.Count != 0)
                            {
                                if (CheckIfIPAddressActive(device.Addresses))
                                {
                                    result = device;
                                    _devices.Add(mac, device);
                                }
                            }
                        }
                        if (!wasOpened)
                        {
                            device.Close();
                        }
                    }
                }
            }

            return result;
        }

        private static bool CheckIfIPAddressActive(System.Collections.ObjectModel.ReadOnlyCollection<PcapAddress> addresses)
        {
            var systemIp = IPAddress.Parse("0.0.0.0");
            foreach (var pcAddress in addresses)
            {
                if (pcAddress.Addr.sa_family == (int)System.Net.Sockets.AddressFamily.InterNetwork && pcAddress.Addr.ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    if (!Equals(pcAddress.Addr.ipAddress,systemIp))
                        return true;
            }
            return false;
        }

        public static IPAddress GetDeviceIpAddress(ICaptureDevice device)
        {
            IPAddress result = null;
            foreach (var pcAddress in ((LibPcapLiveDevice)device).Addresses)
            {
                if ((pcAddress.Addr != null) && (pcAddress.Addr.sa_family == (int)System.Net.Sockets.AddressFamily.InterNetwork))
                {
                    result = pcAddress.Addr.ipAddress;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Method gets client Mac - address by local IP.
        /// </summary>
        /// <param name="localHost">this computer ip-address </param>
        /// <returns>this computer's Mac - address</returns>
        public static PhysicalAddress GetLocalMacByIp(IPAddress localHost)
        {
            LibPcapLiveDevice userDevice = null;
            var list = LibPcapLiveDeviceList.Instance;
            foreach (var device in list)
            {
                var address = device.Addresses;
                if (address.Any(p => p != null && p.Addr != null && p.Addr.ipAddress != null && p.Addr.ipAddress.Equals(localHost)))
                {
                    userDevice = device;
                }
                if (userDevice != null)
                    break;
            }
            if (userDevice != null)
            {
                bool deviceCloseNeeded = false;
                if (!userDevice.Opened)
                {
                    userDevice.Open(DeviceModes.None, -1);
                    deviceCloseNeeded = true;
                }

                var result = userDevice.MacAddress;
                if (deviceCloseNeeded)
                    try
                    {
                        userDevice.Close();
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Try to close runned device {0}", ex.Message);
                    }
                return result;
            }
            return null;
        }
        
    }

}
