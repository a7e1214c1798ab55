using System;
using System.Diagnostics;

namespace RENSAVIK.UI
{
    /// <summary>
    /// Tells whether the packet capture library (WinPcap/Npcap, libpcap) is installed.
    /// </summary>
    internal static class WinPCapInstallationHelper
    {
        /// <summary>
        /// Checks that the capture library loads: asks it for its version.
        /// </summary>
        /// <returns>True, if the library is installed, false otherwise.</returns>
        public static bool IsWpcapInstalled()
        {
            try
            {
                return !string.IsNullOrEmpty(SharpPcap.Pcap.Version);
            }
            catch (Exception exception)
            {
                Trace.TraceError("Packet capture library is not loaded. {0}", exception.Message);
                return false;
            }
        }
    }
}
