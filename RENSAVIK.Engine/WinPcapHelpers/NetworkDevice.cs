using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using PacketDotNet;
using PacketDotNet.Utils;
using PacketDotNet.Utils.Converters;
using SharpPcap;
using SharpPcap.LibPcap;
using RENSAVIK.Engine.Pingers;
using RENSAVIK.Engine.Receivers;
using System.Runtime.InteropServices;

namespace RENSAVIK.Engine.WinPcapHelpers
{
    public class NetworkDevice
    {
        [DllImport("iphlpapi.dll", CharSet = CharSet.Auto)]
        public static extern Int32 GetBestInterface(UInt32 DestAddr, out UInt32 BestIfIndex);

        #region Private fields

        private PacketArrivalEventHandler _handleNewPacketArrival;
        private CaptureStoppedEventHandler _handleCaptureStopped;
        private readonly object _locker = new object();

        #endregion

        #region Public properties

        public IPAddress DeviceIP { get; private set; }
        public PhysicalAddress DeviceMac { get; private set; }
        public UInt32 DeviceNumber { get; private set; }

        private ICaptureDevice PCapDevice { get; set; }
        public IPAddress GatewayIP { get; private set; }

        #endregion

        #region Public methods

        public NetworkDevice(
            PhysicalAddress mac,
            PacketArrivalEventHandler handleNewPacketArrival,
            CaptureStoppedEventHandler handleCaptureStopped)
        {
            DeviceMac = mac;
            InitializeDevice();
            _handleCaptureStopped = handleCaptureStopped;
            _handleNewPacketArrival = handleNewPacketArrival;
        }
        
        public void SendPacket(Packet packet)
        {
            try
            {
                lock (_locker)
                {
                    ((IInjectionDevice)PCapDevice).SendPacket(packet);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Error during packet sending... {0}",e.Message);
                throw;
            }
        }

        public void StartCapture()
        {
            lock (_locker)
            {
                // Only initialize packet device and start capture 
                // if device capture process does not working
                if (PCapDevice != null)
                {
                    if (PCapDevice is PcapDevice)
                    {
                        if (!((PcapDevice)PCapDevice).Opened)
                        {
                            PCapDevice.Open(DeviceModes.None, -1);
                            PCapDevice.OnPacketArrival += _handleNewPacketArrival;
                            PCapDevice.OnCaptureStopped += _handleCaptureStopped;
                        }
                    }
                    else
                    {
                        PCapDevice.Open();
                        PCapDevice.OnPacketArrival += _handleNewPacketArrival;
                        PCapDevice.OnCaptureStopped += _handleCaptureStopped;
                    }

                    if (!PCapDevice.Started)
                    {
                        lock (PCapDevice)
                        {
                            PCapDevice.StopCaptureTimeout = new TimeSpan(365, 24, 60, 60);
                            PCapDevice.StartCapture();
                        }
                    }
                }
            }
        }
        
        public void Stop()
        {
            lock (_locker)
            {
                if (PCapDevice != null && PCapDevice.Started)
                {
                    try
                    {
                        lock (PCapDevice)
                        {
                            PCapDevice.StopCaptureTimeout = new TimeSpan(0, 0, 0, 0, 1);
                        
                            Thread.Sleep(1);
                            PCapDevice.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Stopping device. {0}", ex.Message);
                        
                        try
                        {
                            PCapDevice.Close();
                        }
                        catch (Exception closeEx)
                        {
                            Trace.TraceWarning("Closing device. {0}", closeEx.Message);
                        }
                    }

                    // StartCapture subscribes them again when it opens the device again.
                    PCapDevice.OnPacketArrival -= _handleNewPacketArrival;
                    PCapDevice.OnCaptureStopped -= _handleCaptureStopped;
                }
            }
        }

        #endregion

        #region Private methods

        private void InitializeDevice()
        {
            try
            {
                var device = CaptureDeviceHelper.GetDeviceByMacAddress(DeviceMac);
                PCapDevice = device;
                DeviceIP = CaptureDeviceHelper.GetDeviceIpAddress(device);
                GatewayIP = GetGatewayIp(device);
            }
            catch(Exception e)
            {
                throw new Exception("Device can't be obtained", e);
            }
        }
        private IPAddress GetIpAddressFromString(string hostTraceTo)
        {
            IPAddress ipAddress;

            if (!IPAddress.TryParse(hostTraceTo, out ipAddress))
            {
                ipAddress = ResolveIpByName(hostTraceTo);
            }

            return ipAddress;
        }

        private IPAddress ResolveIpByName(string hostTraceTo)
        {
            try
            {
                var host = Dns.GetHostEntry(hostTraceTo);
                if (host != null)
                {
                    return host.AddressList[0];
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Trace.TraceError("Error in DNS resolving. {0}", e.Message);
            }

            return null;
        }

        private PhysicalAddress GetInterfaceMacByNumber(UInt32 deviceNumber)
        {
            PhysicalAddress mac = null;

            var networkInterface = NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.Supports(NetworkInterfaceComponent.IPv4) && i.GetIPProperties().GetIPv4Properties().Index == deviceNumber)
                .FirstOrDefault();

            if (networkInterface != null)
            {
                mac = networkInterface.GetPhysicalAddress();
            }

            return mac;
        }

        private IPAddress GetGatewayIp(ICaptureDevice device)
        {
            return ((PcapDevice)device).Interface.GatewayAddresses.FirstOrDefault();
        }

        #endregion
    }
}
