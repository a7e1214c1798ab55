/*
 * Keeps an in-memory table of IP-to-MAC pairs, each stamped with a time, and answers lookups in
 * either direction only for entries younger than 24 hours. ARPItem is the dictionary key and the
 * stamp is the value. Lookups scan every entry and return the first match the enumeration yields.
 * Missing and stale entries both give null, and removal errors are logged through Trace instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace RENSAVIK.Engine.WinPcapHelpers
{
    public class ARPTable
    {
        public DateTime SetStamp { get; set; }

        /// <summary>
        /// Keyed by the whole ARPItem, so two items are the same key only when IP, MAC and gateway
        /// flag all compare equal under the struct's default field-wise equality.
        /// </summary>
        private Dictionary<ARPItem, DateTime> _table = new Dictionary<ARPItem, DateTime>();
        static TimeSpan _timeSpanForArpTable = new TimeSpan(24, 0, 0);
        public void AddItem(IPAddress ip, PhysicalAddress mac, DateTime timeStamp, bool isGateway)
        {
            var item = new ARPItem(ip, mac, isGateway);
            // Dictionary.Add throws ArgumentException for an item already present; the same IP
            // with another MAC is accepted as a separate entry.
            _table.Add(item, timeStamp);
        }

        public void RemoveItemByIP(IPAddress ip) {
            try
            {
                // With no match, FirstOrDefault returns the default pair whose key has null
                // fields, so Remove finds nothing; with several matches only the first is removed.
                var pair = _table.Where(i => Equals(i.Key.IP, ip)).FirstOrDefault();
                _table.Remove(pair.Key);
            }
            catch (Exception ex) {
                Trace.TraceError("Error in ip item removing {0}", ex.Message);
            }
        }

        private bool IsItemFresh(KeyValuePair<ARPItem, DateTime> arpItem)
        {
            // Example: a stamp of 10:00 yesterday against 09:00 now gives a cutoff of 09:00
            // yesterday, so the entry is still fresh; the cutoff is computed from local time.
            var oldestFreshStamp = DateTime.Now - _timeSpanForArpTable;
            return DateTime.Compare(arpItem.Value, oldestFreshStamp) > 0;
        }

        public PhysicalAddress GetMacByIP(IPAddress ipAddress)
        {
            try
            {
                var pair = _table.Where(i => Equals(i.Key.IP, ipAddress)).FirstOrDefault();
                // When nothing matched, the default pair's stamp is DateTime.MinValue, so it is
                // never fresh and null is returned.
                if (IsItemFresh(pair))
                    return pair.Key.Mac;
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }

        public IPAddress GetIPByMac(PhysicalAddress macAddress)
        {
            try
            {
                var pair = _table.Where(i => Equals(i.Key.Mac, macAddress)).FirstOrDefault();
                if (IsItemFresh(pair))
                    return pair.Key.IP;
                else
                    return null;
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Value type used as the table key; two copies are equal when their IP, MAC and gateway flag
    /// are all equal.
    /// </summary>
    public struct ARPItem
    {
        private IPAddress _IP;
        private PhysicalAddress _Mac;
        private bool _isGateway;

        public System.Net.IPAddress IP
        {
            get { return _IP; }
            private set { _IP = value; }
        }
        public System.Net.NetworkInformation.PhysicalAddress Mac
        {
            get { return _Mac; }
            private set { _Mac = value; }
        }
        public bool IsGateway
        {
            get { return _isGateway; }
            private set { _isGateway = value; }
        }

        public ARPItem(IPAddress ip, PhysicalAddress mac, bool isGateway)
        {
            _IP = ip;
            _Mac = mac;
            _isGateway = isGateway;
        }
    }
}
