/*
 * Decides whether an address is public by testing it against the three RFC 1918 private IPv4
 * blocks, using a byte-by-byte ordering of address bytes. IsPublic checks the blocks in turn
 * through DoesAddressBelongToRange, and that method brackets the address with Compare. Compare
 * orders by byte length first, so a 16-byte IPv6 address sorts after every 4-byte bound, is never
 * in range, and IsPublic returns true for it. A null address throws at GetAddressBytes.
 */
using System.Net;
using System.Runtime.CompilerServices;

namespace RENSAVIK.Foundation.BaseObjects
{
    /// <summary>
    /// Расширение для класса <see cref="System.Net.IPAddress"/>
    /// </summary>
    public static class IPAddressExtension
    {
        /// <summary>
        /// The range bounds are parsed once, when the type is first used.
        /// </summary>
        private static readonly IPAddress Block24Start = IPAddress.Parse("10.0.0.0");
        private static readonly IPAddress Block24End = IPAddress.Parse("10.255.255.255");
        private static readonly IPAddress Block20Start = IPAddress.Parse("172.16.0.0");
        private static readonly IPAddress Block20End = IPAddress.Parse("172.31.255.255");
        private static readonly IPAddress Block16Start = IPAddress.Parse("192.168.0.0");
        private static readonly IPAddress Block16End = IPAddress.Parse("192.168.255.255");

        /// <summary>
        /// Признак принадлежность адреса к публичному диапазону
        /// </summary>
        public static bool IsPublic(this IPAddress ipAddress)
        {
            bool isPrivate = DoesAddressBelongToRange(ipAddress, Block24Start, Block24End);
            if (!isPrivate)
            {
                isPrivate = DoesAddressBelongToRange(ipAddress, Block20Start, Block20End);
            }
            if (!isPrivate)
            {
                isPrivate = DoesAddressBelongToRange(ipAddress, Block16Start, Block16End);
            }

            return !isPrivate;
        }

        public static bool DoesAddressBelongToRange(this IPAddress addressToCheck, IPAddress startAddress, IPAddress endAddress)
        {
            // Both ends of the range are inclusive.
            return ((Compare(startAddress, addressToCheck) <= 0) && (Compare(addressToCheck, endAddress) <= 0));
        }

        public static int CompareTo(this IPAddress current, IPAddress other)
        {
            return Compare(current, other);
        }

        public static int Compare(IPAddress x, IPAddress y)
        {
            int result = 0;

            byte[] xBytes = x.GetAddressBytes();
            byte[] yBytes = y.GetAddressBytes();

            if (xBytes.Length != yBytes.Length)
            {
                // Addresses of different families compare by length only, so 4 bytes minus 16
                // bytes gives -12 and IPv4 sorts first.
                result = xBytes.Length - yBytes.Length;
            }
            else
            {
                for (int i = 0; i < xBytes.Length; i++)
                {
                    if (xBytes[i] != yBytes[i])
                    {
                        result = xBytes[i] - yBytes[i];
                        break;
                    }
                }
            } 

            return result;
        }
    }
}
