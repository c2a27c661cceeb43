/*
 * Gives typed access to WMI Win32_NetworkAdapterConfiguration instances in root\CIMV2.
 * GetInstances builds a WQL SELECT, appends the caller's WHERE condition unchanged, runs it
 * through a ManagementObjectSearcher and wraps the result in a collection. That collection's
 * enumerator yields one wrapper per management object. Each wrapper reads its object's properties
 * by name and casts them, and it calls WMI methods of the same name, converting each return value
 * to uint.
 */
using System;
using System.Collections;
using System.Management;

namespace NetworkCrashSimulator.Core
{
    /// <summary>
    /// Classe tipada sobre um objeto WMI Win32_NetworkAdapterConfiguration (root\CIMV2)
    /// </summary>
    public class NetworkAdapterConfiguration
    {
        #region Constants

        private const string wmiScope = @"root\CIMV2";
        private const string wmiClassName = "Win32_NetworkAdapterConfiguration";

        #endregion

        /// <summary>
        /// The wrapped WMI instance, which receives every property read and method call on this
        /// wrapper. The constructor is private, so wrappers only come from enumerating a
        /// GetInstances result.
        /// </summary>
        private readonly ManagementObject managementObject;

        private NetworkAdapterConfiguration(ManagementObject managementObject)
        {
            this.managementObject = managementObject;
        }

        #region Properties

        public string Description
        {
            get { return (string)managementObject["Description"]; }
        }

        public string MACAddress
        {
            get { return (string)managementObject["MACAddress"]; }
        }

        public bool DHCPEnabled
        {
            // Convert.ToBoolean is used rather than a cast, so a property with no value reads as
            // false instead of throwing.
            get { return Convert.ToBoolean(managementObject["DHCPEnabled"]); }
        }

        public bool IPEnabled
        {
            get { return Convert.ToBoolean(managementObject["IPEnabled"]); }
        }

        public string[] IPAddress
        {
            // A plain cast, so an adapter with no value for this property yields null rather than
            // an empty array, and callers have to check for null.
            get { return (string[])managementObject["IPAddress"]; }
        }

        public string[] IPSubnet
        {
            get { return (string[])managementObject["IPSubnet"]; }
        }

        public string[] DefaultIPGateway
        {
            get { return (string[])managementObject["DefaultIPGateway"]; }
        }

        public ushort[] GatewayCostMetric
        {
            // This is the element type that SetGateways takes, so a value read here can be passed
            // back unchanged to restore the gateways.
            get { return (ushort[])managementObject["GatewayCostMetric"]; }
        }

        #endregion

        #region Methods

        public uint ReleaseDHCPLease()
        {
            // ReleaseDHCPLease takes no parameters, hence the empty argument array. The WMI return
            // value, 0 on success, is converted to uint.
            return Convert.ToUInt32(managementObject.InvokeMethod("ReleaseDHCPLease", new object[0]));
        }

        public uint RenewDHCPLease()
        {
            return Convert.ToUInt32(managementObject.InvokeMethod("RenewDHCPLease", new object[0]));
        }

        public uint EnableStatic(string[] ipAddress, string[] subnetMask)
        {
            // Arguments go in WMI's parameter order, addresses then masks, paired by index:
            // ipAddress[0] uses subnetMask[0].
            return Convert.ToUInt32(managementObject.InvokeMethod("EnableStatic", new object[] { ipAddress, subnetMask }));
        }

        public uint SetGateways(string[] defaultIPGateway, ushort[] gatewayCostMetric)
        {
            return Convert.ToUInt32(managementObject.InvokeMethod("SetGateways", new object[] { defaultIPGateway, gatewayCostMetric }));
        }

        #endregion

        #region Instances

        /// <summary>
        /// Lista todas as instancias de Win32_NetworkAdapterConfiguration
        /// </summary>
        public static NetworkAdapterConfigurationCollection GetInstances()
        {
            // A null condition adds no WHERE clause, so every adapter configuration is selected.
            return GetInstances(null);
        }

        /// <summary>
        /// Lista as instancias de Win32_NetworkAdapterConfiguration que atendem a condicao WQL
        /// </summary>
        /// <param name="condition">Condicao da clausula WHERE, ou null para todas</param>
        public static NetworkAdapterConfigurationCollection GetInstances(string condition)
        {
            // The condition is appended verbatim, so any string literal in it must already be
            // quoted and escaped for WQL, as in Description = 'Name'.
            string query = "SELECT * FROM " + wmiClassName;
            if (!string.IsNullOrEmpty(condition))
                query += " WHERE " + condition;

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiScope, query);
            return new NetworkAdapterConfigurationCollection(searcher.Get());
        }

        /// <summary>
        /// Colecao de adaptadores devolvida pela consulta WMI
        /// </summary>
        public class NetworkAdapterConfigurationCollection : IEnumerable
        {
            private readonly ManagementObjectCollection managementObjects;

            internal NetworkAdapterConfigurationCollection(ManagementObjectCollection managementObjects)
            {
                this.managementObjects = managementObjects;
            }

            public int Count
            {
                get { return managementObjects.Count; }
            }

            public IEnumerator GetEnumerator()
            {
                // Wrapping happens lazily through yield, so each enumeration creates fresh
                // wrappers over the same management objects. The enumerator is non-generic, so
                // items come out typed as object.
                foreach (ManagementObject managementObject in managementObjects)
                    yield return new NetworkAdapterConfiguration(managementObject);
            }
        }

        #endregion
    }
}
